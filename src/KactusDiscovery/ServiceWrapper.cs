using System;
using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    /// Builds the WCF session channel of contract T at net.tcp://{valueA}/{valueB}: valueA is the
    /// server as host:port, valueB the service's name.
    /// </summary>
    public class ServiceWrapper<T>
    {
        private ChannelFactory<T> factory;

        public ServiceWrapper(string valueA, string valueB)
        {
            factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), new EndpointAddress("net.tcp://" + valueA + "/" + valueB));
        }

        public T Channel
        {
            get { return factory.CreateChannel(); }
        }
    }
}
