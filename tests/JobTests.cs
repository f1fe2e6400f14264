using System;
using System.Runtime.InteropServices;
using Xunit;

namespace KNmItctiBD.Tests
{
    public class JobTests : IClassFixture<StandInServer>
    {
        readonly StandInServer server;
        public JobTests(StandInServer server) { this.server = server; }

        [Fact]
        public void Generic_ReturnsTheValues_AndSendsNullAsOneEmptyValue()
        {
            using (var knm = server.Connect())
            {
                Assert.Equal(2, knm.Generic(new object[] { 1, "b" }, out object dataOut));
                Assert.Equal(new object[] { 1, "b" }, (object[])dataOut);
                Assert.Equal(1, knm.Generic(DBNull.Value, out dataOut));
                Assert.Equal(new object[] { "" }, (object[])dataOut);
            }
        }

        [Fact]
        public void BuscarFechaServidor_ReturnsTheServersDate()
        {
            // The server runs in the test process, so its clock is the test's and a one-minute
            // window around it is enough.
            using (var knm = server.Connect())
                Assert.InRange(knm.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void EjecutarSQL_RunsForTheAssignedCompany_OrReturnsTheServersError()
        {
            using (var knm = server.Connect())
            {
                knm.AsignaEmpresa(new object[] { 10 });
                Assert.Equal(0, knm.EjecutarSQL(new object[] { "select 1" }, out object dataOut, out string error));
                Assert.Equal(new object[] { "select 1", "10" }, (object[])dataOut);
                Assert.Equal(1, knm.EjecutarSQL(new object[] { "" }, out dataOut, out error));
                Assert.Equal("Se requiere una sentencia SQL", error);
            }
        }

        [Fact]
        public void ProgramPaths_AndClosingAProgram()
        {
            using (var knm = server.Connect())
            {
                knm.BuscarPathProgramaArreglo(new object[] { "P01", "P02" }, "-x", "A", "ana", out object dataOut);
                Assert.Equal(new object[] { "P01.exe -x", "P02.exe -x" }, (object[])dataOut);
                knm.ActualizarSalidas("P01");
                var ex = Assert.Throws<COMException>(() => knm.ActualizarSalidas(""));
                Assert.Equal("Se requiere el código del programa", ex.Message);
            }
        }

        [Fact]
        public void GenerarRMT_CountsItsValues()
        {
            using (var knm = server.Connect())
                Assert.Equal(3, knm.GenerarRMT(new object[] { 1, 2, 3 }));
        }

        [Fact]
        public void Progreso_RisesWithEachCall_AndRejectsAnUnknownProcess()
        {
            using (var knm = server.Connect())
            {
                Assert.Equal(0, knm.Procesar(new object[] { "cierre" }, out object dataOut, out string error));
                // Process numbers come from a static counter shared by every session, so the
                // number is read from the reply, not assumed.
                object number = ((object[])dataOut)[0];
                knm.Progreso(new object[] { number }, out dataOut, out error);
                // Each Progreso adds 25 to the process's progress, capped at 100: 0 becomes 25,
                // then 50.
                Assert.Equal(new object[] { number, 25 }, (object[])dataOut);
                knm.Progreso(new object[] { number }, out dataOut, out error);
                Assert.Equal(new object[] { number, 50 }, (object[])dataOut);
                // The counter starts numbering at 1, so -1 is never a known process.
                Assert.Equal(1, knm.Progreso(new object[] { -1 }, out dataOut, out error));
                Assert.Equal("Proceso desconocido: -1", error);
            }
        }
    }
}
