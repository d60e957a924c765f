/*
 * Four address strings for a network printer search, together with the DeviceDiscoveryType chosen
 * for it.
 */
namespace IXVEVO.CommonTypes.CSI
{
    public class DeviceDiscoverySelection
    {
        public string IPv4Address { get; set; }
        public string IPv6Address { get; set; }
        public string HardwareAddress { get; set; }
        public string HostName { get; set; }
        public DeviceDiscoveryType DiscoverySelectionType { get; set; }
    }
}
