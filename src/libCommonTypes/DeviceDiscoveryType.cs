/*
 * The kind of address a network printer is searched for by.
 */
namespace IXVEVO.CommonTypes.CSI
{
    public enum DeviceDiscoveryType
    {
        TCPIP_IP_Address,
        TCPIP_IPv6_Address,
        TCPIP_Hostname,
        HardwareAddress
    }
}
