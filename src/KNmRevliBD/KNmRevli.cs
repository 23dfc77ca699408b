/*
 * Exposes a WCF service to COM clients. Each public method converts its COM arguments into the
 * object[] shapes that IKNmRevliWCF expects, forwards the call over the channel in com, and turns
 * failures into COMException. Set_Appserver must run before any other call, because com stays null
 * until then. ProgramLogin records its input so that InicializaServer can rebuild the channel and
 * log in again. AS_ApplyUpdates, AS_GetRecords and EjecutarSQL do this on communication or timeout
 * errors, and four other AS_ methods do it on communication errors only, each then retrying the
 * call once.
 */
using System;
using System.Runtime.InteropServices;
using KNmRevliBD.ServiceReference;
using Midas;
using KactusDiscovery;
using System.ServiceModel;

namespace KNmRevliBD
{
    /// <summary>
    /// AutoDual publishes a dual class interface, so late-bound COM clients using the ProgId can
    /// reach every public member by name, including the IAppServer methods.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]

    [Guid("E770EDD9-3EF2-4A12-BFB8-555B4756AA1F")]
    [ProgId("KNmRevliBD.KNmRevli")]

    public class KNmRevli : IAppServerBridge, IAppServer, IDisposable
    {
        /// <summary>
        /// Channel proxy for the service. It is replaced by each Set_Appserver call, including the
        /// ones made on reconnect, and closed or aborted by Dispose.
        /// </summary>
        private IKNmRevliWCF com;
        /// <summary>
        /// Last input given to ProgramLogin, kept even when that login fails, so InicializaServer
        /// can replay the same login on a new channel.
        /// </summary>
        private object g_data_in;
        /// <summary>
        /// Receive the outputs of the replayed login. g_Txterror becomes the COMException message
        /// when that login returns 1.
        /// </summary>
        private object g_data_out;
        private string g_Txterror;
        /// <summary>
        /// Host and port from the last Set_Appserver call, reused by InicializaServer to rebuild
        /// the channel.
        /// </summary>
        private string g_host;
        private string g_port;
        /// <summary>
        /// Fixed inactivity notice that several methods report on timeouts or connection loss, in
        /// place of the exception's own message.
        /// </summary>
        string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        public KNmRevli()
        {
        }

        /// <summary>
        /// The order matters: the channel is rebuilt before the login, because ProgramLogin calls
        /// through com. A login result of 1 means failure and becomes a COMException, which also
        /// stops the caller's retry.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_host, g_port);
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
            {
                throw new COMException(g_Txterror);
            }
        }

