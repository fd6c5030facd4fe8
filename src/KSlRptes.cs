/*
 * Lets COM clients call a remote WCF service. Each method converts its COM-style arguments to the
 * typed contract, forwards the call over the channel held in com, and turns WCF failures into
 * COMException. Set_Appserver must run first to open the channel, and ProgramLogin should follow.
 * Both remember their inputs so InicializaServer can rebuild the channel and log in again with
 * them. After a dropped connection, AS_ApplyUpdates, AS_GetRecords and EjecutarSQL reconnect and
 * retry once. AS_DataRequest, AS_GetProviderNames, AS_GetParams and AS_RowRequest retry only on
 * CommunicationException. ProgramLogin and Procesar report the error through out values, and the
 * rest throw.
 */
namespace KSlRptesBD
{
    using Midas;
    using System;
    using System.ServiceModel;
    using System.Runtime.InteropServices;

    /// <summary>
    /// AutoDual builds a COM class interface from all public members, so changing their signatures
    /// or order changes the layout that early-bound COM clients see.
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    [Guid("8A9C2DBE-090C-4013-A13A-140E570BF78D")]
    [ProgId("KSlRptesBD.KSlRptes")]
    public class KSlRptes : IKSlRptes, IAppServer, IDisposable
    {
        /// <summary>
        /// Null until Set_Appserver runs, so any call before it raises a NullReferenceException
        /// inside the try, and the catch-all reports it as a COMException.
        /// </summary>
        ServiceReference.IKSlRptesWCF com;
        /// <summary>
        /// Fixed text appended to the exception type name when a timeout or dropped connection is
        /// reported. It follows the name directly in the AS_ methods and Generic, and after two
        /// spaces in the later methods.
        /// </summary>
        const string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        /// <summary>
        /// g_data_in is the last login input, saved by ProgramLogin and replayed by
        /// InicializaServer. g_data_out only receives that replay's output.
        /// </summary>
        object g_data_in;
        object g_data_out;
        /// <summary>
        /// g_Txterror holds the replayed login's error text, used as the COMException message.
        /// g_valueA and g_valueB keep the Set_Appserver arguments for reconnecting.
        /// </summary>
        string g_Txterror, g_valueA, g_valueB;

        public KSlRptes()
        {

        }

        #region Metodos Auxiliares
        /// <summary>
        /// Rebuilds the channel from the saved arguments, aborting the old one, then replays the
        /// saved login. A result of 1 throws with the server's error text. A communication or
        /// timeout failure during that login makes ProgramLogin return 0, so nothing is thrown here
        /// and the caller's retry goes ahead on the new channel.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_valueA, g_valueB);
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
            {
                throw new System.Runtime.InteropServices.COMException(g_Txterror);
            }
        }

        #endregion

        #region Inicializa
        /// <summary>
        /// Must run before any other call, since every operation uses the channel created here;
        /// calling it again aborts the old channel before replacing it.
        /// </summary>
        public void Set_Appserver(string valueA, string valueB)
        {
            g_valueA = valueA;
            g_valueB = valueB;

            // Abort releases the old channel at once even when it is faulted, where Close would
            // throw.
            if (com != null)
            {
                ((IClientChannel)com).Abort();
            }

            // The channel is later cast to IClientChannel for Abort, Close and State, so whatever
            // the wrapper returns must implement that interface.
            com = (new KactusDiscovery.ServiceWrapper<ServiceReference.IKSlRptesWCF>(valueA, valueB)).Channel;
            
        }
        #endregion

