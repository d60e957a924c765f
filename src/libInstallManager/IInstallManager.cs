using System;
using System.Collections.Generic;
using IXVEVO.CommonTypes.CSI;

namespace IXVEVO.InstallManager.CSI
{
    public interface IInstallManager
    {
        // each step raises StatusEvent while it works, then its completion event with a CompletionEventData
        event EventHandler StatusEvent;
        event EventHandler SystemChecksComplete;
        event EventHandler PrepareToInstallComplete;
        event EventHandler NetworkDeviceDiscoveryComplete;
        event EventHandler InstallComplete;

        DeviceConnectionType ConnectionSelection { get; set; }
        DeviceDiscoverySelection DiscoverySelection { get; set; }
        string NetworkModelFilter { get; }
        Installer_NetworkPrinter NetworkDeviceToInstall { get; set; }

        void Initialize();

        bool IsValidIPAddress(string address);
        bool IsValidIPv6Address(string address);
        bool IsValidMACAddress(string address);
        bool IsValidIPHostname(string hostname);

        // async: run on a background thread and end in the matching completion event
        void RunSystemChecks(bool async);
        void PrepareToInstall(bool async);
        void Install(bool async, Installer_NetworkPrinter networkPrinter);

        // returns InProgress once discovery has started; NetworkDeviceDiscoveryComplete tells when it ends
        ReturnStatusType StartNetworkDeviceDiscovery(string modelFilter, string address, DeviceDiscoveryType type);
        /// <summary>
        /// Read only after NetworkDeviceDiscoveryComplete, because until then discovery may still
        /// be running.
        /// </summary>
        List<Installer_NetworkPrinter> GetDiscoveredNetworkDevices();

        /// <summary>
        /// Gives its result directly, unlike Install, which reports through InstallComplete.
        /// </summary>
        ReturnStatusType Uninstall(bool async);
    }
}
