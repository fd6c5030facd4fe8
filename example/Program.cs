// Does the part of the desktop COM client, a host program these machines can't have: it creates
// KSlRptesBD.KSlRptes and calls it through its COM interfaces in the client's order.
namespace Example
{
    using System;
    using System.Runtime.InteropServices;
    using KSlRptesBD;
    using Midas;

    static class Program
    {
        static void Main(string[] args)
        {
            // The one KSlRptes object is used through both COM interfaces, as the client does:
            // IKSlRptes carries the server setup and the login, and IAppServer carries the data
            // packets.
            var kslrptes = new KSlRptes();
            IKSlRptes cliente = kslrptes;
            IAppServer appServer = kslrptes;
            try
            {
                // args[0] and args[1] give the server host and port, and args[2] the user. With
                // fewer than three arguments an IndexOutOfRangeException escapes the COMException
                // catch, though the finally still disposes.
                cliente.Set_Appserver(args[0], args[1]);
                object dataOut;
                string txtError;
                int resultado = cliente.ProgramLogin(new object[] { args[2] }, out dataOut, out txtError);
                Console.WriteLine("ProgramLogin: {0} {1}", resultado, txtError);
                // A result of 1 means a refused login, so the run ends before any data call.
                if (resultado == 1)
                {
                    return;
                }

                object ownerData = null;
                int errorCount;
                appServer.AS_ApplyUpdates("Empleados", new byte[] { 1, 2, 3, 4, 5 }, 0, out errorCount, ref ownerData);
                object parametros = DBNull.Value;
                int recsOut;
                // The packet is cast to byte[], so a reply of any other type throws
                // InvalidCastException here.
                var paquete = (byte[])appServer.AS_GetRecords("Empleados", -1, out recsOut, 0, "", ref parametros, ref ownerData);
                Console.WriteLine("AS_GetRecords: {0} bytes, RecsOut {1}", paquete.Length, recsOut);
                Console.WriteLine("BuscarFechaServidor: {0}", cliente.BuscarFechaServidor());
            }
            catch (COMException e)
            {
                Console.WriteLine("COMException: {0}", e.Message);
            }
            finally
            {
                kslrptes.Dispose();
            }
        }
    }
}
