using System;
using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    /// Builds the WCF session channel of contract T at net.tcp://{servidor}/{servicio}:
    /// servidor is the server as host:port, servicio the service's name.
    /// </summary>
    public class ServiceWrapper<T>
    {
        private ChannelFactory<T> factory;

        public ServiceWrapper(string servidor, string servicio)
        {
            factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), new EndpointAddress("net.tcp://" + servidor + "/" + servicio));
        }

        public T Channel
        {
            get { return factory.CreateChannel(); }
        }
    }
}
