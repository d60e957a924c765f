using System;
using System.IO;
using IXVEVO.CommonTools.CSI;
using IXVEVO.CommonTypes.CSI;
using IXVEVO.InstallerHost.CSI;
using IXVEVO.UserInterface_Silent.CSI;
using Xunit;

namespace IXVEVO.UserInterface_Silent.Tests
{
    // SilentInstall joined to the host's stand-ins as Program.Main joins them, installing into a folder of its own
    public class SilentInstallTests : IDisposable
    {
        private string m_folder = Directory.CreateTempSubdirectory().FullName;

        private string Installed
        {
            get { return Path.Combine(m_folder, "installed.txt"); }
        }

        public void Dispose()
        {
            Directory.Delete(m_folder, true);
        }

        private int Start(params string[] args)
        {
            ILogger logger = new ConsoleLogger();
            // A new manager is built on each call and rereads printers.txt from the assembly
            // folder, so only installed.txt carries over between calls.
            StandInInstallManager installManager = new StandInInstallManager(logger, Path.Combine(AppContext.BaseDirectory, "printers.txt"), Installed);
            return new SilentInstall(installManager, logger, new CommandLineOptions(args)).Start();
        }

        [Theory]
        [InlineData("/IPv4=192.0.2.32")]
        [InlineData("/IPv6=2001:DB8:0::32")]
        [InlineData("/HardwareAddress=00:1b:a9:10:20:32")]
        [InlineData("/HostName=PRINTER32.example")]
        public void NetworkInstallInstallsThePrinterAtTheAddress(string address)
        {
            Assert.Equal(0, Start("/AcceptEULA", address));
            // Install writes the first printers.txt field verbatim, so each address form must find
            // the printer listed with hardware address 00-1B-A9-10-20-32, not the colon spelling
            // passed in.
            Assert.Equal(new[] { "00-1B-A9-10-20-32" }, File.ReadAllLines(Installed));
        }

        [Fact]
        public void UsbInstall()
        {
            Assert.Equal(0, Start("/AcceptEULA", "/USB"));
            Assert.Equal(new[] { "USB" }, File.ReadAllLines(Installed));
        }

        [Fact]
        public void UninstallRemovesWhatWasInstalled()
        {
            // The exit code of this install is ignored; the call only leaves installed.txt behind
            // for the uninstall to remove.
            Start("/AcceptEULA", "/USB");
            Assert.Equal(0, Start("/Uninstall"));
            Assert.False(File.Exists(Installed));
        }

        [Theory]
        [InlineData(1, "/USB")]
        [InlineData(1, "/AcceptEULA")]
        [InlineData((int)ReturnStatusType.InvalidArguments, "/AcceptEULA", "/IPv4=192.0.2")]
        [InlineData((int)ReturnStatusType.InvalidArguments, "/AcceptEULA", "/IPv6=2001:db8::1::2")]
        [InlineData((int)ReturnStatusType.InvalidArguments, "/AcceptEULA", "/HardwareAddress=00:1B:A9:10:20")]
        [InlineData((int)ReturnStatusType.InvalidArguments, "/AcceptEULA", "/HostName=printer..example")]
        [InlineData(1, "/AcceptEULA", "/IPv4=192.0.2.99")]
        public void RefusalsInstallNothing(int exitCode, params string[] args)
        {
            int result = Start(args);
            Assert.Equal(exitCode, result);
            Assert.NotEqual(0, result);
            Assert.False(File.Exists(Installed));
        }
    }
}
