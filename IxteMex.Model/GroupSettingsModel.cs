/*
 * Exposes the current group's settings, the local device role and licence state as read-only
 * bindable properties for the UI. Every property has a private or internal setter and is filled by
 * Update. The constructor calls Update once, and it runs again whenever the server reports a batch
 * change of groups or restaurant sections, a change of the card settings entity, or the local
 * devices are updated. Device updates pass through the UI dispatcher before Update runs.
 * DisposeCore detaches the device event handler, so disposed instances stop refreshing from it.
 */
using System.Linq;
using System.Windows;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.BraratroCard51;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using Brarovo.Data;
using Brarovo.Framework.Common;

namespace IxteMex.Model
{
    internal sealed class GroupSettingsModel : DisposableModelBase<GroupSettingsModel>, IGroupSettingsModel
    {
        /// <summary>
        /// The key is internal rather than private, so code elsewhere in this assembly that holds
        /// it can also set Routine. The TableService default lasts only until the constructor's
        /// first Update replaces it with the configured routine.
        /// </summary>
        internal static readonly DependencyPropertyKey RoutinePropertyKey =
            RegisterReadOnly(o => o.Routine, CashServerRoutine.TableService);
        /// <summary>
        /// Режим работы технологической точки
        /// </summary>
        public static readonly DependencyProperty RoutineProperty = RoutinePropertyKey.DependencyProperty;
        /// <summary>
        /// Режим работы технологической точки
        /// </summary>
        public CashServerRoutine Routine
        {
            get { return (CashServerRoutine)GetValue(RoutineProperty); }
            private set { SetValue(RoutinePropertyKey, value); }
        }

        /// <summary>
        /// Registered without an explicit default, unlike Routine, IsWaiterStation and
        /// FiscalizeOnMainTerminalInstead. Any value read before the first Update comes from that
        /// RegisterReadOnly overload.
        /// </summary>
        private static readonly DependencyPropertyKey IsTabModePropertyKey = RegisterReadOnly(o => o.IsTabMode);
        /// <summary>
        /// Текущая сессия учета - табельная?
        /// </summary>
        public static readonly DependencyProperty IsTabModeProperty = IsTabModePropertyKey.DependencyProperty;
        /// <summary>
        /// Текущая сессия учета - табельная?
        /// </summary>
        public bool IsTabMode
        {
            get { return (bool)GetValue(IsTabModeProperty); }
            private set { SetValue(IsTabModePropertyKey, value); }
        }

        /// <summary>
        /// Defaults to true until Update copies the actual flag from the local devices service. The
        /// key is internal, so code within the assembly can set it as well.
        /// </summary>
        internal static readonly DependencyPropertyKey IsWaiterStationPropertyKey =
            RegisterReadOnly(o => o.IsWaiterStation, true);
        /// <summary>
        /// Является ли хост официантской станцией.
        /// </summary>
        public static readonly DependencyProperty IsWaiterStationProperty = IsWaiterStationPropertyKey.DependencyProperty;
        /// <summary>
        /// Является ли хост официантской станцией.
        /// </summary>
        public bool IsWaiterStation
        {
            get { return (bool) GetValue(IsWaiterStationProperty);}
            private set { SetValue(IsWaiterStationPropertyKey, value); }
        }

        /// <summary>
        /// Defaults to false and, like IsWaiterStation, is read from the local devices service,
        /// which is why a DevicesUpdated event reruns the full Update.
        /// </summary>
        internal static readonly DependencyPropertyKey FiscalizeOnMainTerminalInsteadPropertyKey =
            RegisterReadOnly(o => o.FiscalizeOnMainTerminalInstead, false);
        /// <summary>
        /// Включен ли режим "Фискализация на другой станции"
        /// </summary>
        public static readonly DependencyProperty FiscalizeOnMainTerminalInsteadProperty =
            FiscalizeOnMainTerminalInsteadPropertyKey.DependencyProperty;
        /// <summary>
        /// Включен ли режим "Фискализация на другой станции"
        /// </summary>
        public bool FiscalizeOnMainTerminalInstead
        {
            get { return (bool) GetValue(FiscalizeOnMainTerminalInsteadProperty);}
            private set { SetValue(FiscalizeOnMainTerminalInsteadPropertyKey, value); }
        }

        private static readonly DependencyPropertyKey AllowFiscalGroupOverridePropertyKey =
            RegisterReadOnly(o => o.AllowFiscalGroupOverride);
        /// <summary>
        /// Тип запрета фискализации на гостевом
        /// </summary>
        public static readonly DependencyProperty AllowFiscalGroupOverrideProperty =
            AllowFiscalGroupOverridePropertyKey.DependencyProperty;
        /// <summary>
        /// Тип запрета фискализации на гостевом
        /// </summary>
        public FiscalGroupOverrideType AllowFiscalGroupOverride
        {
            get { return (FiscalGroupOverrideType)GetValue(AllowFiscalGroupOverrideProperty); }
            private set { SetValue(AllowFiscalGroupOverridePropertyKey, value); }
        }

