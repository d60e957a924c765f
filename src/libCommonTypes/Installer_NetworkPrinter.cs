namespace IXVEVO.CommonTypes.CSI
{
    /// <summary>
    /// A printer that discovery returns and Install takes.
    /// </summary>
    public class Installer_NetworkPrinter
    {
        public string HardwareAddress { get; set; }
        public string IPv4Address { get; set; }
        public string IPv6Address { get; set; }
        public string HostName { get; set; }
    }
}
