namespace KactusDiscovery
{
    using System.ServiceModel;

    /// <summary>
    /// Opens a session channel to the application server: valueA is its host name, valueB its TCP
    /// port; the contract is served at net.tcp://host:port/ContractName.
    /// </summary>
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(string valueA, string valueB)
        {
            var factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None),
                new EndpointAddress(string.Format("net.tcp://{0}:{1}/{2}", valueA, valueB, typeof(T).Name)));
            Channel = factory.CreateChannel();
        }
    }
}
