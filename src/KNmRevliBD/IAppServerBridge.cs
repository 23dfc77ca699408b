/*
 * Declares the COM-visible contract that KNmRevli implements alongside IAppServer. It covers
 * server selection, login and the custom service calls. Arrays cross it as object, so COM clients
 * can pass variant arrays.
 */
using System;
using System.Runtime.InteropServices;
using KNmRevliBD.ServiceReference;
using System.ServiceModel;

namespace KNmRevliBD
{
    [ComVisible(true)]
    [Guid("D644C825-1522-4EB0-898C-E9A8996EA8BD")]
    public interface IAppServerBridge
    {
        /// <summary>
        /// Must be called first; the other members use the channel it creates.
        /// </summary>
        void Set_Appserver(string host, string port);
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
    }
}
