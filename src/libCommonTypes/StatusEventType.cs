/*
 * The install manager steps that raise status and completion events.
 */
namespace IXVEVO.CommonTypes.CSI
{
    public enum StatusEventType
    {
        SystemChecks,
        PrepareToInstall,
        NetworkDeviceDiscovery,
        Install
    }
}
