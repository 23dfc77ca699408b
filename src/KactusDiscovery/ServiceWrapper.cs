using System.ServiceModel;

namespace KactusDiscovery
{
    // Opens the WCF channel to the Kactus application server. A DLL loaded through COM has no
    // app.config, so the binding is built here from the server's host name and TCP port.
    public class ServiceWrapper<T>
    {
        public ServiceWrapper(string host, string port)
        {
            ChannelFactory<T> factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None),
                new EndpointAddress("net.tcp://" + host + ":" + port + "/" + typeof(T).Name));
            // Applied before CreateChannel, or the behaviour would not take effect.
            KnownTypesSerializerBehavior.ApplyTo(factory.Endpoint.Contract);
            Channel = factory.CreateChannel();
        }

        public T Channel { get; }
    }
}
