using System.ServiceModel;

namespace ValreviaDiscovery
{
    /// <summary>
    /// Opens a session channel of contract T to net.tcp://{server}/{service}. Each wrapper has a
    /// factory of its own, because closing or aborting a channel disposes what its factory holds.
    /// </summary>
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        /// <param name="server">Host and port, as localhost:8733.</param>
        /// <param name="service">The service's endpoint name, as KNmPreli.</param>
        public ServiceWrapper(string server, string service)
        {
            ChannelFactory<T> factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), new EndpointAddress("net.tcp://" + server + "/" + service));
            Channel = factory.CreateChannel();
        }
    }
}
