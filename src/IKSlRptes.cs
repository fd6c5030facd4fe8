/*
 * Declares the COM-visible contract for the KSlRptes class. It covers a connection setup call,
 * then a login and data operations. Their loosely typed object parameters are converted by the
 * implementation into the object arrays that the service expects.
 */
namespace KSlRptesBD
{
    using System;
    using System.ServiceModel;
    using System.Runtime.InteropServices;

    [ComVisible(true)]
    [Guid("15B1804B-B491-4405-A6B8-C4474A06ECCC")]
    public interface IKSlRptes
    {
        void Set_Appserver(string valueA, string valueB);
        /// <summary>
        /// A result of 1 marks a failed login, and InicializaServer turns it into a COMException.
        /// </summary>
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
        int Procesar(object pDataIn, out object pDataOut, out string pStError);
        
    }
}
