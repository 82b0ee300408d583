/*
 * Holds the BraratroCard51 service configuration, filled by ConvertFrom from the RMS entity and
 * then exposed through read-only properties. ConvertFrom first reads the common persisted fields,
 * then copies the scalar settings. It then rebuilds the campaign lists, keeping only applicable
 * campaigns, and resolves each discount mapping through the deserialization cache. Last, it builds
 * the department settings keyed by department id. CurrentDepartmentSpecificSettings selects from
 * those department settings by the configured restaurant department.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Brarovo.CashServer.Data;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.BraratroCard51;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Data;
using Brarovo.CashServer.Data.Entities;

namespace Brarovo.CashServer.PaymentSystem.BraratroCard51
{
    /// <summary>
    /// Settings of the BraratroCard51 service, filled only by ConvertFrom from the RMS entity.
    /// </summary>
    [ServerRootEntity]
    public sealed class BraratroCard51Settings : ServerEntity, IRmsAssignable<Brarovo.Data.BraratroCard51Settings>, IBraratroCard51Settings
    {
        /// <summary>
        /// Keyed by the Id of each source mapping key; each value is the CardDiscountType resolved
        /// by the cache.
        /// </summary>
        [Brarovo.Framework.Data.DefaultDictionaryEntryTypes(DefaultValueType = typeof(CardDiscountType))]
        private readonly Dictionary<Guid, ICardDiscountType> discountsMapping =
            new Dictionary<Guid, ICardDiscountType>();

        /// <summary>
        /// ConvertFrom adds to this dictionary and to discountsMapping without clearing them, so
        /// running it twice on one instance throws on keys already present.
        /// </summary>
        private readonly Dictionary<Guid, List<IBraratroCard51MarketingCampaign>> marketingCampaigns =
            new Dictionary<Guid, List<IBraratroCard51MarketingCampaign>>();
        
        #region IBraratroCard51Settings Members
        public bool Enabled => enabled;

        public string MainServerAddress => mainServerAddress;

        public bool UseDefaultMqCredentials => useDefaultMqCredentials;

        public string MqProtocol => mqProtocol;

        public string MqHost => mqHost;

        public int? MqPort => mqPort;

        public string MqLogin => mqLogin;

        public string MqPassword => mqPassword;

        /// <summary>
        /// departmentSpecific is assigned only in ConvertFrom, so this lookup relies on that call
        /// having run.
        /// </summary>
        public IBraratroCard51DepartmentSettings CurrentDepartmentSpecificSettings
            => departmentSpecific.GetOrDefault(Services.Config.RestarauntDepartment.Id);

        /// <summary>
        /// Returns the internal dictionary itself; the List values are the same instances held here
        /// and stay mutable.
        /// </summary>
        public IReadOnlyDictionary<Guid, List<IBraratroCard51MarketingCampaign>> MarketingCampaigns => marketingCampaigns;

        public IReadOnlyDictionary<Guid, ICardDiscountType> DiscountsMapping => discountsMapping;

        public void ConvertFrom(Brarovo.Data.BraratroCard51Settings source, IDeserializationContext cache)
        {
            ReadPersistedEntityFields(source);

            enabled = source.Enabled;
            mainServerAddress = source.MainServerAddress;
            useDefaultMqCredentials = source.UseDefaultMqCredentials;
            mqProtocol = source.MqProtocol;
            mqHost = source.MqHost;
            mqPort = source.MqPort;
            mqLogin = source.MqLogin;
            mqPassword = source.MqPassword;

            source.MarketingCampaigns.ForEach(pair =>
            {
                // A key whose campaigns are all inapplicable still gets an entry, holding an empty
                // list. For example, three campaigns with two applicable give a list of two.
                var campaigns = pair.Value.Where(m => m.IsApplicable).ToList();
                marketingCampaigns.Add(pair.Key,
                    campaigns
                        .Select(i => new BraratroCard51MarketingCampaign(i.Id, i.IsCertificate))
                        .OfType<IBraratroCard51MarketingCampaign>()
                        .ToList());
            });

            source.DiscountsMapping.ForEach(p =>
                discountsMapping.Add(p.Key.Id, cache.GetServerEntityFor<CardDiscountType, DiscountCardType>(p.Value)));

            // Replaces the whole field; ToDictionary throws if two source keys share an Id.
            departmentSpecific = source.DepartmentSpecific.ToDictionary(kvp => kvp.Key.Id, kvp =>
            {
                Brarovo.Data.BraratroCard51DepartmentSettings braratroCard51DepartmentSettings = kvp.Value;
                // The cast sets the lambda's return type to the interface, so ToDictionary
                // produces the Dictionary value type the field expects.
                return (IBraratroCard51DepartmentSettings) new BraratroCard51DepartmentSettings(
                    braratroCard51DepartmentSettings.PosServerLocation,
                    braratroCard51DepartmentSettings.Password,
                    braratroCard51DepartmentSettings.PosServerAddress,
                    braratroCard51DepartmentSettings.FindFaceEnabled,
                    braratroCard51DepartmentSettings.RequireGuestVerification,
                    braratroCard51DepartmentSettings.RequireCreateGuestVerification,
                    braratroCard51DepartmentSettings.DenyAuthorizationOnVerificationFail);
            });
        }

        #endregion

        /// <summary>
        /// These fields keep their defaults, false or null, until ConvertFrom assigns them.
        /// </summary>
        private bool enabled;
        private string mainServerAddress;
        private bool useDefaultMqCredentials;
        private string mqHost;
        private string mqLogin;
        private string mqPassword;
        private Dictionary<Guid, IBraratroCard51DepartmentSettings> departmentSpecific;
        private string mqProtocol;
        private int? mqPort;

        public BraratroCard51Settings()
        {
        }
    }
}
