/*
 * Whether the printer is reached over USB or over the network.
 */
namespace IXVEVO.CommonTypes.CSI
{
    public enum DeviceConnectionType
    {
        Usb,
        Network
    }
}
