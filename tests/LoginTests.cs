/*
 * Checks login through a KNmItcti that is set up by hand, without Connect, so the login itself is
 * what is tested.
 */
using System.Runtime.InteropServices;
using Xunit;

namespace KNmItctiBD.Tests
{
    public class LoginTests : IClassFixture<StandInServer>
    {
        readonly StandInServer server;
        public LoginTests(StandInServer server) { this.server = server; }

        [Fact]
        public void ProgramLogin_ReturnsTheUserOrTheServersError()
        {
            using (var knm = new KNmItcti())
            {
                knm.Set_Appserver(server.Address, "KNmItctiWCF");
                Assert.Equal(0, knm.ProgramLogin(new object[] { "ana" }, out object dataOut, out string error));
                Assert.Equal(new object[] { "ana" }, (object[])dataOut);
                Assert.Equal(1, knm.ProgramLogin(new object[] { "" }, out dataOut, out error));
                Assert.Equal("Se requiere un usuario", error);
            }
        }

        [Fact]
        public void ACallBeforeAnyLogin_RaisesTheServersFault()
        {
            using (var knm = new KNmItcti())
            {
                knm.Set_Appserver(server.Address, "KNmItctiWCF");
                var ex = Assert.Throws<COMException>(() => knm.GenerarRMT(new object[] { 1 }));
                Assert.Equal("No hay sesión: ingrese primero con ProgramLogin", ex.Message);
            }
        }
    }
}
