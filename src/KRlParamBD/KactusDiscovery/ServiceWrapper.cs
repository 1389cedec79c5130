using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    ///     Abre un canal cliente WCF del contrato T en net.tcp://{valueA}:{valueB}/{nombre del contrato}
    /// </summary>
    public class ServiceWrapper<T>
    {
        public ServiceWrapper(string valueA, string valueB)
        {
            // El contrato exige sesion (SessionMode.Required) y no hay autenticacion de Windows
            NetTcpBinding wBinding = new NetTcpBinding(SecurityMode.None);
            EndpointAddress wDireccion = new EndpointAddress("net.tcp://" + valueA + ":" + valueB + "/" + typeof(T).Name);
            Channel = new ChannelFactory<T>(wBinding, wDireccion).CreateChannel();
        }

        public T Channel { get; private set; }
    }
}
