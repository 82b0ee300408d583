/*
 * Builds the cash server's logistics settings from an RMS settings object. ConvertFrom is the only
 * writer, since every property has a private setter. It copies the persisted fields and the flags,
 * wraps each settings item in a LogisitcsSettingsItem, and resolves excluded users through the
 * deserialization context.
 */
namespace Brarovo.CashServer.Data.Entities.CashServerEntities {
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Brarovo.CashServer.Services.Data;
    using Brarovo.Common;
    using Brarovo.Framework.Common;
    using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
    using Brarovo.Framework.Data;

    using RmsLogisticsSettings = Brarovo.Data.LogisticsSettings;
    using RmsLogisticsSettingsItem = Brarovo.Data.LogisticsSettingsItem;

    [ServerRootEntity]
    public sealed class LogisticsSettings : ServerEntity, IRmsAssignable<RmsLogisticsSettings>, ILogisticsSettings {
        public LogisticsSettings() {
        }

        public bool IsEnabled {get; private set;}
        public bool PrintCourierRouteList {get; private set;}
        public bool ForbidAutoServicePrintIfNoFreeCouriers {get; private set;}

        [DefaultCollectionItemType(typeof(LogisitcsSettingsItem))]
        public IReadOnlyCollection<ILogisticsSettingsItem> LogisticsSettingsItems {get; private set;} = Array.Empty<ILogisticsSettingsItem>();

        [DefaultCollectionItemType(typeof(User))]
        public IReadOnlyCollection<IUser> UsersExcludedFromDistribution {get; private set;} = Array.Empty<IUser>();

        public void ConvertFrom(RmsLogisticsSettings source, IDeserializationContext cache) {
            ReadPersistedEntityFields(source);

            IsEnabled = source.IsEnabled;
            PrintCourierRouteList = source.PrintCourierRouteList;
            LogisticsSettingsItems = source.LogisticsSettingsItems.Select(
                    (RmsLogisticsSettingsItem i) => new LogisitcsSettingsItem(i, cache))
                .ToArray();
            ForbidAutoServicePrintIfNoFreeCouriers = source.ForbidAutoServicePrintIfNoFreeCouriers;
            // When the source has no excluded-user list, the property keeps its current value,
            // which is an empty array on a fresh instance.
            if (source.UsersExcludedFromDistribution != null) {
                // Each RMS user is mapped to the server User entity through the deserialization
                // context, not built anew here.
                UsersExcludedFromDistribution = source.UsersExcludedFromDistribution.Select(cache.GetServerEntityFor<User, Brarovo.Data.User>).ToArray();
            }
        }
    }
}
