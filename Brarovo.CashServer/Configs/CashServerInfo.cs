using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Brarovo.CashServer.Config;
using Brarovo.CashServer.Services.Config;
using Brarovo.CashServer.Services.Core;
using Brarovo.Framework.Xml;

namespace Brarovo.CashServer.Configs
{
    /// <summary>
    /// The cash server's state kept between runs in CashServerInfo.xml (counters, the last upgrade
    /// rule, the start page). Every value is written as it stands; the file is read and saved by
    /// the cash server through SafeObjectStateSaver.
    /// </summary>
    [XmlRoot("CashServerInfo")]
    public sealed class CashServerInfo : ICashServerInfo
    {
        public string LastLoadedAssemblyVersion { get; set; }

        public int LastAppliedUpgradeRule { get; set; }

        public bool IsLastShutdownCorrect { get; set; }

        public List<string> LoadedPlugins { get; set; } = new List<string>();

        public bool IsPluginsLoaded { get; set; }

        public int CurrentCafeSessionNumber { get; set; }

        public int CurrentOrderNumber { get; set; }

        /// <summary>
        /// The separate delivery counter of older files; the cash server merges it into
        /// CurrentOrderNumber on load and clears it.
        /// </summary>
        public int? CurrentDeliveryNumber { get; set; }

        public int CurrentReserveNumber { get; set; }

        public TerminalStartPage StartPage { get; set; }

        public Guid StartPageCashRegisterId { get; set; }

        public Guid BackgroundImageId { get; set; }

        public DateTime CurrentCafeSessionOpenDate { get; set; }

        public DateTime PreviousCafeSessionOpenDate { get; set; }

        /// <summary>
        /// How the file was read this run; not stored in the file.
        /// </summary>
        [XmlIgnore]
        public LoadState LastLoadState { get; set; }

        public List<CurrentChequeNumber> CurrentChequeNumbers { get; set; } = new List<CurrentChequeNumber>();

        public List<VatInvoiceCounterInfo> VatInvoiceCounters { get; set; } = new List<VatInvoiceCounterInfo>();

        public bool PersonalPageViewByMonth { get; set; }

        public DeliveriesScreenFilterConfig DeliveriesScreenFilterConfig { get; set; } = new DeliveriesScreenFilterConfig();

        public string OfdOrgName { get; set; }

        public string OfdSalesAddress { get; set; }

        public int CurrentAdditionalOrderNumber { get; set; }

        public DateTime VatInvoiceCounteNextResetDate { get; set; }

        public List<StartBookCash> StartBookCashSums { get; set; } = new List<StartBookCash>();
    }
}
