// Replacement of M2Mqtt's MqttSslProtocols: None (plain TCP, or the system's TLS choice when the client is secure).
namespace uPLibrary.Networking.M2Mqtt
{
    public enum MqttSslProtocols
    {
        None,
    }
}
