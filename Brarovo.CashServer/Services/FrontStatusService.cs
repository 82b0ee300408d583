using System;
using System.Collections.Generic;
using System.IO;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Licensing;
using Brarovo.CashServer.Services.MainCash;
using Brarovo.Data;
using Brarovo.Framework.Common.Helpers;
using IxteMex.Common.Core;

namespace Brarovo.CashServer.Services
{
    /// <summary>
    /// Collects the front's status: the local terminal and its group, the machine, the server
    /// connection and sync revision, the licence, and the unhandled exceptions counted since
    /// <see cref="Init"/>.
    /// </summary>
    internal sealed class FrontStatusService : IFrontStatusService
    {
        private readonly ILocalDevicesService localDevicesService;
        private readonly IMainCashService mainCashService;
        private readonly IRmsConnectionService rmsConnectionService;
        private readonly IEntitiesManager entitiesManager;
        private readonly ISerializableConfigService configService;
        private int unhandledExceptionsCount;

        public FrontStatusService(ILocalDevicesService localDevicesService, IMainCashService mainCashService,
            IRmsConnectionService rmsConnectionService, IEntitiesManager entitiesManager, ISerializableConfigService configService)
        {
            this.localDevicesService = localDevicesService;
            this.mainCashService = mainCashService;
            this.rmsConnectionService = rmsConnectionService;
            this.entitiesManager = entitiesManager;
            this.configService = configService;
        }

        /// <summary>Starts counting the process's unhandled exceptions.</summary>
        public void Init()
        {
            AppDomain.CurrentDomain.UnhandledException += (sender, e) => Interlocked.Increment(ref unhandledExceptionsCount);
        }

        public IFrontStatus CollectFrontStatus()
        {
            // The licence is reached through the service factory, as it is a remote service the
            // container of this class does not build.
            var license = ServiceFactory.Instance.License;
            var memory = new MemoryStatusEx { Length = (uint)Marshal.SizeOf(typeof(MemoryStatusEx)) };
            if (!GlobalMemoryStatusEx(ref memory))
                throw new InvalidOperationException("Can't read the memory status: error " + Marshal.GetLastWin32Error());
            return new FrontStatus
            {
                Terminal = localDevicesService.LocalTerminal,
                RestaurantGroup = localDevicesService.GetSectionForLocalTerminal()?.Group,
                CashRegistersCount = localDevicesService.CashRegisters.Count,
                RestaurantSections = localDevicesService.GetSectionsForLocalTerminal()?.ToList(),
                IsMainCash = mainCashService.IsMainCash,
                Version = VersionInfo.FULL_VERSION,
                CrmId = license.GetCrmOrganizationId(),
                CultureInfo = CultureInfo.CurrentCulture,
                ComputerName = Environment.MachineName,
                AgentAddresses = CollectAgentAddresses(),
                CashServerDriveInfo = new DriveInfo(Path.GetPathRoot(HomePathHelper.HomePath)),
                TotalPhysicalMemory = memory.TotalPhys,
                AvailablePhysicalMemory = memory.AvailPhys,
                ServerConnectionStatus = rmsConnectionService.ConnectionStatus,
                ServerSyncRevision = entitiesManager.ServerEntities.EntitiesUpdateRevision,
                UnhandledExceptionsCount = unhandledExceptionsCount,
                CompanyName = license.GetCompanyName(),
                SerialNumber = license.GetSerialNumber(),
                LicenseText = license.GetLicenseText(),
            };
        }

        /// <summary>The addresses the agent reports: the detected external ones and the configured one.</summary>
        private IReadOnlyCollection<string> CollectAgentAddresses()
        {
            var addresses = NetworkHelper.GetExternalAddresses();
            var configured = configService.CashServerConfig.ExternalAddress;
            if (Uri.CheckHostName(configured) is UriHostNameType.IPv4 or UriHostNameType.IPv6 or UriHostNameType.Dns)
                addresses = addresses.Concat(new[] { configured }).Distinct();
            return addresses.ToList();
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct MemoryStatusEx
        {
            public uint Length;
            public uint MemoryLoad;
            public ulong TotalPhys;
            public ulong AvailPhys;
            public ulong TotalPageFile;
            public ulong AvailPageFile;
            public ulong TotalVirtual;
            public ulong AvailVirtual;
            public ulong AvailExtendedVirtual;
        }

        [DllImport("kernel32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool GlobalMemoryStatusEx(ref MemoryStatusEx buffer);
    }
}
