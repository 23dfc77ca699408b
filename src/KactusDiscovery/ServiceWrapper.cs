using System.ServiceModel;

namespace KactusDiscovery
{
    // Opens the WCF channel to the Kactus application server. A DLL loaded through COM has no
    // app.config, so the binding is built here: valueA is the server's host name, valueB its TCP port.
    public class ServiceWrapper<T>
    {
        public ServiceWrapper(string valueA, string valueB)
        {
            ChannelFactory<T> factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None),
                new EndpointAddress("net.tcp://" + valueA + ":" + valueB + "/" + typeof(T).Name));
            KnownTypesSerializerBehavior.ApplyTo(factory.Endpoint.Contract);
            Channel = factory.CreateChannel();
        }

        public T Channel { get; }
    }
}
