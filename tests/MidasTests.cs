using System;
using System.Runtime.InteropServices;
using Xunit;

namespace KNmItctiBD.Tests
{
    public class MidasTests : IClassFixture<StandInServer>
    {
        readonly StandInServer server;
        public MidasTests(StandInServer server) { this.server = server; }

        [Fact]
        public void ApplyUpdates_ThenGetRecords_ReturnsTheData()
        {
            using (var knm = server.Connect())
            {
                object owner = 0, parameters = 5;
                Assert.Equal(DBNull.Value, knm.AS_ApplyUpdates("clientes", "fila 1", 0, out int errors, ref owner));
                Assert.Equal(0, errors);
                Assert.Equal("fila 1", knm.AS_GetRecords("clientes", -1, out int recsOut, 0, null, ref parameters, ref owner));
                Assert.Equal(1, recsOut);
                Assert.Equal("", parameters);
            }
        }

        [Fact]
        public void ProviderNames_AndExecuteThenGetParams()
        {
            using (var knm = server.Connect())
            {
                object owner = 0, parameters = 7;
                knm.AS_ApplyUpdates("cargos", "fila 1", 0, out int errors, ref owner);
                // Contains, not Equal, is used because the shared store may also hold providers
                // from other tests.
                Assert.Contains("cargos", ((string)knm.AS_GetProviderNames()).Split(','));
                knm.AS_Execute("cargos", "update", ref parameters, ref owner);
                Assert.Equal(7, knm.AS_GetParams("cargos", ref owner));
            }
        }

        [Fact]
        public void DataRequest_TakesAnArrayOrNull_AndRowRequestReturnsTheRow()
        {
            using (var knm = server.Connect())
            {
                object owner = 0;
                Assert.Equal("a,b", knm.AS_DataRequest("clientes", new object[] { "a", "b" }));
                Assert.Equal("", knm.AS_DataRequest("clientes", DBNull.Value));
                Assert.Throws<COMException>(() => knm.AS_DataRequest("clientes", "a"));
                Assert.Equal("fila 2", knm.AS_RowRequest("clientes", "fila 2", 1, ref owner));
            }
        }
    }
}
