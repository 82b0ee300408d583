/*
 * Mirrors cafe settings into read-only dependency properties and keeps them current from three
 * event streams. Corporate property changes update the legal name and course names, department
 * changes update EgaisSettings, and changes to the cafe setup entity go through OnCafeSetupUpdated
 * to Update. Update copies session, reserve, kitchen and through-input values from the stored
 * cafeSetup. The constructor subscribes first and then seeds every value from Services.Config and
 * cafeSetup. All subscriptions are registered as disposables of the model.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Disposables;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.ObjectPaths;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using Core = Brarovo.CashServer.Services.Data;

namespace IxteMex.Model
{
    internal sealed class CafeSetupModel : DisposableModelBase<CafeSetupModel>, ICafeSetupModel
    {
        public string LegalName
        {
            get { return (string)GetValue(LegalNameProperty); }
            private set { SetValue(LegalNamePropertyKey, value); }
        }

        public Core.ICafeSessionSettings CafeSessionSettings
        {
            get { return (Core.ICafeSessionSettings)GetValue(CafeSessionSettingsProperty); }
            private set { SetValue(CafeSessionSettingsPropertyKey, value); }
        }

        /// <summary>
        /// Copy of ReserveTablePrepareTimeProperty, kept in step by the change callback
        /// ReserveTablePrepareTimeChanged_UpdateCache so the getter can skip GetValue.
        /// </summary>
        private TimeSpan _reserveTablePrepareTime_cached;

        public TimeSpan ReserveTablePrepareTime
        {
            get { return _reserveTablePrepareTime_cached; }
            private set
            {
                // A value equal to the cached one returns early without touching the dependency
                // property.
                if (_reserveTablePrepareTime_cached == value) return;
                SetValue(ReserveTablePrepareTimePropertyKey, value);
            }
        }

        public Core.IRestaurantKitchenSettings RestaurantKitchenSettings
        {
            get { return (Core.IRestaurantKitchenSettings)GetValue(RestaurantKitchenSettingsProperty); }
            private set { SetValue(RestaurantKitchenSettingsPropertyKey, value); }
        }

        public bool ThroughInputEnabled
        {
            get { return (bool)GetValue(ThroughInputEnabledProperty); }
            private set { SetValue(ThroughInputEnabledPropertyKey, value); }
        }

        public IEgaisSettings EgaisSettings
        {
            get { return (IEgaisSettings)GetValue(EgaisSettingsProperty); }
            private set { SetValue(EgaisSettingsPropertyKey, value); }
        }

        /// <summary>
        /// Keyed by course number, with the custom display name as the value; the whole dictionary
        /// is replaced on each corporate property change.
        /// </summary>
        public IReadOnlyDictionary<int, string> CourseCustomNames
        {
            get { return (IReadOnlyDictionary<int, string>)GetValue(CourseCustomNamesProperty); }
            private set { SetValue(CourseCustomNamesPropertyKey, value); }
        }

        public string TotalTaxesLabel
        {
            get { return (string)GetValue(TotalTaxesLabelProperty); }
            private set { SetValue(TotalTaxesLabelPropertyKey, value); }
        }

        private static readonly System.Windows.DependencyPropertyKey LegalNamePropertyKey = RegisterReadOnly(o => o.LegalName);
        public static readonly System.Windows.DependencyProperty LegalNameProperty = LegalNamePropertyKey.DependencyProperty;

        private static readonly System.Windows.DependencyPropertyKey CafeSessionSettingsPropertyKey = RegisterReadOnly(o => o.CafeSessionSettings);
        public static readonly System.Windows.DependencyProperty CafeSessionSettingsProperty = CafeSessionSettingsPropertyKey.DependencyProperty;

        /// <summary>
        /// Registered with a change callback that writes each new value into the cache field used
        /// by the getter.
        /// </summary>
        private static readonly System.Windows.DependencyPropertyKey ReserveTablePrepareTimePropertyKey = RegisterReadOnly(o => o.ReserveTablePrepareTime, ReserveTablePrepareTimeChanged_UpdateCache);
        public static readonly System.Windows.DependencyProperty ReserveTablePrepareTimeProperty = ReserveTablePrepareTimePropertyKey.DependencyProperty;

        private static readonly System.Windows.DependencyPropertyKey RestaurantKitchenSettingsPropertyKey = RegisterReadOnly(o => o.RestaurantKitchenSettings);
        public static readonly System.Windows.DependencyProperty RestaurantKitchenSettingsProperty = RestaurantKitchenSettingsPropertyKey.DependencyProperty;

        /// <summary>
        /// Internal key with default false: besides this class, code in the same assembly that
        /// holds the key can set the value.
        /// </summary>
        internal static readonly
            System.Windows.DependencyPropertyKey ThroughInputEnabledPropertyKey = RegisterReadOnly(o => o.ThroughInputEnabled, false);
        public static readonly System.Windows.DependencyProperty ThroughInputEnabledProperty =
            ThroughInputEnabledPropertyKey.DependencyProperty;

        internal static readonly System.Windows.DependencyPropertyKey EgaisSettingsPropertyKey = RegisterReadOnly(o => o.EgaisSettings);
        public static readonly System.Windows.DependencyProperty EgaisSettingsProperty = EgaisSettingsPropertyKey.DependencyProperty;

        private static readonly System.Windows.DependencyPropertyKey CourseCustomNamesPropertyKey = RegisterReadOnly(o => o.CourseCustomNames);
        public static readonly System.Windows.DependencyProperty CourseCustomNamesProperty = CourseCustomNamesPropertyKey.DependencyProperty;

        private static readonly System.Windows.DependencyPropertyKey TotalTaxesLabelPropertyKey = RegisterReadOnly(o => o.TotalTaxesLabel);
        public static readonly System.Windows.DependencyProperty TotalTaxesLabelProperty = TotalTaxesLabelPropertyKey.DependencyProperty;

        /// <summary>
        /// The single cafe setup this model mirrors. Update reads from it, and OnCafeSetupUpdated
        /// throws for events about any other instance.
        /// </summary>
        private readonly Core.ICafeSetup cafeSetup;

        public CafeSetupModel(Core.ICafeSetup cafeSetup)
        {
            if (cafeSetup == null)
                throw new ArgumentNullException(nameof(cafeSetup));

            this.cafeSetup = cafeSetup;

            // Corporate property changes refresh both the legal name and the course names from the
            // changed entity.
            AddDisposable(
                UiFrontEntityChanged<IFrontCorporatedProperties>.UiDispatcherObservable.Subscribe(args =>
                {
                    UpdateLegalName(args.Entity.LegalName);
                    UpdateCoursesNames(args.Entity.CourseCustomNames);
                }));

            // Department changes refresh only EgaisSettings.
            AddDisposable(
                UiServerEntityChanged<IDepartment>.UiDispatcherObservable.Subscribe(args =>
                {
                    UpdateEgaisSettings(args.Entity.EgaisSettings);
                }));

            // Cafe setup entity events are routed to OnCafeSetupUpdated, which validates them
            // before calling Update.
            SubscribeOnServerEntityChange<Core.ICafeSetup>(OnCafeSetupUpdated);

            // The subscriptions set nothing until an event arrives, so the starting values are
            // read from Services.Config here.
            UpdateLegalName(Services.Config.CorporatedProps.LegalName);
            UpdateCoursesNames(Services.Config.CorporatedProps.CourseCustomNames);
            UpdateEgaisSettings(Services.Config.RestarauntDepartment.EgaisSettings);
            // The taxes label is computed only here; none of the subscriptions recompute it.
            UpdateTotalTaxesLabel();

            // Runs only when the license service reports the module with this id as present.
            InitVatInvoiceCounterResetIfNeeded();

            // Fills the values backed by cafeSetup, the same step that runs after each accepted
            // update event.
            Update();
        }

        private void OnCafeSetupUpdated(Core.ICafeSetup entity, EntityEventType eventType)
        {
            if (!ReferenceEquals(entity, cafeSetup))
            {
                // Видимо, когда-то было несколько инстансов CafeSetup, которые могли независимо хранить своё
                // состояние и обновляться от серверных событий. Но, в какой-то момент стало единственное состояние в
                // Config и, как следствие, синглтон. Поэтому проверяем, чтобы не было изменения другого инстанса.
                throw new NotSupportedException(
                    "Update for another CafeSetup handled. CafeSetup is singleton and another instance is not supported.");
            }

            // Only Updated events are accepted; any other event type for the single instance
            // throws.
            if (eventType != EntityEventType.Updated)
            {
                throw new NotSupportedException(
                    $"Event of type {eventType} is not supported for singleton instance of CafeSetup");
            }

            Update();
        }

        /// <summary>
        /// The setter of ReserveTablePrepareTime skips the write when the value matches the cache,
        /// while the other three are always written.
        /// </summary>
        private void Update()
        {
            CafeSessionSettings = cafeSetup.CafeSessionSettings;
            ReserveTablePrepareTime = cafeSetup.ReservesSettings.TablePrepareTime;
            RestaurantKitchenSettings = cafeSetup.RestaurantKitchenSettings;
            ThroughInputEnabled = cafeSetup.ThroughInputEnabled;
        }

        private void UpdateLegalName(string legalName)
        {
            LegalName = legalName;
        }

        private void UpdateEgaisSettings(Core.IEgaisSettings egaisSettings)
        {
            EgaisSettings = egaisSettings;
        }

        private void UpdateCoursesNames(IReadOnlyDictionary<int, string> coursesNames)
        {
            CourseCustomNames = coursesNames;
        }

        private void InitVatInvoiceCounterResetIfNeeded()
        {
            if(Services.License.IsModulePresent(21057109))
                Services.CashRegister.InitVatInvoiceCounterReset();
        }

        /// <summary>
        /// Picks TotalTaxes when the corporation's local tax settings define LocalTax1 and TotalNds
        /// otherwise; config is read through ServiceFactory.Instance rather than Services.
        /// </summary>
        private void UpdateTotalTaxesLabel()
        {
            TotalTaxesLabel = Brarovo.CashServer.Services.ServiceFactory.Instance.Config.Corporation.LocalTaxSettings.LocalTax1 != null
                ? IxteMex.Localization.Resources.OrderScreenLocalResources.TotalTaxes
                : IxteMex.Localization.Resources.OrderScreenLocalResources.TotalNds;
        }

        /// <summary>
        /// Static callback invoked on every change of ReserveTablePrepareTimeProperty; it keeps the
        /// cache equal to the stored value.
        /// </summary>
        private static void ReserveTablePrepareTimeChanged_UpdateCache(CafeSetupModel self, Brarovo.Framework.DpChangedEventArgs<TimeSpan> e)
        {
            self._reserveTablePrepareTime_cached = e.NewValue;
        }
    }
}
