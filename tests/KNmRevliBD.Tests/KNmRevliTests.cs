using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.ServiceModel;
using KNmRevliBD;
using Xunit;

namespace KNmRevliBD.Tests
{
    // Drives KNmRevli as the COM host does, against the stand-in server opened in this process.
    public class KNmRevliTests : IDisposable
    {
        private static readonly string[] Providers = { "Empleados", "Nomina" };
        private readonly int port;
        private ServiceHost host;
        private readonly KNmRevli server = new KNmRevli();

        public KNmRevliTests()
        {
            // Binding to port 0 makes the OS choose a free port; the listener is stopped so that
            // the host can take that port.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            host = KNmRevliWCF.Program.Open(port, Providers);
            server.Set_Appserver("localhost", port.ToString());
        }

        public void Dispose()
        {
            server.Dispose();
            host.Close();
        }

        private object Login()
        {
            object dataOut;
            string error;
            Assert.Equal(0, server.ProgramLogin(new object[] { "ana", "secreto" }, out dataOut, out error));
            return dataOut;
        }

        private void RestartHost()
        {
            host.Close();
            host = KNmRevliWCF.Program.Open(port, Providers);
        }

        [Fact]
        public void LogIn()
        {
            Assert.Equal(new object[] { "ana" }, Login());
            object dataOut;
            string error;
            Assert.Equal(1, server.ProgramLogin(new object[] { "ana", "" }, out dataOut, out error));
            Assert.Equal("Falta la contraseña", error);

            // With the host closed, the login still returns 1 with a non-empty error rather than
            // throwing.
            host.Close();
            Assert.Equal(1, server.ProgramLogin(new object[] { "ana", "secreto" }, out dataOut, out error));
            Assert.NotEmpty(error);
        }

        [Fact]
        public void FetchRecords()
        {
            Login();
            int recsOut;
            object owner = "dueño";
            object parameters = new object[] { new object[] { "NIT", 800 } };
            object records = server.AS_GetRecords("Empleados", -1, out recsOut, 0, "SELECT", ref parameters, ref owner);
            Assert.Equal(new object[] { "Empleados", "SELECT", new object[] { new object[] { "NIT", 800 } } }, records);
            Assert.Equal(1, recsOut);
            // The ref params come back as "" rather than the array that was sent, while the owner
            // data stays as given.
            Assert.Equal("", parameters);
            Assert.Equal("dueño", owner);

            parameters = DBNull.Value;
            records = server.AS_GetRecords("Empleados", -1, out recsOut, 0, null, ref parameters, ref owner);
            // DBNull params arrive as { "" }, and a null command text arrives as "".
            Assert.Equal(new object[] { "Empleados", "", new object[] { "" } }, records);
        }

        [Fact]
        public void ApplyUpdates()
        {
            Login();
            int errorCount;
            object owner = null;
            Assert.Equal(DBNull.Value, server.AS_ApplyUpdates("Empleados", new object[] { "delta" }, 0, out errorCount, ref owner));
            Assert.Equal(0, errorCount);
        }

        [Fact]
        public void ProviderCalls()
        {
            Login();
            object owner = "dueño";
            Assert.Equal("Empleados;Nomina", server.AS_GetProviderNames());
            Assert.Equal(new object[] { "Empleados" }, server.AS_GetParams("Empleados", ref owner));
            Assert.Equal(new object[] { "" }, server.AS_DataRequest("Empleados", DBNull.Value));
            Assert.Equal("fila", server.AS_RowRequest("Empleados", "fila", 1, ref owner));
            object parameters = new object[] { 5 };
            server.AS_Execute("Empleados", "UPDATE", ref parameters, ref owner);
            // Unlike AS_GetRecords, AS_Execute leaves the ref params as they were sent.
            Assert.Equal(new object[] { 5 }, parameters);
            Assert.Equal("dueño", owner);
        }

        [Fact]
        public void KactusCalls()
        {
            Login();
            object dataOut;
            // DBNull becomes { "" }, so Generic returns that array's length, 1, and echoes it.
            Assert.Equal(1, server.Generic(DBNull.Value, out dataOut));
            Assert.Equal(new object[] { "" }, dataOut);
            Assert.True(Math.Abs((server.BuscarFechaServidor() - DateTime.Now).TotalMinutes) < 1);
            server.BuscarPathProgramaArreglo(new object[] { "KNmRevli" }, "", "U", "ana", out dataOut);
            Assert.Equal(new object[] { "KNmRevli" }, dataOut);
            Assert.Equal(2, server.GenerarRMT(new object[] { 1, 2 }));
            server.AsignaEmpresa(new object[] { "01" });
            server.ActualizarSalidas("KNmRevli");
            string error;
            Assert.Equal(0, server.EjecutarSQL(new object[] { "SELECT 1" }, out dataOut, out error));
            Assert.Equal(new object[] { "SELECT 1" }, dataOut);
        }

        [Fact]
        public void ServerFaultBecomesComException()
        {
            COMException e = Assert.Throws<COMException>(() => server.AS_GetProviderNames());
            Assert.Contains("no ha sido iniciada", e.Message);
        }

        [Fact]
        public void LogsInAgainAfterDroppedSession()
        {
            Login();
            // The restarted host starts a new session that is not logged in, so this call only
            // succeeds if KNmRevli logs in again first.
            RestartHost();
            int recsOut;
            // A single non-array value arrives wrapped as { "p" }.
            object parameters = "p";
            object owner = null;
            Assert.Equal(new object[] { "Empleados", "SELECT", new object[] { "p" } },
                server.AS_GetRecords("Empleados", -1, out recsOut, 0, "SELECT", ref parameters, ref owner));

            // A second restart checks the same behaviour for EjecutarSQL.
            RestartHost();
            object dataOut;
            string error;
            Assert.Equal(0, server.EjecutarSQL(new object[] { "SELECT 1" }, out dataOut, out error));
            Assert.Equal(new object[] { "SELECT 1" }, dataOut);
        }

        [Fact]
        public void CallAfterDisposeFails()
        {
            Login();
            server.Dispose();
            Assert.Throws<COMException>(() => server.BuscarFechaServidor());
        }
    }
}
