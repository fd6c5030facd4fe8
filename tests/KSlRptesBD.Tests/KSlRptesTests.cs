namespace KSlRptesBD.Tests
{
    using System;
    using System.IO;
    using System.Net;
    using System.Net.Sockets;
    using System.Runtime.InteropServices;
    using System.ServiceModel;
    using KSlRptesServer;
    using Xunit;

    /// <summary>
    /// Drives KSlRptes as the COM client does against the stand-in service, hosted here on a free
    /// localhost port. One class, so the tests run one at a time (they redirect the console).
    /// </summary>
    public class KSlRptesTests : IDisposable
    {
        /// <summary>
        /// Kept for the whole test so that Reiniciar reopens the host on the same port, which keeps
        /// the address given to Set_Appserver valid.
        /// </summary>
        readonly int puerto;
        ServiceHost host;
        readonly KSlRptes cliente = new KSlRptes();
        /// <summary>
        /// A new provider name for each test is needed because the service keeps packets in a
        /// static dictionary shared by every session. It also makes sure no packet exists yet for
        /// this name, which FallaDelServidor relies on.
        /// </summary>
        readonly string proveedor = Guid.NewGuid().ToString("N");
        object outData, owner;
        string error;
        int recs, errores;

        public KSlRptesTests()
        {
            // Binding port 0 lets the system pick a free port; the listener is stopped only to
            // free that port for the service host.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            puerto = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            host = KSlRptesServicio.Abrir(puerto);
            cliente.Set_Appserver("localhost", puerto.ToString());
        }

        public void Dispose()
        {
            host.Abort();
        }

        void Reiniciar()
        {
            // Aborting drops the client's session, so its next call finds the channel broken. The
            // new host has no per-session state, such as the logged-in user, but packets survive
            // because the dictionary is static in this process.
            host.Abort();
            host = KSlRptesServicio.Abrir(puerto);
        }

        /// <summary>
        /// The service prints to Console in this same process, so its output is caught by swapping
        /// Console.Out. The finally restores it even if the action throws.
        /// </summary>
        static string Consola(Action accion)
        {
            var salida = new StringWriter();
            var anterior = Console.Out;
            Console.SetOut(salida);
            try { accion(); } finally { Console.SetOut(anterior); }
            return salida.ToString();
        }

        object Aplicar(byte[] paquete)
        {
            return cliente.AS_ApplyUpdates(proveedor, paquete, 0, out errores, ref owner);
        }

        [Fact]
        public void ProgramLogin_DevuelveUsuario_RechazaVacio_YPayloadNoArreglo()
        {
            Assert.Equal(0, cliente.ProgramLogin(new object[] { "ana" }, out outData, out error));
            Assert.Equal(new object[] { "ana" }, outData);
            Assert.Equal(1, cliente.ProgramLogin(new object[] { "" }, out outData, out error));
            Assert.Equal("Debe indicar el usuario", error);
            Assert.Throws<COMException>(() => cliente.ProgramLogin("ana", out outData, out error));
        }

        [Fact]
        public void AS_GetRecords_DevuelveElPaqueteAplicado_YConvierteParams()
        {
            // The service returns null from AS_ApplyUpdates, and the client hands that on as
            // DBNull.Value.
            Assert.Equal(DBNull.Value, Aplicar(new byte[] { 1, 2, 3 }));
            // The service sets RecsOut to the length of the array it receives, so the expected
            // count shows what the client sent: a scalar or DBNull travels as one element, and an
            // array of three as three.
            foreach (var caso in new[] { Tuple.Create((object)5, 1), Tuple.Create((object)DBNull.Value, 1), Tuple.Create((object)new object[] { 1, 2, 3 }, 3) })
            {
                object parametros = caso.Item1;
                Assert.Equal(new byte[] { 1, 2, 3 }, cliente.AS_GetRecords(proveedor, -1, out recs, 0, null, ref parametros, ref owner));
                Assert.Equal(caso.Item2, recs);
                Assert.Equal("", parametros);
            }
        }

        [Fact]
        public void OperacionesIAppServer_LleganAlServidor()
        {
            Aplicar(new byte[] { 1 });
            Assert.Contains(proveedor, ((string)cliente.AS_GetProviderNames()).Split(','));
            owner = "dueño";
            Assert.Equal("dueño", cliente.AS_GetParams(proveedor, ref owner));
            Assert.Equal("fila", cliente.AS_RowRequest(proveedor, "fila", 0, ref owner));
            // DBNull.Value as Data reaches the service as a one-element array, whose length the
            // service returns.
            Assert.Equal(1, cliente.AS_DataRequest(proveedor, DBNull.Value));
            object parametros = null;
            Assert.Contains("AS_Execute: select 1", Consola(() => cliente.AS_Execute(proveedor, "select 1", ref parametros, ref owner)));
        }

        [Fact]
        public void OperacionesIKSlRptes_LleganAlServidor()
        {
            Assert.True(Math.Abs((cliente.BuscarFechaServidor() - DateTime.Now).TotalMinutes) < 1);
            Assert.Equal(2, cliente.EjecutarSQL(new object[] { "a", 1 }, out outData, out error));
            Assert.Equal(new object[] { "a", 1 }, outData);
            Assert.Equal(1, cliente.Generic(DBNull.Value, out outData));
            Assert.Equal(new object[] { "" }, outData);
            Assert.Equal(1, cliente.Procesar(new object[] { "p" }, out outData, out error));
            Assert.Equal(new object[] { "p" }, outData);
            Assert.Equal(3, cliente.GenerarRMT(new object[] { 1, 2, 3 }));
            cliente.BuscarPathProgramaArreglo(new object[] { "prog" }, "", "", "", out outData);
            Assert.Equal(new object[] { "prog" }, outData);
            Assert.Contains("AsignaEmpresa: E01", Consola(() => cliente.AsignaEmpresa(new object[] { "E01" })));
            Assert.Contains("ActualizarSalidas: P01", Consola(() => cliente.ActualizarSalidas("P01")));
        }

        [Fact]
        public void FallaDelServidor_LlegaComoCOMExceptionConSuMensaje()
        {
            object parametros = DBNull.Value;
            // No packet was applied under this fresh name, so the service faults, and its fault
            // text becomes the COMException message.
            var e = Assert.Throws<COMException>(() => cliente.AS_GetRecords(proveedor, -1, out recs, 0, "", ref parametros, ref owner));
            Assert.Contains("Proveedor desconocido: " + proveedor, e.Message);
            e = Assert.Throws<COMException>(() => cliente.AsignaEmpresa(new object[] { "" }));
            Assert.Contains("La empresa está vacía", e.Message);
        }

        [Fact]
        public void ConexionCaida_ReconectaConElUltimoLogin()
        {
            cliente.ProgramLogin(new object[] { "ana" }, out outData, out error);
            Aplicar(new byte[] { 7 });
            // Each Reiniciar drops the session. The first two calls after a restart are expected
            // to succeed, with the client logged in again as ana. After the third restart, Generic
            // is expected to fail with the inactivity message.
            Reiniciar();
            object parametros = DBNull.Value;
            Assert.Equal(new byte[] { 7 }, cliente.AS_GetRecords(proveedor, -1, out recs, 0, "", ref parametros, ref owner));
            Reiniciar();
            Assert.Equal(1, cliente.EjecutarSQL(new object[] { "x" }, out outData, out error));
            Reiniciar();
            var e = Assert.Throws<COMException>(() => cliente.Generic(new object[] { "x" }, out outData));
            Assert.Contains("El tiempo de inactividad ha sido superado", e.Message);

            // After a new Set_Appserver, the last login is the refused empty one. The reconnect
            // after the restart replays it, so its refusal text surfaces as the COMException
            // message.
            cliente.Set_Appserver("localhost", puerto.ToString());
            cliente.ProgramLogin(new object[] { "" }, out outData, out error);
            Reiniciar();
            e = Assert.Throws<COMException>(() => cliente.AS_GetRecords(proveedor, -1, out recs, 0, "", ref parametros, ref owner));
            Assert.Equal("Debe indicar el usuario", e.Message);
        }

        [Fact]
        public void Dispose_CierraElCanal()
        {
            cliente.Dispose();
            Assert.Throws<COMException>(() => cliente.BuscarFechaServidor());
        }
    }
}
