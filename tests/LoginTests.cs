using Xunit;

namespace KNmItctiBD.Tests
{
    public class LoginTests
    {
        [Fact]
        public void ProgramLogin_ReturnsTheUserOrTheServersError()
        {
            using (var host = KNmItctiWCF.StandInService.Start("localhost:8091", "KNmItctiWCF"))
            using (var knm = new KNmItcti())
            {
                knm.Set_Appserver("localhost:8091", "KNmItctiWCF");
                Assert.Equal(0, knm.ProgramLogin(new object[] { "ana" }, out object dataOut, out string error));
                Assert.Equal(new object[] { "ana" }, (object[])dataOut);
                Assert.Equal(1, knm.ProgramLogin(new object[] { "" }, out dataOut, out error));
                Assert.Equal("Se requiere un usuario", error);
            }
        }
    }
}
