// Stand-in for the application server, which can't be had here: a plain WCF service that answers
// each operation of the contract from what it is given, so that the library's code can run.
namespace KSlRptesServer
{
    using System;
    using System.Collections.Generic;
    using System.ServiceModel;
    using KSlRptesBD.ServiceReference;

    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class KSlRptesServicio : IKSlRptesWCF
    {
        /// <summary>
        /// Data packets kept by provider name; shared by all sessions.
        /// </summary>
        static readonly Dictionary<string, object> paquetes = new Dictionary<string, object>();

        string usuario;

        #region Hospedaje
        /// <summary>
        /// Opens the service at net.tcp://localhost:puerto/IKSlRptesWCF.
        /// </summary>
        public static ServiceHost Abrir(int puerto)
        {
            var host = new ServiceHost(typeof(KSlRptesServicio));
            host.AddServiceEndpoint(typeof(IKSlRptesWCF), new NetTcpBinding(SecurityMode.None),
                string.Format("net.tcp://localhost:{0}/IKSlRptesWCF", puerto));
            host.Open();
            return host;
        }

        static void Main(string[] args)
        {
            int puerto = int.Parse(args[0]);
            Abrir(puerto);
            Console.WriteLine("Servidor escuchando en net.tcp://localhost:{0}/IKSlRptesWCF", puerto);
            System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
        }
        #endregion

        #region IAppServer
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            lock (paquetes)
            {
                paquetes[ProviderName] = Delta;
            }
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            object paquete;
            lock (paquetes)
            {
                if (!paquetes.TryGetValue(ProviderName, out paquete))
                {
                    throw new FaultException("Proveedor desconocido: " + ProviderName);
                }
            }
            RecsOut = Params.Length;
            return paquete;
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            return Data.Length;
        }

        public object AS_GetProviderNames()
        {
            lock (paquetes)
            {
                return string.Join(",", paquetes.Keys);
            }
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            return OwnerData;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            return Row;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Escribir("AS_Execute", CommandText, "El comando está vacío");
        }
        #endregion

        #region Metodos
        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            string user = pDataIN != null && pDataIN.Length > 0 ? Convert.ToString(pDataIN[0]) : null;
            if (string.IsNullOrEmpty(user))
            {
                pDataOUT = null;
                pStError = "Debe indicar el usuario";
                return 1;
            }
            usuario = user;
            pDataOUT = new object[] { usuario };
            pStError = "";
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Escribir("ActualizarSalidas", pStCodProg, "El código de programa está vacío");
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            pDataOUT = pArrPrograma;
        }

        public int GenerarRMT(object[] pDataIN)
        {
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Escribir("AsignaEmpresa", pDataIN.Length > 0 ? Convert.ToString(pDataIN[0]) : null, "La empresa está vacía");
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            pStError = "";
            return Generic(pDataIN, out pDataOUT);
        }

        public int Procesar(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            pStError = "";
            return Generic(pDataIn, out pDataOut);
        }
        #endregion

        #region Metodos Auxiliares
        /// <summary>
        /// Writes the operation and its argument on the console; an empty argument is a fault.
        /// </summary>
        static void Escribir(string operacion, string argumento, string errorVacio)
        {
            if (string.IsNullOrEmpty(argumento))
            {
                throw new FaultException(errorVacio);
            }
            Console.WriteLine("{0}: {1}", operacion, argumento);
        }
        #endregion
    }
}
