/*
 * Keeps the server-side copy of the braratroCard 5.1 settings, filled in one pass by ConvertFrom
 * from a Brarovo.Data.BraratroCard51Settings source. ConvertFrom copies the flags and
 * message-queue connection values, filters and rebuilds the marketing campaigns per key, and
 * resolves discount card types through the deserialization context. It also builds per-department
 * settings keyed by department id. The properties only read fields that ConvertFrom sets, so until
 * it runs they return false, null or empty collections.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Data.Entities;
using Brarovo.CashServer.Services.Data.BraratroCard51;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.PaymentSystem.BraratroCard51
{
    /// <summary>
    /// Настройки braratroCard 5.1.
    /// </summary>
    [ServerRootEntity]
    public sealed class BraratroCard51Settings : ServerEntity, IRmsAssignable<Brarovo.Data.BraratroCard51Settings>, IBraratroCard51Settings
    {
        private bool enabled;
        private string mainServerAddress;
        private bool useDefaultMqCredentials;
        private string mqHost;
        private string mqLogin;
        private string mqPassword;
        /// <summary>
        /// Set as a whole by ConvertFrom and null before it runs; keyed by department Id.
        /// </summary>
        private Dictionary<Guid, IBraratroCard51DepartmentSettings> departmentSpecific;
        private string mqProtocol;
        private int? mqPort;

        public bool Enabled
        {
            get { return enabled; }
        }

        public string MainServerAddress
        {
            get { return mainServerAddress; }
        }

        public bool UseDefaultMqCredentials
        {
            get { return useDefaultMqCredentials; }
        }

        public string MqProtocol
        {
            get { return mqProtocol; }
        }

        public string MqHost
        {
            get { return mqHost; }
        }

        public int? MqPort
        {
            get { return mqPort; }
        }

        public string MqLogin
        {
            get { return mqLogin; }
        }

        public string MqPassword
        {
            get { return mqPassword; }
        }

        public IBraratroCard51DepartmentSettings CurrentDepartmentSpecificSettings
        {
            get
            {
                // Looks up by the Id of the restaurant department in the server config, so
                // settings that hold several departments answer with the one for this server.
                return departmentSpecific.GetOrDefault(Services.Config.RestarauntDepartment.Id);
            }
        }

        /// <summary>
        /// Filled only by ConvertFrom through Add, so a second call on the same instance throws on
        /// any key already present.
        /// </summary>
        private readonly Dictionary<Guid, List<IBraratroCard51MarketingCampaign>> marketingCampaigns =
            new Dictionary<Guid, List<IBraratroCard51MarketingCampaign>>();

        public IReadOnlyDictionary<Guid, List<IBraratroCard51MarketingCampaign>> MarketingCampaigns
        {
            get { return marketingCampaigns; }
        }

        [DefaultDictionaryEntryTypes(DefaultValueType = typeof(CardDiscountType))]
        private readonly Dictionary<Guid, ICardDiscountType> discountsMapping =
            new Dictionary<Guid, ICardDiscountType>();

        public IReadOnlyDictionary<Guid, ICardDiscountType> DiscountsMapping
        {
            get { return discountsMapping; }
        }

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
                // Only applicable campaigns are kept. A key with three campaigns, one of them not
                // applicable, maps to a list of two, and a key whose campaigns are all
                // inapplicable still gets an empty list.
                var list = pair.Value.Where(m => m.IsApplicable).ToList();
                marketingCampaigns.Add(pair.Key,
                    list.Select(i => new BraratroCard51MarketingCampaign(i.Id, i.IsCertificate)).OfType<IBraratroCard51MarketingCampaign>().ToList());
            });
            // Each key is reduced to its Id, and each value is swapped for the server entity that
            // the context holds for that DiscountCardType.
            source.DiscountsMapping.ForEach(p =>
                discountsMapping.Add(p.Key.Id, cache.GetServerEntityFor<CardDiscountType, DiscountCardType>(p.Value)));
            // ToDictionary replaces any earlier dictionary and throws if two source keys share an
            // Id.
            departmentSpecific = source.DepartmentSpecific.ToDictionary(kvp => kvp.Key.Id, kvp =>
            {
                var value = kvp.Value;
                // The cast makes the lambda return the interface, so the result is a dictionary of
                // IBraratroCard51DepartmentSettings.
                return (IBraratroCard51DepartmentSettings)new BraratroCard51DepartmentSettings(value.PosServerLocation,
                    value.Password, value.PosServerAddress, value.FindFaceEnabled,
                    value.RequireGuestVerification,
                    value.RequireCreateGuestVerification,
                    value.DenyAuthorizationOnVerificationFail);
            });
        }
    }
}
