using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    ///     Abre un canal cliente WCF del contrato T en net.tcp://{servidor}:{puerto}/{nombre del contrato}
    /// </summary>
    public class ServiceWrapper<T>
    {
        public ServiceWrapper(string pStServidor, string pStPuerto)
        {
            // El contrato exige sesion (SessionMode.Required) y no hay autenticacion de Windows
            NetTcpBinding wBinding = new NetTcpBinding(SecurityMode.None);
            EndpointAddress wDireccion = new EndpointAddress("net.tcp://" + pStServidor + ":" + pStPuerto + "/" + typeof(T).Name);
            Channel = new ChannelFactory<T>(wBinding, wDireccion).CreateChannel();
        }

        public T Channel { get; private set; }
    }
}
