// Stand-in for the product's install manager and the printers and operating system it drives: the printers on the
// network are the lines of printers.txt, and installing a printer adds a line to installed.txt.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using IXVEVO.CommonTypes.CSI;
using IXVEVO.CommonTools.CSI;
using IXVEVO.InstallManager.CSI;

namespace IXVEVO.InstallerHost.CSI
{
    public class StandInInstallManager : IInstallManager
    {
        private ILogger m_logger;
        private string m_printersPath;
        private string m_installedPath;
        private List<Installer_NetworkPrinter> m_printers = new List<Installer_NetworkPrinter>();
        private List<Installer_NetworkPrinter> m_discovered = new List<Installer_NetworkPrinter>();

        public event EventHandler StatusEvent;
        public event EventHandler SystemChecksComplete;
        public event EventHandler PrepareToInstallComplete;
        public event EventHandler NetworkDeviceDiscoveryComplete;
        public event EventHandler InstallComplete;

        public StandInInstallManager(ILogger logger, string printersPath, string installedPath)
        {
            m_logger = logger;
            m_printersPath = printersPath;
            m_installedPath = installedPath;
        }

        public DeviceConnectionType ConnectionSelection { get; set; }
        public DeviceDiscoverySelection DiscoverySelection { get; set; }
        public string NetworkModelFilter { get; } = string.Empty;
        public Installer_NetworkPrinter NetworkDeviceToInstall { get; set; }

        public void Initialize()
        {
            m_printers.Clear();
            foreach (string line in File.ReadAllLines(m_printersPath))
            {
                string[] fields = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (fields.Length == 4 && !line.StartsWith("#"))
                {
                    m_printers.Add(new Installer_NetworkPrinter { HardwareAddress = fields[0], IPv4Address = fields[1], IPv6Address = fields[2], HostName = fields[3] });
                }
            }
        }

        public bool IsValidIPAddress(string address)
        {
            IPAddress parsed;
            return address.Split('.').Length == 4 && IPAddress.TryParse(address, out parsed) && AddressFamily.InterNetwork == parsed.AddressFamily;
        }

        public bool IsValidIPv6Address(string address)
        {
            IPAddress parsed;
            return IPAddress.TryParse(address, out parsed) && AddressFamily.InterNetworkV6 == parsed.AddressFamily;
        }

        public bool IsValidMACAddress(string address)
        {
            return Regex.IsMatch(address, "^[0-9A-Fa-f]{2}([:-][0-9A-Fa-f]{2}){5}$");
        }

        public bool IsValidIPHostname(string hostname)
        {
            return UriHostNameType.Dns == Uri.CheckHostName(hostname);
        }

        public void RunSystemChecks(bool async)
        {
            Run(async, () => Complete(StatusEventType.SystemChecks, "system checks passed", SystemChecksComplete));
        }

        public void PrepareToInstall(bool async)
        {
            Run(async, () => Complete(StatusEventType.PrepareToInstall, "ready to install", PrepareToInstallComplete));
        }

        public void Install(bool async, Installer_NetworkPrinter networkPrinter)
        {
            Run(async, () =>
            {
                string device = DeviceConnectionType.Usb == ConnectionSelection ? "USB" : networkPrinter.HardwareAddress;
                File.AppendAllText(m_installedPath, device + Environment.NewLine);
                m_logger.LogInfo("installed printer: " + device, LogCat.Install);
                Complete(StatusEventType.Install, "installed printer " + device, InstallComplete);
            });
        }

        // every listed printer is offered: the model filter is empty here
        public ReturnStatusType StartNetworkDeviceDiscovery(string modelFilter, string address, DeviceDiscoveryType type)
        {
            Run(true, () =>
            {
                m_discovered = m_printers.FindAll(printer => IsAt(printer, address, type));
                Complete(StatusEventType.NetworkDeviceDiscovery, m_discovered.Count + " printer(s) at " + address, NetworkDeviceDiscoveryComplete);
            });
            return ReturnStatusType.InProgress;
        }

        public List<Installer_NetworkPrinter> GetDiscoveredNetworkDevices()
        {
            return m_discovered;
        }

        /// <summary>
        /// The async argument is ignored here, unlike the interface's other async calls: removal
        /// always runs on the calling thread and raises no StatusEvent or completion event.
        /// </summary>
        public ReturnStatusType Uninstall(bool async)
        {
            if (File.Exists(m_installedPath))
            {
                foreach (string device in File.ReadAllLines(m_installedPath))
                {
                    m_logger.LogInfo("removed printer: " + device, LogCat.Install);
                }
                File.Delete(m_installedPath);
            }
            return ReturnStatusType.Success;
        }

        private static bool IsAt(Installer_NetworkPrinter printer, string address, DeviceDiscoveryType type)
        {
            switch (type)
            {
                case DeviceDiscoveryType.TCPIP_IP_Address:
                    return IPAddress.Parse(printer.IPv4Address).Equals(IPAddress.Parse(address));
                case DeviceDiscoveryType.TCPIP_IPv6_Address:
                    return IPAddress.Parse(printer.IPv6Address).Equals(IPAddress.Parse(address));
                case DeviceDiscoveryType.HardwareAddress:
                    return PhysicalAddress.Parse(printer.HardwareAddress).Equals(PhysicalAddress.Parse(address));
                default:
                    return string.Equals(printer.HostName, address, StringComparison.OrdinalIgnoreCase);
            }
        }

        private static void Run(bool async, ThreadStart work)
        {
            if (async)
            {
                new Thread(work).Start();
            }
            else
            {
                work();
            }
        }

        // called inside the work, so that it raises the completion event the caller has subscribed to by then
        private void Complete(StatusEventType type, string message, EventHandler completed)
        {
            StatusEvent?.Invoke(this, new StatusEventData { EventType = type, CurrentStatus = message });
            completed?.Invoke(this, new CompletionEventData { EventType = type, Status = ReturnStatusType.Success });
        }
    }
}