        private static readonly DependencyPropertyKey IsKitchenDisplayModeEnabledPropertyKey =
            RegisterReadOnly(o => o.IsKitchenDisplayModeEnabled);
        /// <summary>
        /// Включен ли режим "Кухонный дисплей"
        /// </summary>
        public static readonly DependencyProperty IsKitchenDisplayModeEnabledProperty =
            IsKitchenDisplayModeEnabledPropertyKey.DependencyProperty;
        /// <summary>
        /// Включен ли режим "Кухонный дисплей"
        /// </summary>
        public bool IsKitchenDisplayModeEnabled
        {
            get { return (bool)GetValue(IsKitchenDisplayModeEnabledProperty); }
            private set { SetValue(IsKitchenDisplayModeEnabledPropertyKey, value); }
        }

        private static readonly DependencyPropertyKey IsKitchenDisplayModeVisiblePropertyKey =
            RegisterReadOnly(o=> o.IsKitchenDisplayModeVisible);
        /// <summary>
        /// Доступен ли режим "Кухонный дисплей"
        /// </summary>
        public static readonly DependencyProperty IsKitchenDisplayModeVisibleProperty =
            IsKitchenDisplayModeVisiblePropertyKey.DependencyProperty;
        /// <summary>
        /// Доступен ли режим "Кухонный дисплей"
        /// </summary>
        public bool IsKitchenDisplayModeVisible
        {
            get { return (bool)GetValue(IsKitchenDisplayModeVisibleProperty); }
            private set { SetValue(IsKitchenDisplayModeVisiblePropertyKey, value); }
        }

        private static readonly DependencyPropertyKey IsProductStocksModeEnabledPropertyKey =
            RegisterReadOnly(o => o.IsProductStocksModeEnabled);
        /// <summary>
        /// Включен ли режим "Складской учет"
        /// </summary>
        public static readonly DependencyProperty IsProductStocksModeEnabledProperty =
            IsProductStocksModeEnabledPropertyKey.DependencyProperty;
        /// <summary>
        /// Включен ли режим "Складской учет"
        /// </summary>
        public bool IsProductStocksModeEnabled
        {
            get { return (bool)GetValue(IsProductStocksModeEnabledProperty); }
            private set { SetValue(IsProductStocksModeEnabledPropertyKey, value); }
        }

        private static readonly DependencyPropertyKey IsProductStocksModeVisiblePropertyKey =
            RegisterReadOnly(o => o.IsProductStocksModeVisible);
        /// <summary>
        /// Доступен ли режим "Складской учет"
        /// </summary>
        public static readonly DependencyProperty IsProductStocksModeVisibleProperty =
            IsProductStocksModeVisiblePropertyKey.DependencyProperty;
        /// <summary>
        /// Доступен ли режим "Складской учет"
        /// </summary>
        public bool IsProductStocksModeVisible
        {
            get { return (bool)GetValue(IsProductStocksModeVisibleProperty); }
            private set { SetValue(IsProductStocksModeVisiblePropertyKey, value); }
        }

        /// <summary>
        /// Update assigns exactly one of four modes: None, BraratroCard5, Rms or OldBraratroCard.
        /// EntryCardEnabled is therefore true for every assigned mode except None.
        /// </summary>
        private static readonly DependencyPropertyKey EntryCardModePropertyKey =
            RegisterReadOnly(o => o.EntryCardMode);
        /// <summary>
        /// Режим заведения с помощью карты доступа на кассе.
        /// </summary>
        public static readonly DependencyProperty EntryCardModeProperty =
            EntryCardModePropertyKey.DependencyProperty;
        /// <summary>
        /// Режим заведения с помощью карты доступа на кассе.
        /// </summary>
        public EntryCardMode EntryCardMode
        {
            get { return (EntryCardMode) GetValue(EntryCardModeProperty); }
            private set { SetValue(EntryCardModePropertyKey, value); }
        }

        /// <summary>
        /// Включен ли вход по карте доступа на кассе.
        /// </summary>
        public bool EntryCardEnabled => EntryCardMode.In(EntryCardMode.Rms, EntryCardMode.OldBraratroCard, EntryCardMode.BraratroCard5);

