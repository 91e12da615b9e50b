using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.ServiceModel;
using Midas;
using Xunit;

namespace KNmPreliBD.Tests
{
    /// <summary>
    /// Each test creates KNmPreli and calls it through its COM interfaces against the stand-in
    /// service, hosted in-process on a free localhost port.
    /// </summary>
    public class KNmPreliTests : IDisposable
    {
        readonly int port;
        ServiceHost host;
        readonly KNmPreli preli = new KNmPreli();

        public KNmPreliTests()
        {
            // Binding to port 0 lets the system pick a free port; the listener is stopped so that
            // the host can bind that port next.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            host = KNmPreliWCF.Program.Start(port);
        }

        public void Dispose()
        {
            // Abort rather than Close, so that teardown does not wait on sessions that are still
            // open.
            host.Abort();
        }

        IKNmPreli Connect(KNmPreli target)
        {
            IKNmPreli client = target;
            // The endpoint name has to match the "KNmPreli" address that Program.Start adds to the
            // host.
            client.Set_Appserver("localhost:" + port, "KNmPreli");
            return client;
        }

        IKNmPreli Login(KNmPreli target)
        {
            IKNmPreli client = Connect(target);
            object data;
            string error;
            Assert.Equal(0, client.ProgramLogin(new object[] { "ana" }, out data, out error));
            return client;
        }

        [Fact]
        public void ProgramLogin_ReturnsDataBack_AndRefusesAnEmptyUser()
        {
            IKNmPreli client = Connect(preli);
            object data;
            string error;

            Assert.Equal(0, client.ProgramLogin(new object[] { "ana", "clave" }, out data, out error));
            Assert.Equal(new object[] { "ana", "clave" }, (object[])data);

            // An empty first element is refused with return code 1 and an error text.
            Assert.Equal(1, client.ProgramLogin(new object[] { "" }, out data, out error));
            Assert.Contains("no user", error);
        }

        [Fact]
        public void Generic_ReturnsTheServersAnswer()
        {
            object data;

            Assert.Equal(2, Login(preli).Generic(new object[] { "NOMINA", 7 }, out data));
            Assert.Equal(new object[] { "NOMINA", 7 }, (object[])data);
        }

        [Fact]
        public void BuscarFechaServidor_ReturnsTheServersDate()
        {
            DateTime date = Login(preli).BuscarFechaServidor();

            Assert.True(Math.Abs((date - DateTime.Now).TotalMinutes) < 1);
        }

        [Fact]
        public void ActualizarSalidas_AndAsignaEmpresa_ReachTheServer()
        {
            IKNmPreli client = Login(preli);

            // Only checks that neither call throws, since both are void.
            client.ActualizarSalidas("PRG01");
            client.AsignaEmpresa(new object[] { "EMP1" });
        }

        [Fact]
        public void BuscarPathProgramaArreglo_ReturnsTheOutData()
        {
            object data;

            Login(preli).BuscarPathProgramaArreglo(new object[] { "PRG01", "PRG02" }, "p", "A", "ana", out data);

            Assert.Equal(new object[] { "PRG01", "PRG02" }, (object[])data);
        }

        [Fact]
        public void GenerarRMT_ReturnsTheServersReturn()
        {
            Assert.Equal(3, Login(preli).GenerarRMT(new object[] { "2026", "12", "RMT" }));
        }

        [Fact]
        public void EjecutarSQL_ReturnsOutDataAndErrorText()
        {
            object data;
            string error;

            Assert.Equal(1, Login(preli).EjecutarSQL(new object[] { "SELECT 1" }, out data, out error));
            Assert.Equal(new object[] { "SELECT 1" }, (object[])data);
            Assert.Equal("", error);
        }

        [Fact]
        public void Procesar_AndProgreso_ReturnTheOutData()
        {
            IKNmPreli client = Login(preli);
            object data;
            string error;

            Assert.Equal(2, client.Procesar(new object[] { "P1", 10 }, out data, out error));
            Assert.Equal(new object[] { "P1", 10 }, (object[])data);
            Assert.Equal(1, client.Progreso(new object[] { "P1" }, out data, out error));
            Assert.Equal(new object[] { "P1" }, (object[])data);
        }

        [Fact]
        public void ApplyUpdates_ThenGetRecords_ReturnsThePacket()
        {
            Login(preli);
            IAppServer appServer = preli;
            byte[] packet = { 1, 2, 3 };
            int errorCount;
            object ownerData = "";

            Assert.Equal(DBNull.Value, appServer.AS_ApplyUpdates("dspApply", packet, 0, out errorCount, ref ownerData));
            Assert.Equal(0, errorCount);

            int recsOut;
            object parameters = new object[] { "p1" };
            // The store is static on the service, so a packet written in one call is read back by
            // name in the next.
            Assert.Equal(packet, appServer.AS_GetRecords("dspApply", -1, out recsOut, 0, "", ref parameters, ref ownerData));
            Assert.Equal(1, recsOut);
            // Contains rather than equality, because the static store keeps names from earlier
            // tests in the same process.
            Assert.Contains("dspApply", ((string)appServer.AS_GetProviderNames()).Split(';'));
            Assert.Equal("dspApply", appServer.AS_GetParams("dspApply", ref ownerData));
            // RowRequest echoes the row, and GetParams above echoes the provider name.
            Assert.Equal("fila", appServer.AS_RowRequest("dspApply", "fila", 1, ref ownerData));
        }