        #region COM
        /// <summary>
        /// Forwards the update delta and maps a null result to DBNull.Value, so the COM caller
        /// receives a Null variant rather than an empty one.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            try
            {
                object data_out = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                return data_out == null ? System.DBNull.Value : data_out;
            }
            catch (FaultException e)
            {
                // FaultException derives from CommunicationException, so this clause must stay
                // above that one. Server faults are reported with their own message and never
                // retried.
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                // The retry runs inside the catch block, so if it fails, its exception leaves the
                // method as is rather than being wrapped by the later clauses.
                InicializaServer();
                object data_out = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                return data_out == null ? System.DBNull.Value : data_out;
            }
            catch (System.TimeoutException)
            {
                // System.TimeoutException does not derive from CommunicationException, so timeouts
                // need their own clause. Here they reconnect and retry the same way.
                InicializaServer();
                object data_out = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                return data_out == null ? System.DBNull.Value : data_out;
            }
            catch (Exception ex)
            {
                // The full type name is followed directly by the message, with no separator
                // between them.
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Normalizes the COM arguments to the contract's string and object[] parameters before
        /// calling. After a successful call it sets Params to an empty string, so the caller never
        /// gets back the array the server returned through Params.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            if (CommandText == null)
            {
                CommandText = "";
            }

            // A DBNull Params becomes an empty string, which the next step wraps as the
            // one-element array { "" }.
            if (Params is System.DBNull)
            {
                Params = "";
            }

            object[] p_data;
            // An array is passed as it is, and any other value is wrapped; for example, Params = 5
            // gives { 5 }.
            if (Params is object[])
            {
                p_data = (object[])Params;
            }
            else
            {
                p_data = new object[] { Params };
            }
            try
            {
                object Data = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref p_data, ref OwnerData);
                Params = "";
                return Data;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                object Data = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref p_data, ref OwnerData);
                Params = "";
                return Data;
            }
            catch (System.TimeoutException)
            {
                InicializaServer();
                object Data = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref p_data, ref OwnerData);
                Params = "";
                return Data;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Data must be DBNull or an object array. DBNull becomes { "" }, while any other type
        /// fails the cast before the try, so that InvalidCastException reaches the caller
        /// unwrapped.
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] p_data;
            if (!(Data is DBNull))
            {
                p_data = (object[])Data;
            }
            else
            {
                p_data = new object[] { "" };
            }
            try
            {
                return com.AS_DataRequest(ProviderName, p_data);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_DataRequest(ProviderName, p_data);
            }
            catch (System.TimeoutException te)
            {
                // A timeout is not retried here; the caller gets the type name directly followed
                // by the inactivity text.
                throw new System.Runtime.InteropServices.COMException(te.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                // Only a dropped connection is retried after reconnecting and logging in again;
                // timeouts fall to the next clause and throw.
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (System.TimeoutException te)
            {
                throw new System.Runtime.InteropServices.COMException(te.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                // OwnerData is passed by reference on both attempts, so the caller sees the value
                // the successful call leaves in it.
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.TimeoutException te)
            {
                throw new System.Runtime.InteropServices.COMException(te.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Row is forwarded without conversion, unlike the array arguments built by AS_GetRecords
        /// and AS_DataRequest.
        /// </summary>
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (System.TimeoutException te)
            {
                throw new System.Runtime.InteropServices.COMException(te.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Unlike the other AS_ methods, no failure is retried here. A dropped connection is
        /// reported with only its message.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.TimeoutException te)
            {
                throw new System.Runtime.InteropServices.COMException(te.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }

        }

        #endregion

        #region Metodos
        /// <summary>
        /// The input must be an object array. On a communication or timeout error, the method
        /// returns 0 with p_data_out set to a boxed 0 and the exception message in p_txtError,
        /// instead of throwing.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // This is stored before the cast so InicializaServer can replay this exact login.
                // Input that then fails the cast has still replaced the saved data.
                this.g_data_in = p_data_in;
                object[] data = (object[])p_data_in;
                object[] dataOut;
                int result = com.ProgramLogin(data, out dataOut, out p_txtError);
                p_data_out = dataOut;
                return result;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                p_data_out = 0;
                p_txtError = e.Message;
                return 0;
            }
            catch (System.TimeoutException te)
            {
                p_data_out = 0;
                p_txtError = te.Message;
                return 0;
            }
            catch (Exception ex)
            {
                // Only the message is kept here, without the exception type name that the other
                // methods prepend.
                throw new COMException(ex.Message);
            }
        }

        /// <summary>
        /// DBNull input becomes { "" }, and any non-array value throws InvalidCastException before
        /// the try, unwrapped. Both dropped connections and timeouts throw with the inactivity text
        /// instead of reconnecting.
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] p_data;
            if (pDataIN is System.DBNull)
            {
                p_data = new object[] { "" };
            }
            else
            {
                p_data = (object[])pDataIN;
            }
            try
            {
                object[] dataOut;
                int resultado = com.Generic(p_data, out dataOut);
                pDataOUT = dataOut;
                return resultado;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (System.TimeoutException te)
            {
                throw new System.Runtime.InteropServices.COMException(te.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Returns the DateTime the service reports. Every failure is thrown, with two spaces
        /// between the type name and the text, as in the methods below.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException te)
            {
                throw new System.Runtime.InteropServices.COMException(te.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }

        }

        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                // The code is forwarded unchanged; nothing is returned and no failure is retried.
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException te)
            {
                throw new System.Runtime.InteropServices.COMException(te.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                // The cast is inside the try, so a non-array pArrPrograma is reported as a
                // COMException naming InvalidCastException.
                object[] arrPrograma = (object[])pArrPrograma;
                object[] dataOut;
                com.BuscarPathProgramaArreglo(arrPrograma, pStParams, pStTipUsua, pStCodUsua, out dataOut);
                pDataOUT = dataOut;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException te)
            {
                throw new System.Runtime.InteropServices.COMException(te.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public int GenerarRMT(object pDataIN)
        {
            try
            {
                // A null pDataIN casts to a null array and is passed to the service as null; the
                // service's integer is returned unchanged.
                var data = (object[])pDataIN;
                return com.GenerarRMT(data);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException te)
            {
                throw new System.Runtime.InteropServices.COMException(te.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                // Follows the same cast-and-forward pattern as GenerarRMT, but with no result to
                // return.
                var data = (object[])pDataIN;
                com.AsignaEmpresa(data);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException te)
            {
                throw new System.Runtime.InteropServices.COMException(te.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// Reconnects and retries once on communication or timeout errors, recasting pDataIN in
        /// each retry. As in the AS_ methods, a retry that fails leaves the method unwrapped.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                var data = (object[])pDataIN;
                object[] dataOut;
                int resultado = com.EjecutarSQL(data, out dataOut, out pStError);
                pDataOUT = dataOut;
                return resultado;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                var data = (object[])pDataIN;
                object[] dataOut;
                int resultado = com.EjecutarSQL(data, out dataOut, out pStError);
                pDataOUT = dataOut;
                return resultado;
            }
            catch (System.TimeoutException)
            {
                InicializaServer();
                var data = (object[])pDataIN;
                object[] dataOut;
                int resultado = com.EjecutarSQL(data, out dataOut, out pStError);
                pDataOUT = dataOut;
                return resultado;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// Reports errors the same way as ProgramLogin. A dropped connection or timeout returns 0
        /// with pDataOut set to a boxed 0 and the message in pStError, instead of throwing.
        /// </summary>
        public int Procesar(object pDataIn, out object pDataOut, out string pStError)
        {
            try
            {
                var data = (object[])pDataIn;
                object[] dataOut;
                int resultado = com.Procesar(data, out dataOut, out pStError);
                pDataOut = dataOut;
                return resultado;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                pDataOut = 0;
                pStError = e.Message;
                return 0;
            }
            catch (System.TimeoutException te)
            {
                pDataOut = 0;
                pStError = te.Message;
                return 0;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        #endregion



        #region IDisposable Members
        void OnChannelFaulted(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// A faulted channel is aborted because Close on it would throw, and any other channel is
        /// closed. com keeps the closed channel, so Set_Appserver must run again before further
        /// calls.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
            {
                if (((IClientChannel)com).State == CommunicationState.Faulted)
                {
                    ((IClientChannel)com).Abort();
                }
                else
                {
                    ((IClientChannel)com).Close();
                }
            }
        }
        #endregion

    }
}
