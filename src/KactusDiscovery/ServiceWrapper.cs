using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    /// Opens a session channel to one service of the application server, at
    /// net.tcp://{server}/{service}, e.g. server "localhost:8090" and service "KNmItctiWCF".
    /// </summary>
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(string server, string service)
        {
            var factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), new EndpointAddress("net.tcp://" + server + "/" + service));
            Channel = factory.CreateChannel();
        }
    }
}
