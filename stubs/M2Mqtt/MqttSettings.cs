// Replacement of M2Mqtt's MqttSettings: the default keep-alive period (seconds) that MCMqttConfig reads.
namespace uPLibrary.Networking.M2Mqtt
{
    public class MqttSettings
    {
        public const ushort MQTT_DEFAULT_KEEP_ALIVE = 60;
    }
}
