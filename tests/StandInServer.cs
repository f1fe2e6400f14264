using System;
using System.ServiceModel;
using Xunit;
using KNmItctiWCF;

// Mono's net.tcp listeners share state that is not safe to open and close from parallel tests.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace KNmItctiBD.Tests
{
    /// <summary>The stand-in application server, hosted in the test process on its own loopback port.</summary>
    public class StandInServer : IDisposable
    {
        static int lastPort = 8100;
        public readonly string Address = "localhost:" + ++lastPort;
        ServiceHost host;

        public StandInServer() { host = StandInService.Start(Address, "KNmItctiWCF"); }

        public void Stop() { host.Close(); }

        public void Restart() { host.Close(); host = StandInService.Start(Address, "KNmItctiWCF"); }

        /// <summary>A KNmItcti joined as the desktop module joins it: Set_Appserver, then ProgramLogin.</summary>
        public KNmItcti Connect()
        {
            var knm = new KNmItcti();
            knm.Set_Appserver(Address, "KNmItctiWCF");
            Assert.Equal(0, knm.ProgramLogin(new object[] { "ana" }, out _, out _));
            return knm;
        }

        public void Dispose() { host.Abort(); }
    }
}
