/*
 * Runs an unattended install or uninstall driven by command options, logging each step instead of
 * asking the user anything. Start reads the options, picks uninstall, USB install or one network
 * address kind, and maps the outcome to a process-style 0/1 code. Install chains the Run* steps,
 * stopping at the first one that does not report Success. Each Run* step subscribes to the
 * manager's events, starts an asynchronous operation, then polls a status field until
 * CompleteEventReceiver replaces its InProgress value. The four status fields are the only state
 * shared between the polling loops and the event handlers.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using IXVEVO.CommonTypes.CSI;
using IXVEVO.CommonTools.CSI;
using IXVEVO.InstallManager.CSI;

namespace IXVEVO.UserInterface_Silent.CSI
{
    /// <summary>
    /// Implements IUserInterface without any interaction: every choice comes from IInstallOptions,
    /// and feedback goes to the logger.
    /// </summary>
    public class SilentInstall : IUserInterface
    {
        /// <summary>
        /// The manager performs the real work; this class only sequences its calls and waits on its
        /// completion events.
        /// </summary>
        private IInstallManager m_installManager;
        private ILogger m_logger;
        private IInstallOptions m_options;

        /// <summary>
        /// Each status field belongs to one asynchronous step: its Run* method sets it to
        /// InProgress, and CompleteEventReceiver overwrites it with the step's final status.
        /// </summary>
        private ReturnStatusType m_systemCheckComplete = ReturnStatusType.NotStarted;
        private ReturnStatusType m_prepareToInstall = ReturnStatusType.NotStarted;
        private ReturnStatusType m_networkDiscoveryComplete = ReturnStatusType.NotStarted;
        private ReturnStatusType m_install = ReturnStatusType.NotStarted;
        
        public SilentInstall(IInstallManager installManager, ILogger logger, IInstallOptions options)
        {
            m_installManager = installManager;
            m_logger = logger;
            m_options = options;
        }

        /// <summary>
        /// The class does not override ToString, so this yields the type's full name,
        /// "IXVEVO.UserInterface_Silent.CSI.SilentInstall".
        /// </summary>
        public string Name
        {
            get { return this.ToString(); }
        }

        /// <summary>
        /// Returns 0 only when the chosen operation ends in Success and 1 for other outcomes,
        /// except that an address rejected by the manager's validators returns the integer value of
        /// InvalidArguments directly, skipping the final "Complete" log line.
        /// </summary>
        public int Start()
        {
            ReturnStatusType status = ReturnStatusType.InProgress;
            m_logger.LogInfo("Initializing Silent install instance", LogCat.Install);
            // Initialize runs before any option is examined, so it also runs when the options turn
            // out to be invalid.
            m_installManager.Initialize();
            DeviceDiscoverySelection selection = null;
            
            // Uninstall is checked first, so it wins even if AcceptEULA or connection options are
            // also given.
            if(m_options.CheckOption("Uninstall")) 
            {
                //Uninstall
                status = this.Uninstall();
            }
            else if (m_options.CheckOption("AcceptEULA"))
            {
                // All four address options are read and logged regardless of which one ends up
                // being used; a field counts as set when it differs from the empty string.
                selection = new DeviceDiscoverySelection();
                selection.IPv4Address = m_options.GetOption("IPv4");
                selection.IPv6Address = m_options.GetOption("IPv6");
                selection.HardwareAddress = m_options.GetOption("HardwareAddress");
                selection.HostName = m_options.GetOption("HostName");

                m_logger.LogInfo("IPv4: " + selection.IPv4Address + ".", LogCat.Install);
                m_logger.LogInfo("IPv6: " + selection.IPv6Address + ".", LogCat.Install);
                m_logger.LogInfo("HardwareAddress: " + selection.HardwareAddress + ".", LogCat.Install);
                m_logger.LogInfo("HostName: " + selection.HostName + ".", LogCat.Install);

                // USB install
                if (m_options.CheckOption("USB"))
                {
                    // USB takes precedence over every address option; the selection is built but
                    // not used for a USB install, and no DiscoverySelectionType is set on it.
                    status = Install(DeviceConnectionType.Usb, selection);
                }
                else if (string.Empty != selection.IPv4Address)
                {
                    // network install - IPv4
                    if (!m_installManager.IsValidIPAddress(selection.IPv4Address))
                    {
                        m_logger.LogInfo("IPv4 fail, invalid netork option set: " + selection.IPv4Address, LogCat.Install);
                        return (int)ReturnStatusType.InvalidArguments;
                    }
                    // Address kinds are tried in a fixed order, IPv4, then IPv6, then
                    // HardwareAddress, then HostName, and only the first set one is used; e.g.
                    // giving both IPv4 and HostName installs by IPv4 and ignores the host name.
                    selection.DiscoverySelectionType = DeviceDiscoveryType.TCPIP_IP_Address;
                    status = Install(DeviceConnectionType.Network, selection);
                }
                else if (string.Empty != selection.IPv6Address)
                {
                    // network install - IPv6
                    if (!m_installManager.IsValidIPv6Address(selection.IPv6Address))
                    {
                        m_logger.LogInfo("IPv6 fail, invalid netork option set: " + selection.IPv6Address, LogCat.Install);
                        return (int)ReturnStatusType.InvalidArguments;
                    }
                    selection.DiscoverySelectionType = DeviceDiscoveryType.TCPIP_IPv6_Address;
                    status = Install(DeviceConnectionType.Network, selection);
                }
                else if (string.Empty != selection.HardwareAddress)
                {
                    // network install - HardwareAddress
                    if (!m_installManager.IsValidMACAddress(selection.HardwareAddress))
                    {
                        m_logger.LogInfo("HardwareAddress fail, invalid netork option set: " + selection.HardwareAddress, LogCat.Install);
                        return (int)ReturnStatusType.InvalidArguments;
                    }
                    selection.DiscoverySelectionType = DeviceDiscoveryType.HardwareAddress;
                    status = Install(DeviceConnectionType.Network, selection);
                }
                else if (string.Empty != selection.HostName)
                {
                    // network install
                    if (!m_installManager.IsValidIPHostname(selection.HostName))
                    {
                        m_logger.LogInfo("HostName fail, invalid netork option set: " + selection.HostName, LogCat.Install);
                        return (int)ReturnStatusType.InvalidArguments;
                    }
                    selection.DiscoverySelectionType = DeviceDiscoveryType.TCPIP_Hostname;
                    status = Install(DeviceConnectionType.Network, selection);
                }
                else
                {
                    // No USB flag and all four address options empty leaves nothing to connect to.
                    status = ReturnStatusType.InvalidArguments;
                    m_logger.LogInfo("missing connectiontype", LogCat.Install);
                }
            }
            else
            {
                // Reached when neither Uninstall nor AcceptEULA is set, so an install never
                // proceeds without AcceptEULA.
                status = ReturnStatusType.InvalidArguments;
            }

            m_logger.LogInfo("Complete: " + status.ToString(), LogCat.Install);
            if (ReturnStatusType.Success == status)
            {
                return 0;
            }
            else
            {
                return 1;
            }
        }

        //
        // Call all functions for the user in the appropriate order (including function only used for networking)
        // When it completes a full install, return success.
        //
        private ReturnStatusType Install(DeviceConnectionType connection, DeviceDiscoverySelection discoverySelection)
        {
            // System checks and prepare must both succeed before the connection type is handed to
            // the manager, so a failure there leaves ConnectionSelection unchanged.
            ReturnStatusType status = this.RunSystemChecks();
            if (ReturnStatusType.Success != status)
            {
                m_logger.LogInfo("did not get success from SystemChecks " + status.ToString(), LogCat.Install);
                return status;
            }

            status = this.RunPrepareToInstall();
            if (ReturnStatusType.Success != status)
            {
                m_logger.LogInfo("did not get success from PrepareToInstall " + status.ToString(), LogCat.Install);
                return status;
            }

            m_installManager.ConnectionSelection = connection;

            // Only network installs run discovery, which is what sets the manager's
            // NetworkDeviceToInstall; for USB whatever that property already holds is passed to
            // RunInstall unchanged.
            if (DeviceConnectionType.Network == connection)
            {
                m_installManager.DiscoverySelection = discoverySelection;
                status = this.RunDiscoverDevice();
                if (ReturnStatusType.Success != status)
                {
                    m_logger.LogInfo("could not discover device " + status.ToString(), LogCat.Install);
                    return status;
                }
            }

            //call install
            status = this.RunInstall(m_installManager.NetworkDeviceToInstall);
            if (ReturnStatusType.Success != status)
            {
                m_logger.LogInfo("did not get success from Install " + status.ToString(), LogCat.Install);
                return status;
            }

            //call finish install
            status = this.RunFinishInstall();
            if (ReturnStatusType.Success != status)
            {
                m_logger.LogInfo("did not get success from FinishInstall " + status.ToString(), LogCat.Install);
                return status;
            }

            // Reaching here means every step returned Success, so this is always Success.
            return status;
        }
       
        private ReturnStatusType Uninstall()
        {
            m_logger.LogInfo("Starting Uninstall", LogCat.Install);

            // Unlike the install steps, this makes a single direct call and does not subscribe to
            // or wait on completion events.
            return m_installManager.Uninstall(false);
        }

        // #1
        public ReturnStatusType RunSystemChecks()
        {
            // enable message events for feedback
            m_installManager.StatusEvent += new EventHandler(this.StatusEventReceiver);

            // enable completed event and prepare for update status.
            m_installManager.SystemChecksComplete += new EventHandler(this.CompleteEventReceiver);
            // The field is set to InProgress before the asynchronous start, so a completion event
            // arriving quickly is not overwritten afterwards, which would leave the loop below
            // waiting forever.
            m_systemCheckComplete = ReturnStatusType.InProgress;

            // Asynchronously start System Checks
            m_installManager.RunSystemChecks(true);

            // The first pause comes before the loop; later checks happen every 500 ms until the
            // handler replaces InProgress.
            Thread.Sleep(1000);

            // Wait for the System Checks to complete:            
            while (ReturnStatusType.InProgress == m_systemCheckComplete)
            {
                Thread.Sleep(500);
            }

            // disable message events, we are done with them.
            m_installManager.StatusEvent -= new EventHandler(this.StatusEventReceiver);
            // Removing a newly created delegate works because C# delegate removal matches on
            // target object and method, detaching the handler added above.
            m_installManager.SystemChecksComplete -= new EventHandler(this.CompleteEventReceiver);

            // Holds whatever status the completion event delivered, which Install compares against
            // Success.
            return m_systemCheckComplete;
        }

        // #2
        public ReturnStatusType RunPrepareToInstall()
        {
            // enable message events for feedback
            m_installManager.StatusEvent += new EventHandler(this.StatusEventReceiver);

            // enable completed event and prepare for update status.
            m_installManager.PrepareToInstallComplete += new EventHandler(this.CompleteEventReceiver);
            // Same ordering rule as in RunSystemChecks: InProgress must be set before the
            // asynchronous start so an early completion event is not lost.
            m_prepareToInstall = ReturnStatusType.InProgress;

            // Asynchronously start Prepare to Install
            m_installManager.PrepareToInstall(true);

            Thread.Sleep(1000);

            // Wait for the Prepare to Install to complete:            
            while (ReturnStatusType.InProgress == m_prepareToInstall)
            {
                // Polls once per second until CompleteEventReceiver stores the PrepareToInstall
                // result.
                Thread.Sleep(1000);
            }

            // disable message events, we are done with them.
            m_installManager.StatusEvent -= new EventHandler(this.StatusEventReceiver);
            m_installManager.PrepareToInstallComplete -= new EventHandler(this.CompleteEventReceiver);

            return m_prepareToInstall;
        }

        // #4
        public ReturnStatusType RunDiscoverDevice()
        {
            // enable message events for feedback
            m_installManager.StatusEvent += new EventHandler(this.StatusEventReceiver);

            // enable completed event and prepare for update status.
            m_installManager.NetworkDeviceDiscoveryComplete += new EventHandler(this.CompleteEventReceiver);
            // Discovery reads its target from the manager's DiscoverySelection, which Install
            // assigns before calling this method.
            m_networkDiscoveryComplete = ReturnStatusType.InProgress;

            // Asynchronously start Discovery
            ReturnStatusType status;

            // Each case passes the address string matching the selection type, along with the
            // manager's NetworkModelFilter, so the type and the address field must agree.
            switch (m_installManager.DiscoverySelection.DiscoverySelectionType)
            {
                case DeviceDiscoveryType.TCPIP_IP_Address:
                    status = m_installManager.StartNetworkDeviceDiscovery(
                        m_installManager.NetworkModelFilter,
                        m_installManager.DiscoverySelection.IPv4Address,
                        DeviceDiscoveryType.TCPIP_IP_Address);
                    break;
                case DeviceDiscoveryType.TCPIP_IPv6_Address:
                    status = m_installManager.StartNetworkDeviceDiscovery(
                        m_installManager.NetworkModelFilter,
                        m_installManager.DiscoverySelection.IPv6Address,
                        DeviceDiscoveryType.TCPIP_IPv6_Address);
                    break;
                case DeviceDiscoveryType.TCPIP_Hostname:
                    status = m_installManager.StartNetworkDeviceDiscovery(
                        m_installManager.NetworkModelFilter,
                        m_installManager.DiscoverySelection.HostName,
                        DeviceDiscoveryType.TCPIP_Hostname);
                    break;
                case DeviceDiscoveryType.HardwareAddress:
                    status = m_installManager.StartNetworkDeviceDiscovery(
                        m_installManager.NetworkModelFilter,
                        m_installManager.DiscoverySelection.HardwareAddress,
                        DeviceDiscoveryType.HardwareAddress);
                    break;
                default:
                    m_logger.LogError("Invalid DiscoverySelectionType", LogCat.Install);
                    return ReturnStatusType.InvalidArguments;
            }

            // A successful start is signalled by InProgress rather than Success; any other value
            // aborts before waiting and is reported as InvalidArguments.
            if (ReturnStatusType.InProgress != status)
            {
                m_logger.LogError("Could not start Discovery", LogCat.Install);
                return ReturnStatusType.InvalidArguments;
            }

            Thread.Sleep(1000);
            
            // Wait for the Discovery to complete:            
            while (ReturnStatusType.InProgress == m_networkDiscoveryComplete)
            {
                // Waits in one-second steps for the NetworkDeviceDiscovery completion event.
                Thread.Sleep(1000);
            }

            List<Installer_NetworkPrinter> list = m_installManager.GetDiscoveredNetworkDevices();
            // When several devices are discovered, the first in the list is chosen without further
            // matching; e.g. two printers answering leave list[0] as the install target.
            if (list.Count >= 1)
            {
                m_installManager.NetworkDeviceToInstall = list[0];
                m_logger.LogInfo("found device: " + m_installManager.NetworkDeviceToInstall.HardwareAddress, LogCat.Install);
            }
            else
            {
                m_logger.LogError("Device Not found", LogCat.Install);
                return ReturnStatusType.InvalidArguments;
            }

            // disable message events, we are done with them.
            m_installManager.StatusEvent -= new EventHandler(this.StatusEventReceiver);
            m_installManager.NetworkDeviceDiscoveryComplete -= new EventHandler(this.CompleteEventReceiver);

            // Returns the status from the completion event, not from the device search, so a found
            // device still yields whatever that event reported.
            return m_networkDiscoveryComplete;
        }
        // #5
        public ReturnStatusType RunInstall(Installer_NetworkPrinter networkPrinter)
        {
            // enable message events for feedback
            m_installManager.StatusEvent += new EventHandler(this.StatusEventReceiver);

            // enable completed event and prepare for update status.
            m_installManager.InstallComplete += new EventHandler(this.CompleteEventReceiver);
            // m_install is set to InProgress before the asynchronous start for the same reason as
            // the earlier steps.
            m_install = ReturnStatusType.InProgress;

            // Asynchronously start Install
            m_installManager.Install(true, networkPrinter);

            Thread.Sleep(1000);

            // Wait for the Install to complete:            
            while (ReturnStatusType.InProgress == m_install)
            {
                // Install is polled every two seconds, the slowest interval of the steps.
                Thread.Sleep(2000);
            }

            // disable message events, we are done with them.
            m_installManager.StatusEvent -= new EventHandler(this.StatusEventReceiver);
            m_installManager.InstallComplete -= new EventHandler(this.CompleteEventReceiver);

            return m_install;
        }
        // #6 
        public ReturnStatusType RunFinishInstall()
        {
            // No finishing work happens here; it always reports Success, so Install's last check
            // always passes.
            return ReturnStatusType.Success;
        }
        
        //
        // helper functions to inform user
        //
        private void StatusEventReceiver(object sender, EventArgs eArgs)
        {
            // The cast assumes the manager always raises StatusEvent with StatusEventData; any
            // other EventArgs type throws InvalidCastException inside the handler.
            StatusEventData e = (StatusEventData)eArgs;
            m_logger.LogInfo("recieved Completion Event: " + e.EventType + " Status: " + e.CurrentStatus, LogCat.Install);
        }

        /// <summary>
        /// One handler serves all four completion events; the EventType in the data, not which
        /// event fired, decides which status field is written.
        /// </summary>
        private void CompleteEventReceiver(object sender, EventArgs eArgs)
        {
            CompletionEventData e = (CompletionEventData)eArgs;
            m_logger.LogInfo("recieved Completion Event: " + e.EventType + " Status: " + e.Status, LogCat.Install);

            // Writing a field is what ends the matching Run* polling loop, since each loop waits
            // only for its field to leave InProgress.
            switch (e.EventType)
            {
                case StatusEventType.SystemChecks:
                    m_systemCheckComplete = e.Status;
                    break;
                case StatusEventType.PrepareToInstall:
                    m_prepareToInstall = e.Status;
                    break;
                case StatusEventType.NetworkDeviceDiscovery:
                    m_networkDiscoveryComplete = e.Status;
                    break;
                case StatusEventType.Install:
                    m_install = e.Status;
                    break;
                default:
                    // An unknown event type changes no status field, so any step waiting at that
                    // moment keeps polling.
                    m_logger.LogError("recieved unknown Completion Event: " + e.EventType, LogCat.Install);
                    break;
            }

        }
    }
}