        public void Set_Appserver(string host, string port)
        {
            g_host = host;
            g_port = port;
            // The previous channel, if any, is simply replaced here and not closed.
            com = new ServiceWrapper<IKNmRevliWCF>(host, port).Channel;
        }

        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// A null service result is returned as DBNull.Value, which COM clients receive as a Null
        /// variant rather than Empty.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            try
            {
                object Result_WS = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (Result_WS == null)
                {
                    return DBNull.Value;
                }
                else
                {
                    return Result_WS;
                }
            }
            catch (FaultException fe)
            {
                // FaultException derives from CommunicationException, so this handler must stay
                // above the next one. A fault raised by the service is passed on as its message
                // and is not treated as a lost connection.
                throw new COMException(fe.Message);
            }
            catch (CommunicationException)
            {
                // On a dropped connection, the channel is rebuilt, the login is replayed and the
                // call is repeated once. The retry runs outside the try, so its own exceptions
                // propagate unwrapped.
                InicializaServer();
                object Result_WS = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (Result_WS == null)
                {
                    return DBNull.Value;
                }
                else
                {
                    return Result_WS;
                }
            }
            catch (TimeoutException)
            {
                // Timeouts take the same reconnect-and-retry path here.
                InicializaServer();
                object Result_WS = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (Result_WS == null)
                {
                    return DBNull.Value;
                }
                else
                {
                    return Result_WS;
                }
            }
            catch (Exception e)
            {
                // Any other exception becomes a COMException whose text is the type's full name
                // followed directly by the message, with no separator.
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// Normalizes the COM inputs before the call. A null CommandText becomes "", a DBNull
        /// Params becomes "", and any non-array value is wrapped. For example, Params = 5 is sent
        /// as {5}, DBNull is sent as {""}, and an existing array is sent as-is.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            if (CommandText == null)
            {
                CommandText = "";
            }
            if (Params is DBNull)
            {
                Params = "";
            }
            object[] ParamsWcf;
            if (Params is object[])
            {
                ParamsWcf = (object[])Params;
            }
            else
            {
                ParamsWcf = new object[1] { Params };
            }
            try
            {
                object Result_WS = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref ParamsWcf, ref OwnerData);
                // The caller's Params is reset to "" after every successful call. Whatever the
                // service returns in ParamsWcf is not copied back.
                Params = "";
                return Result_WS;
            }
            catch (FaultException fe)
            {
                throw new COMException(fe.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                // ParamsWcf may already have been updated by the failed attempt's ref handling
                // before it is resent. Only the one retry is made.
                object Result_WS = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref ParamsWcf, ref OwnerData);
                Params = "";
                return Result_WS;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                object Result_WS = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref ParamsWcf, ref OwnerData);
                Params = "";
                return Result_WS;
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] DataWcf;
            // The cast runs before the try, so a non-array Data reaches the caller as
            // InvalidCastException, not COMException. DBNull is sent as {""}.
            if (!(Data is DBNull))
            {
                DataWcf = (object[])Data;
            }
            else
            {
                DataWcf = new object[1] { "" };
            }
            try
            {
                return com.AS_DataRequest(ProviderName, DataWcf);
            }
            catch (FaultException fe)
            {
                throw new COMException(fe.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_DataRequest(ProviderName, DataWcf);
            }
            catch (TimeoutException e)
            {
                // Here a timeout is not retried. The caller gets the exception type name followed
                // by the Message text.
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// Same pattern as AS_DataRequest: reconnect and retry once on connection loss, and report
        /// a timeout with Message.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (FaultException fe)
            {
                throw new COMException(fe.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException fe)
            {
                throw new COMException(fe.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException fe)
            {
                throw new COMException(fe.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// No reconnect here. A communication error becomes a COMException carrying only that
        /// exception's message.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException fe)
            {
                throw new COMException(fe.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// Connection and timeout errors do not throw here. They return 1 with the error text and
        /// set p_data_out to 0. InicializaServer relies on that return value to raise its
        /// COMException.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // Stored before the call, so a later reconnect replays this input even if this
                // login fails.
                g_data_in = p_data_in;
                // The cast sits inside the try, so a non-array input surfaces through the general
                // handler as a COMException with only its message.
                object[] dataWcfIn = (object[])p_data_in;
                object[] dataWcfOut;
                int result = com.ProgramLogin(dataWcfIn, out dataWcfOut, out p_txtError);
                p_data_out = dataWcfOut;
                return result;
            }
            catch (FaultException fe)
            {
                throw new COMException(fe.Message);
            }
            catch (CommunicationException e)
            {
                p_data_out = 0;
                p_txtError = e.Message;
                return 1;
            }
            catch (TimeoutException e)
            {
                p_data_out = 0;
                p_txtError = e.Message;
                return 1;
            }
            catch (Exception e)
            {
                throw new COMException(e.Message);
            }
        }

        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] dataWcfIn;
            // DBNull input is sent as the one-element array {""}. Any other non-array value fails
            // the cast before the try and propagates as InvalidCastException.
            if (pDataIN is DBNull)
            {
                dataWcfIn = new object[1] { "" };
            }
            else
            {
                dataWcfIn = (object[])pDataIN;
            }
            try
            {
                object[] dataWcfOut;
                int result = com.Generic(dataWcfIn, out dataWcfOut);
                pDataOUT = dataWcfOut;
                return result;
            }
            catch (FaultException fe)
            {
                throw new COMException(fe.Message);
            }
            catch (CommunicationException e)
            {
                // Generic never reconnects. Both connection loss and timeout are reported with the
                // Message text.
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (FaultException fe)
            {
                throw new COMException(fe.Message);
            }
            catch (CommunicationException e)
            {
                // From here down, the type name and text are joined by two spaces, and none of
                // these methods reconnect.
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException fe)
            {
                throw new COMException(fe.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                // The cast runs inside the try, so a non-array pArrPrograma is reported through
                // the general handler as a COMException.
                object[] programasWcf = (object[])pArrPrograma;
                object[] dataWcfOut;
                com.BuscarPathProgramaArreglo(programasWcf, pStParams, pStTipUsua, pStCodUsua, out dataWcfOut);
                pDataOUT = dataWcfOut;
            }
            catch (FaultException fe)
            {
                throw new COMException(fe.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        public int GenerarRMT(object pDataIN)
        {
            try
            {
                // Returns the service's integer unchanged. Non-array input is reported as a
                // COMException by the last handler.
                object[] dataWcfIn = (object[])pDataIN;
                return com.GenerarRMT(dataWcfIn);
            }
            catch (FaultException fe)
            {
                throw new COMException(fe.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                // Same conversion as GenerarRMT, but nothing is returned. Success means only that
                // no exception was raised.
                object[] dataWcfIn = (object[])pDataIN;
                com.AsignaEmpresa(dataWcfIn);
            }
            catch (FaultException fe)
            {
                throw new COMException(fe.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            object[] dataWcfOut;
            int result;
            try
            {
                // A non-array pDataIN throws InvalidCastException here, which the general handler
                // wraps.
                result = com.EjecutarSQL((object[])pDataIN, out dataWcfOut, out pStError);
            }
            catch (FaultException fe)
            {
                throw new COMException(fe.Message);
            }
            catch (CommunicationException)
            {
                // Reconnects and retries once for both connection loss and timeout. The cast
                // repeats on the retry, outside any handler.
                InicializaServer();
                result = com.EjecutarSQL((object[])pDataIN, out dataWcfOut, out pStError);
            }
            catch (TimeoutException)
            {
                InicializaServer();
                result = com.EjecutarSQL((object[])pDataIN, out dataWcfOut, out pStError);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
            // The outputs are assigned after the try, so they are only reached when the first call
            // or the retry completed.
            pDataOUT = dataWcfOut;
            return result;
        }

        /// <summary>
        /// Only the current channel is released. Channels replaced by earlier Set_Appserver calls
        /// are not touched here.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
            {
                IClientChannel channel = (IClientChannel)com;
                // Closing a faulted channel throws, so a faulted channel is aborted instead, and a
                // healthy one is closed normally.
                if (channel.State == CommunicationState.Faulted)
                {
                    channel.Abort();
                    return;
                }
                channel.Close();
            }
        }
    }
}
