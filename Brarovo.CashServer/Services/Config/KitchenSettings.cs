using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Subjects;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Kitchen;

namespace Brarovo.CashServer.Services.Config
{
    /// <summary>
    /// The kitchen screen's filter and display settings, kept in the local config.
    /// </summary>
    internal sealed class KitchenSettings : IKitchenSettings
    {
        private readonly ISerializableConfigService serializableConfigService;
        private readonly Subject<KitchenSettingsChangesInfo> settingsChanged = new Subject<KitchenSettingsChangesInfo>();
        private readonly BehaviorSubject<CookingTimeDisplayMode> cookingTimeDisplayMode;
        private readonly BehaviorSubject<bool> latenessIndication;

        public KitchenSettings(ISerializableConfigService serializableConfigService)
        {
            this.serializableConfigService = serializableConfigService;
            cookingTimeDisplayMode = new BehaviorSubject<CookingTimeDisplayMode>(
                Config.DisplayElapsedCookingTime ? CookingTimeDisplayMode.ElapsedTime : CookingTimeDisplayMode.RemainingTime);
            latenessIndication = new BehaviorSubject<bool>(Config.DisableLatenessIndication);
        }

        private ICashServerConfig Config => serializableConfigService.CashServerConfig;

        public IEnumerable<IRestaurantSection> Sections =>
            Config.KitchenSectionsFilter
                .Select(id => ServiceFactory.Instance.ServerEntities.TryGet<IRestaurantSection>(id))
                .Where(section => section != null)
                .ToList();

        public KitchenProductStatusFilter ProductRegularStatusesFilter => Config.KitchenProductRegularStatusesFilter;
        public KitchenProductStatusFilter ProductRecallStatusesFilter => Config.KitchenProductRecallStatusesFilter;
        public KitchenServiceTypeFilter ServiceTypesFilter => Config.KitchenServiceTypesFilter;
        public KitchenOrderDataFilter OrderDataFilter => Config.KitchenOrderDataFilter;
        public KitchenProductSortMode ProductSortMode => Config.KitchenProductSortMode;
        public IObservable<KitchenSettingsChangesInfo> SettingsChanged => settingsChanged;
        public TimeSpan KitchenOrderObsolescenceDuration => Config.KitchenOrderObsolescenceDuration;
        public TimeSpan ObsoleteKitchenOrderCleanupPeriod => Config.ObsoleteKitchenOrderCleanupPeriod;
        public KitchenProductsScreen DefaultScreen => Config.DefaultKitchenScreen;
        public bool EnableKitchenProductsGroupingByStatus => Config.EnableKitchenProductsGroupingByStatus;
        public string KitchenNotificationBeepSoundFileName => Config.KitchenNotificationBeepSoundFileName;
        public string KitchenCanceledBeepSoundFileName => Config.KitchenCanceledBeepSoundFileName;
        public TimeSpan LongClickDurationToSelectDish => Config.LongClickDurationToSelectDish;
        public bool ShowDeletedProductsInKitchenScreen => Config.ShowDeletedProductsInKitchenScreen;

        /// <summary>
        /// Starts with the current mode, so a new subscriber gets it at once.
        /// </summary>
        public IObservable<CookingTimeDisplayMode> CookingTimeDisplayModeChanged => cookingTimeDisplayMode;

        /// <summary>
        /// The config keeps the pop-up durations in seconds; zero means none is set.
        /// </summary>
        public TimeSpan? KitchenCloseDeletedDishPopUpDuration => ToDuration(Config.KitchenCloseDeletedDishPopUpDuration);
        public TimeSpan? KitchenModifierAddedPopUpDuration => ToDuration(Config.KitchenModifierAddedPopUpDuration);
        public bool KdsTimeRemainingLegacyView => Config.KdsTimeRemainingLegacyView;

        private static TimeSpan? ToDuration(int seconds)
        {
            return seconds > 0 ? TimeSpan.FromSeconds(seconds) : null;
        }

        /// <summary>
        /// Saves the filter and tells subscribers what it changed, when it changed anything.
        /// </summary>
        public void SaveFilter(KitchenProductStatusFilter regularStatuses, KitchenProductStatusFilter recallStatuses, ICollection<IRestaurantSection> sections, KitchenServiceTypeFilter serviceTypes, KitchenOrderDataFilter orderData, KitchenProductSortMode productSortMode)
        {
            var changes = new KitchenSettingsChangesInfo(
                Sections.ToList(), sections,
                Config.KitchenProductRegularStatusesFilter, regularStatuses,
                Config.KitchenProductRecallStatusesFilter, recallStatuses,
                Config.KitchenServiceTypesFilter, serviceTypes,
                Config.KitchenOrderDataFilter, orderData,
                Config.KitchenProductSortMode, productSortMode);

            Config.KitchenProductRegularStatusesFilter = regularStatuses;
            Config.KitchenProductRecallStatusesFilter = recallStatuses;
            Config.KitchenSectionsFilter = sections.Select(section => section.Id).ToList();
            Config.KitchenServiceTypesFilter = serviceTypes;
            Config.KitchenOrderDataFilter = orderData;
            Config.KitchenProductSortMode = productSortMode;
            Config.Save();

            if (changes.HasChanges)
            {
                settingsChanged.OnNext(changes);
            }
        }

        public void SetDefaultScreen(KitchenProductsScreen screenKind)
        {
            Config.DefaultKitchenScreen = screenKind;
            Config.Save();
        }

        public void SetCookingTimeDisplayMode(CookingTimeDisplayMode displayMode)
        {
            Config.DisplayElapsedCookingTime = displayMode == CookingTimeDisplayMode.ElapsedTime;
            Config.Save();
            cookingTimeDisplayMode.OnNext(displayMode);
        }

        public bool DisableLatenessIndication => Config.DisableLatenessIndication;

        public void SetLatenessIndication(bool disableIndication)
        {
            Config.DisableLatenessIndication = disableIndication;
            Config.Save();
            latenessIndication.OnNext(disableIndication);
        }

        /// <summary>
        /// Starts with the current value (true: lateness is not shown).
        /// </summary>
        public IObservable<bool> LatenessIndicationChanged => latenessIndication;
    }
}
