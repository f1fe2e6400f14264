using System.Runtime.InteropServices;
using Xunit;

namespace KNmItctiBD.Tests
{
    /// <summary>
    /// After a server restart the first call that a KNmItcti makes decides whether it reconnects,
    /// so each test has its own.
    /// </summary>
    public class ConnectionTests : IClassFixture<StandInServer>
    {
        readonly StandInServer server;
        public ConnectionTests(StandInServer server) { this.server = server; }

        [Fact]
        public void AStatementOrDelta_AfterARestart_IsNotSentAgain_ButTheSessionIsRebuilt()
        {
            using (var knm = server.Connect())
            {
                object owner = 0, parameters = "";
                server.Restart();
                // This call is expected to fail and not be retried; the next call then succeeding,
                // with its statement echoed back, shows that the session was rebuilt.
                Assert.Throws<COMException>(() => knm.EjecutarSQL(new object[] { "insert" }, out _, out _));
                Assert.Equal(0, knm.EjecutarSQL(new object[] { "select 1" }, out object dataOut, out string error));
                Assert.Equal("select 1", ((object[])dataOut)[0]);
                server.Restart();
                Assert.Throws<COMException>(() => knm.AS_ApplyUpdates("pedidos", "fila 1", 0, out _, ref owner));
                Assert.Null(knm.AS_GetRecords("pedidos", -1, out int recsOut, 0, "", ref parameters, ref owner));
            }
        }

        [Fact]
        public void GetRecords_AfterARestart_ReconnectsAndLogsInAgain()
        {
            using (var knm = server.Connect())
            {
                object owner = 0, parameters = "";
                knm.AS_ApplyUpdates("empleados", "fila 3", 0, out int errors, ref owner);
                server.Restart();
                Assert.Equal("fila 3", knm.AS_GetRecords("empleados", -1, out int recsOut, 0, "", ref parameters, ref owner));
            }
        }

        [Fact]
        public void Execute_AfterARestart_RaisesCOMException()
        {
            using (var knm = server.Connect())
            {
                object owner = 0, parameters = 1;
                server.Restart();
                Assert.Throws<COMException>(() => knm.AS_Execute("empleados", "update", ref parameters, ref owner));
            }
        }

        [Fact]
        public void Dispose_ClosesTheChannel_EvenOnceTheServerIsGone()
        {
            var knm = server.Connect();
            knm.Dispose();
            Assert.Throws<COMException>(() => knm.GenerarRMT(new object[] { 1 }));
            knm = server.Connect();
            server.Stop();
            knm.Dispose();
            // Restart reopens the host because the fixture is shared by the class's other tests,
            // which may run after this one.
            server.Restart();
        }
    }
}
