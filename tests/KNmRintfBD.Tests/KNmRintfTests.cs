using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.Threading;
using KNmRintfBD;
using Xunit;

namespace KNmRintfBD.Tests
{
    /// <summary>
    /// Drives KNmRintf as a COM client does, against the stand-in service hosted on a port of
    /// its own for each test.
    /// </summary>
    public class KNmRintfTests : IDisposable
    {
        /// <summary>
        /// A static counter bumped with Interlocked gives each test instance its own port: 47601,
        /// 47602 and so on. No two tests share a host, even when they run in parallel.
        /// </summary>
        static int ultimoPuerto = 47600;
        /// <summary>
        /// Field initializers run before the constructor, so the port is already set when the
        /// constructor opens the host.
        /// </summary>
        int puerto = Interlocked.Increment(ref ultimoPuerto);
        ServiceHost host;
        KNmRintf server = new KNmRintf();
        object owner = "";

        public KNmRintfTests()
        {
            host = AppServer.AppServer.Abrir(puerto);
        }

        public void Dispose()
        {
            // Abort rather than Close, so a test that left the host dead or a call hanging does
            // not block teardown.
            host.Abort();
        }

        private int Login(string clave, out object datos, out string error)
        {
            return server.ProgramLogin(new object[] { "ana", clave }, out datos, out error);
        }

        private void Conectar()
        {
            object datos;
            string error;
            server.Set_Appserver("localhost:" + puerto, "KNmRintfWCF");
            Assert.Equal(0, Login("clave", out datos, out error));
        }

        private string Leer(string proveedor)
        {
            int registros;
            object parametros = DBNull.Value;
            return (string)server.AS_GetRecords(proveedor, -1, out registros, 0, null, ref parametros, ref owner);
        }

        private void Escribir(string proveedor, string fila)
        {
            int errores;
            Assert.Equal(DBNull.Value, server.AS_ApplyUpdates(proveedor, fila, 0, out errores, ref owner));
            Assert.Equal(0, errores);
        }

        [Fact]
        public void ProgramLogin_AceptaORechaza()
        {
            object datos;
            string error;
            server.Set_Appserver("localhost:" + puerto, "KNmRintfWCF");
            Assert.Equal(0, Login("clave", out datos, out error));
            Assert.Equal("ana", ((object[])datos)[0]);
            Assert.Equal(1, Login("", out datos, out error));
            Assert.Equal("Usuario o clave no válidos", error);
        }