        /// <summary>
        /// Set in Update as the group's MaxCourseNumber plus one.
        /// </summary>
        private static readonly DependencyPropertyKey CoursesCountPropertyKey =
            RegisterReadOnly(o => o.CoursesCount);
        /// <summary>
        /// Количество курсов подачи блюд
        /// </summary>
        public static readonly DependencyProperty CoursesCountProperty = CoursesCountPropertyKey.DependencyProperty;
        /// <summary>
        /// Количество курсов подачи блюд
        /// </summary>
        public int CoursesCount
        {
            get { return (int)GetValue(CoursesCountProperty); }
            private set { SetValue(CoursesCountPropertyKey, value); }
        }


        /// <summary>
        /// Holds the table object returned by the current group's DefaultTable. Each Update
        /// reassigns it.
        /// </summary>
        private static readonly DependencyPropertyKey DefaultTablePropertyKey =
            RegisterReadOnly(o => o.DefaultTable);
        public static readonly DependencyProperty DefaultTableProperty = DefaultTablePropertyKey.DependencyProperty;

        public ITable DefaultTable
        {
            get { return (ITable)GetValue(DefaultTableProperty); }
            private set { SetValue(DefaultTablePropertyKey, value); }
        }

        /// <summary>
        /// The subscriptions are made before the first Update, so a change that arrives after the
        /// initial read still triggers another refresh.
        /// </summary>
        public GroupSettingsModel()
        {
            SubscribeOnBatchServerEntityChange<IGroup, IRestaurantSection>(Update);
            SubscribeOnServerEntityChange<IBraratroCard51Settings>(Update);

            // This is a plain event subscription, so DisposeCore has to remove the handler
            // explicitly.
            Services.LocalDevices.DevicesUpdated += OnDevicesUpdated;

            Update();
        }

        private void OnDevicesUpdated()
        {
            // Update runs through UiDispatcher, so the dependency properties are set via that
            // dispatcher whatever thread raises DevicesUpdated.
            UiDispatcher.Execute(Update);
        }

        private void Update()
        {
            // The group is read once per Update, so every group-derived property in one pass comes
            // from the same Current instance.
            var group = Services.Config.Group.Current;

            IsWaiterStation = Services.LocalDevices.IsWaiterStation;

            FiscalizeOnMainTerminalInstead = Services.LocalDevices.FiscalizeOnMainTerminalInstead;

            // Routine comes from the configuration as a whole, not from the group.
            Routine = Services.Config.Routine;
            IsTabMode = group.IsTabMode;
            AllowFiscalGroupOverride = group.AllowFiscalGroupOverride;
            DefaultTable = group.DefaultTable;

            // Visible only when at least one restaurant section that is not deleted is marked as a
            // kitchen. With no such sections, Any returns false.
            IsKitchenDisplayModeVisible =
                Services.ServerEntities.GetAllNotDeleted<IRestaurantSection>().Any(section => section.IsKitchen);

            // Must come after the visibility assignment above because it reads that value.
            // Example: a kitchen section exists but the licence lacks the kitchen feature, giving
            // visible true and enabled false.
            IsKitchenDisplayModeEnabled = IsKitchenDisplayModeVisible && Services.License.IsKitchenEnabled;

            // Visible when the group has either its own product stock settings or a master group
            // for product stocks.
            IsProductStocksModeVisible = group.ProductStocksSettings != null || group.ProductStocksMasterGroup != null;

            // Like the kitchen flag, this depends on the visibility just assigned, so the two
            // lines cannot swap order.
            IsProductStocksModeEnabled = IsProductStocksModeVisible && Services.License.IsProductStocksEnabled;

            // The checks form a priority chain. With card binding off, the mode is None no matter
            // what card service or licence is present. Otherwise an enabled BraratroCard51 service
            // wins over the LoyaltyGuestDB module, and OldBraratroCard is the fallback.
            if (!group.ClientCardBindingModeEnabled)
            {
                EntryCardMode = EntryCardMode.None;
            }
            else if (Services.BraratroCard51.IsEnabled)
            {
                EntryCardMode = EntryCardMode.BraratroCard5;
            }
            else if (ServiceFactory.Instance.License.IsModulePresent(Module.LoyaltyGuestDB))
            {
                // Reached only when card binding is on and the BraratroCard51 service is off.
                // Example: binding on, service off, LoyaltyGuestDB module present gives Rms.
                EntryCardMode = EntryCardMode.Rms;
            }
            else
            {
                // Binding on, BraratroCard51 service off and no LoyaltyGuestDB module ends here.
                EntryCardMode = EntryCardMode.OldBraratroCard;
            }

            // Example: a group whose MaxCourseNumber is 3 reports CoursesCount 4.
            CoursesCount = group.MaxCourseNumber + 1;
        }

        protected override void DisposeCore()
        {
            // Removes the handler attached in the constructor before the base disposal runs, so
            // later device updates no longer call Update on this instance.
            Services.LocalDevices.DevicesUpdated -= OnDevicesUpdated;

            base.DisposeCore();
        }
    }
}
