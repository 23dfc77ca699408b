// A plain stand-in for the Kactus application server, which can't be had here: a WCF service of the
// contract IKNmRevliWCF that answers each call only from what it receives and prints a line per call.
// Started as: KNmRevliWCF.exe PORT [PROVIDER ...]
using System;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Threading;
using KactusDiscovery;
using KNmRevliBD.ServiceReference;

namespace KNmRevliWCF
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession)]
    public class Program : IKNmRevliWCF
    {
        private static string[] g_providers;
        private bool g_logged;

        public static void Main(string[] args)
        {
            ServiceHost host = Open(int.Parse(args[0]), args.Skip(1).ToArray());
            Console.WriteLine("listening on " + host.Description.Endpoints[0].Address);
            Thread.Sleep(Timeout.Infinite);
        }

        public static ServiceHost Open(int port, string[] providers)
        {
            g_providers = providers;
            ServiceHost host = new ServiceHost(typeof(Program));
            ServiceEndpoint endpoint = host.AddServiceEndpoint(typeof(IKNmRevliWCF),
                new NetTcpBinding(SecurityMode.None), "net.tcp://localhost:" + port + "/IKNmRevliWCF");
            KnownTypesSerializerBehavior.ApplyTo(endpoint.Contract);
            host.Description.Behaviors.Find<ServiceDebugBehavior>().IncludeExceptionDetailInFaults = true;
            host.Open();
            return host;
        }

        private static string Spell(object value)
        {
            object[] array = value as object[];
            if (array != null)
            {
                return "{ " + string.Join(", ", Array.ConvertAll(array, Spell)) + " }";
            }
            return value is string ? "\"" + value + "\"" : Convert.ToString(value);
        }

        private void Called(string operation, params object[] args)
        {
            Console.WriteLine(operation + "(" + string.Join(", ", Array.ConvertAll(args, Spell)) + ")");
            if (!g_logged && operation != "ProgramLogin" && operation != "BuscarFechaServidor")
            {
                throw new FaultException("La sesión no ha sido iniciada: " + operation + " llega antes de ProgramLogin");
            }
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Called("AS_ApplyUpdates", ProviderName, Delta, MaxErrors, OwnerData);
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Called("AS_GetRecords", ProviderName, Count, Options, CommandText, Params, OwnerData);
            RecsOut = Params.Length;
            return new object[] { ProviderName, CommandText, Params };
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Called("AS_DataRequest", ProviderName, Data);
            return Data;
        }

        public object AS_GetProviderNames()
        {
            Called("AS_GetProviderNames");
            return string.Join(";", g_providers);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Called("AS_GetParams", ProviderName, OwnerData);
            return new object[] { ProviderName };
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Called("AS_RowRequest", ProviderName, Row, RequestType, OwnerData);
            return Row;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Called("AS_Execute", ProviderName, CommandText, Params, OwnerData);
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Called("ProgramLogin", (object)pDataIN);
            string user = pDataIN.Length > 0 ? Convert.ToString(pDataIN[0]) : "";
            string password = pDataIN.Length > 1 ? Convert.ToString(pDataIN[1]) : "";
            pStError = user == "" ? "Falta el usuario" : password == "" ? "Falta la contraseña" : "";
            g_logged = pStError == "";
            pDataOUT = g_logged ? new object[] { user } : new object[0];
            return g_logged ? 0 : 1;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Called("Generic", (object)pDataIN);
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Called("BuscarFechaServidor");
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Called("ActualizarSalidas", pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Called("BuscarPathProgramaArreglo", pArrPrograma, pStParams, pStTipUsua, pStCodUsua);
            pDataOUT = pArrPrograma;
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Called("GenerarRMT", (object)pDataIN);
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Called("AsignaEmpresa", (object)pDataIN);
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Called("EjecutarSQL", (object)pDataIN);
            pDataOUT = pDataIN;
            pStError = "";
            return 0;
        }
    }
}