        [Fact]
        public void DataRequest_AndExecute_Answer()
        {
            Login(preli);
            IAppServer appServer = preli;
            object parameters = "";
            object ownerData = "";

            Assert.Equal("pedido", appServer.AS_DataRequest("dspData", new object[] { "pedido" }));
            appServer.AS_Execute("dspData", "UPDATE X", ref parameters, ref ownerData);
            Assert.Equal("UPDATE X", ownerData);
        }

        [Fact]
        public void Dispose_ClosesTheChannel()
        {
            IKNmPreli client = Login(preli);

            preli.Dispose();

            // Once disposed, the same interface reference is expected to fail with a COMException.
            Assert.Throws<COMException>(() => client.BuscarFechaServidor());
        }

        [Fact]
        public void CallBeforeSet_Appserver_IsACOMException()
        {
            object data;

            // No Set_Appserver call was made, so there is no server to reach.
            Assert.Throws<COMException>(() => ((IKNmPreli)preli).Generic(new object[] { "x" }, out data));
        }

        [Fact]
        public void ServerFault_ReachesTheCallerWithItsText()
        {
            COMException e = Assert.Throws<COMException>(() => Connect(preli).BuscarFechaServidor());

            Assert.Contains("has not logged in", e.Message);
        }

        [Fact]
        public void DBNullInput_IsSentAsOneEmptyString()
        {
            IKNmPreli client = Login(preli);
            IAppServer appServer = preli;
            object data;

            Assert.Equal(1, client.Generic(DBNull.Value, out data));
            Assert.Equal(new object[] { "" }, (object[])data);
            Assert.Equal("", appServer.AS_DataRequest("dspNull", DBNull.Value));

            int recsOut;
            object parameters = DBNull.Value;
            object ownerData = "";
            Assert.Null(appServer.AS_GetRecords("dspNull", -1, out recsOut, 0, null, ref parameters, ref ownerData));
            Assert.Equal(0, recsOut);
            Assert.Equal("", parameters);
        }

        [Fact]
        public void ProgramLogin_WithInputThatIsNotAnArray_IsACOMException()
        {
            object data;
            string error;

            // A plain string where an array is expected must be rejected with a COMException.
            Assert.Throws<COMException>(() => Connect(preli).ProgramLogin("ana", out data, out error));
        }

        [Fact]
        public void LostSession_ReconnectsOrReportsAsEachOperationSays()
        {
            IKNmPreli reconnecting = Login(preli);
            IKNmPreli generic = Login(new KNmPreli());
            IKNmPreli procesar = Login(new KNmPreli());
            IKNmPreli sql = Login(new KNmPreli());
            // Kept as KNmPreli so that it can be cast to IAppServer below.
            KNmPreli applying = new KNmPreli();
            Login(applying);
            host.Abort();
            // Restarting on the same port drops every session; the service is per session, so the
            // new sessions start out not logged in.
            host = KNmPreliWCF.Program.Start(port);
            object data;
            string error;

            // The replayed login travels on the new session, or the stand-in would refuse the call.
            Assert.Equal(1, reconnecting.Progreso(new object[] { "P1" }, out data, out error));
            Assert.Equal(new object[] { "P1" }, (object[])data);

            COMException e = Assert.Throws<COMException>(() => generic.Generic(new object[] { "x" }, out data));
            // Generic is expected to report the lost session rather than reconnect.
            Assert.Contains("El tiempo de inactividad ha sido superado", e.Message);

            // Under Mono the first call on the old channel times out: a write is reported, not resent.
            e = Assert.Throws<COMException>(() => sql.EjecutarSQL(new object[] { "UPDATE X" }, out data, out error));
            Assert.Contains("El tiempo de inactividad ha sido superado", e.Message);
            int errorCount;
            object ownerData = "";
            e = Assert.Throws<COMException>(() => ((IAppServer)applying).AS_ApplyUpdates("dspLost", new byte[] { 1 }, 0, out errorCount, ref ownerData));
            Assert.Contains("El tiempo de inactividad ha sido superado", e.Message);

            // Procesar is expected to report the lost session through its return value, its out
            // data and a non-empty error text, without throwing.
            Assert.Equal(0, procesar.Procesar(new object[] { "P1" }, out data, out error));
            Assert.Equal(0, data);
            Assert.False(string.IsNullOrEmpty(error));
        }
    }
}