        [Fact]
        public void ApplyUpdatesYGetRecords_DevuelvenLaFila()
        {
            Conectar();
            Escribir("Registros", "uno");
            Escribir("Registros", "dos");
            int registros;
            object parametros = DBNull.Value;
            // Count 1 takes only the first row, so RecsOut is 1. The test expects the DBNull
            // passed in Params to come back as an empty string.
            Assert.Equal("uno", server.AS_GetRecords("Registros", 1, out registros, 0, null, ref parametros, ref owner));
            Assert.Equal(1, registros);
            Assert.Equal("", parametros);
            Assert.Equal("uno\ndos", Leer("Registros"));
            // The service holds the update past the channel's timeout: it is reported, not sent again.
            ((IClientChannel)typeof(KNmRintf).GetField("com", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(server)).OperationTimeout = TimeSpan.FromSeconds(1);
            int errores;
            lock (typeof(AppServer.AppServer).GetField("proveedores", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null))
            {
                Assert.Contains("TimeoutException", Assert.Throws<COMException>(() => server.AS_ApplyUpdates("Registros", "tres", 0, out errores, ref owner)).Message);
            }
        }

        [Fact]
        public void ProviderNamesParamsYRowRequest_Responden()
        {
            Conectar();
            Escribir("Consultas", "primera");
            Escribir("Consultas", "segunda");
            // The dictionary is shared by all tests, so other providers may be listed too; the
            // test only checks that this one is present.
            Assert.Contains("Consultas", ((string)server.AS_GetProviderNames()).Split(','));
            // AS_GetParams answers with the provider's row count, and AS_RowRequest takes a
            // zero-based index, so row 1 is the second one written.
            Assert.Equal(2, server.AS_GetParams("Consultas", ref owner));
            Assert.Equal("segunda", server.AS_RowRequest("Consultas", 1, 0, ref owner));
        }

        [Fact]
        public void DataRequestYGeneric_EnvianLosElementos()
        {
            Conectar();
            Assert.Equal("a,b", server.AS_DataRequest("Datos", new object[] { "a", "b" }));
            Assert.Equal("", server.AS_DataRequest("Datos", DBNull.Value));
            object salida;
            Assert.Equal(2, server.Generic(new object[] { "x", 3 }, out salida));
            Assert.Equal(new object[] { "x", 3 }, salida);
            Assert.Equal(1, server.Generic(DBNull.Value, out salida));
            Assert.Equal(new object[] { "" }, salida);
        }

        [Fact]
        public void Execute_BorraOFallaConElTextoDelServicio()
        {
            Conectar();
            Escribir("Borrar", "fila");
            object parametros = "";
            server.AS_Execute("Borrar", "DELETE", ref parametros, ref owner);
            Assert.Equal(0, server.AS_GetParams("Borrar", ref owner));
            // The service faults on any command but DELETE, and its fault text, which includes the
            // command, is expected inside the COMException message.
            COMException ex = Assert.Throws<COMException>(() => server.AS_Execute("Borrar", "UPDATE", ref parametros, ref owner));
            Assert.Contains("UPDATE", ex.Message);
        }

        [Fact]
        public void BuscarFechaServidor_DevuelveLaFechaDelServicio()
        {
            Conectar();
            // Service and test share the machine clock, so a one-minute margin either side is
            // enough.
            Assert.InRange(server.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void ActualizarSalidasYAsignaEmpresa_PidenSesion()
        {
            server.Set_Appserver("localhost:" + puerto, "KNmRintfWCF");
            // Each service session starts without a user, so these calls fault until Conectar logs
            // in on the same client.
            Assert.Contains("Sesión no iniciada", Assert.Throws<COMException>(() => server.ActualizarSalidas("P01")).Message);
            Assert.Contains("Sesión no iniciada", Assert.Throws<COMException>(() => server.AsignaEmpresa(new object[] { "01" })).Message);
            Conectar();
            server.ActualizarSalidas("P01");
            server.AsignaEmpresa(new object[] { "01" });
        }

        [Fact]
        public void BuscarPathYGenerarRMT_Responden()
        {
            Conectar();
            object rutas;
            server.BuscarPathProgramaArreglo(new object[] { "nomina", "ventas" }, "-a", "A", "ana", out rutas);
            Assert.Equal(new object[] { "nomina.exe -a", "ventas.exe -a" }, rutas);
            Assert.Equal(2, server.GenerarRMT(new object[] { "a", "b" }));
            Assert.Contains("No hay datos", Assert.Throws<COMException>(() => server.GenerarRMT(new object[0])).Message);
        }

        [Fact]
        public void EjecutarSQL_DevuelveLosDatosORechazaLaVacia()
        {
            Conectar();
            object datos;
            string error;
            Assert.Equal(0, server.EjecutarSQL(new object[] { "SELECT 1" }, out datos, out error));
            Assert.Equal(new object[] { "SELECT 1" }, datos);
            Assert.Equal(1, server.EjecutarSQL(new object[] { "" }, out datos, out error));
            Assert.Equal("Sentencia vacía", error);
        }

        [Fact]
        public void Reconexion_RepiteElLoginYLaLlamada()
        {
            Conectar();
            Escribir("Reconexion", "fila");
            host.Abort();
            host = AppServer.AppServer.Abrir(puerto);
            Assert.Equal("fila", Leer("Reconexion"));
            host.Abort();
            host = AppServer.AppServer.Abrir(puerto);
            object datos;
            string error;
            Assert.Equal(0, server.EjecutarSQL(new object[] { "SELECT 1" }, out datos, out error));
        }

        [Fact]
        public void Reconexion_ConLoginRechazadoFalla()
        {
            Conectar();
            object datos;
            string error;
            Assert.Equal(1, Login("", out datos, out error));
            // The failed login did not clear the user set by the earlier successful one, so this
            // write still goes through on the old session.
            Escribir("Rechazo", "fila");
            host.Abort();
            host = AppServer.AppServer.Abrir(puerto);
            // After the restart, the client's re-login uses the last credentials, which are
            // rejected, and the service's message is expected in the exception.
            Assert.Contains("Usuario o clave no válidos", Assert.Throws<COMException>(() => Leer("Rechazo")).Message);
        }

        [Fact]
        public void Errores_SinServidorOSinServicio()
        {
            // Set_Appserver has not been called yet, and the test expects the resulting
            // NullReferenceException to be reported inside a COMException.
            Assert.Contains("NullReferenceException", Assert.Throws<COMException>(() => server.BuscarFechaServidor()).Message);
            Conectar();
            host.Abort();
            object datos;
            string error;
            // With the host gone, login is expected to report the failure through a code of 0,
            // datos of 0 and a non-empty error rather than throw.
            Assert.Equal(0, Login("clave", out datos, out error));
            Assert.Equal(0, datos);
            Assert.NotEmpty(error);
        }

        [Fact]
        public void Dispose_CierraElCanal()
        {
            Conectar();
            server.Dispose();
            Assert.Throws<COMException>(() => server.BuscarFechaServidor());
        }
    }
}
