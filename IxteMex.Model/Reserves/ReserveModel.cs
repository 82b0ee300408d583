/*
 * Wraps one cash-server reserve entity in a bindable model of dependency properties that the UI
 * edits and the rest of the front reads. Update copies an entity into the properties while the
 * isUpdating flag and a tracking suspension keep the load from marking the model dirty. Edits,
 * order changes and table changes route through DataPropertyChanged to set IsDirty. A static
 * DependenciesTracker shared by all instances recomputes the derived properties: display strings,
 * validation flags, time status, intersection info and order number. SaveChanges needs a verified
 * lock; it writes the properties back through a builder, saves the customer and the reserve, and
 * fires the matching front event. It then moves the linked order to the reserve's tables and
 * aligns its guest count and pricing time.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Windows;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Reserves;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.ObjectPaths;
using Brarovo.Framework.Data;
using IxteMex.Common.Ui;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.DependencyTracking;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Orders;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Reserves;
using IxteMex.Localization.Resources;
using Brarovo.Framework.Common.Phone;
using Brarovo.Framework.Common.Currency;
using Brarovo.Framework.Localization;
using IxteMex.Model.Orders;
using System.Reactive.Linq;

namespace IxteMex.Model.Reserves {
    /// <summary>
    /// The debugger shows the ToActionLogString text, for example "Reserve #12, id=…, New", instead
    /// of the type name.
    /// </summary>
    [DebuggerDisplay("{" + nameof(ToActionLogString) + "()}")]
    internal sealed class ReserveModel : DisposableModelBase<ReserveModel>,
        ILockableWithDependents, IActionLogDisplayable,
        IReserveModel, ICustomerBaseInfoModel {
        #region Fields

        /// <summary>
        /// Set to true only for the body of Update. While it is true, DataPropertyChanged leaves
        /// IsDirty alone, and the order handlers do not copy guest count or tables from the order.
        /// Without it, loading from the service would mark the model dirty and let the order's
        /// tables override ReservedTables.
        /// </summary>
        private bool isUpdating;

        /// <summary>
        /// Audit values that are not exposed. Update loads them from the entity and SetModifiedBy
        /// overwrites them. SaveChanges copies all four into the builder, so they travel with the
        /// next save.
        /// </summary>
        private DateTime created;
        private IUser createdBy;
        private DateTime modified;
        private IUser modifiedBy;

        #endregion

        #region Static

        /// <summary>
        /// Static and built once, so every instance shares one set of dependency rules. Each
        /// instance joins it through StartTracking in the constructor.
        /// </summary>
        private static readonly DependenciesTracker<ReserveModel> Tracker;

        #region Paths

        /// <summary>
        /// These paths get their own PathDataChanged handlers in addition to the tracker rules,
        /// because their reactions set writable properties instead of computing a read-only value.
        /// </summary>
        private static readonly ObjectPath.Path PathToOrderTables;
        private static readonly ObjectPath.Path PathToCustomerIsDirty;
        private static readonly ObjectPath.Path PathToCustomerPhoneEditValue;

        #endregion

        #region Dependency Properties

        /// <summary>
        /// Registration must come first. The tracker rules and the paths below refer to the
        /// registered properties and keys, which are still null before their Register call runs.
        /// </summary>
        static ReserveModel() {
            #region Registration

            // Empty string is the default, and values pass through the shared string coerce
            // helper. The change callback only marks the model dirty.
            ActivityTypeProperty = Register<string>(o => o.ActivityType,
                                                      string.Empty,
                                                      ActivityTypeChanged_UpdateCache,
                                                      EmptyAndNullStringsAreEqualCoerceValueHelper.CoerceString);

            // NotArrived is the default. The cause is shown only when Status is Closed, as
            // CalculateStatusAdditionalStringView shows.
            CancelCauseProperty = Register<ReserveCancelCause>(o => o.CancelCause,
                                                               ReserveCancelCause.NotArrived,
                                                               CancelCauseChanged_UpdateCache);

            CommentsProperty = Register<string>(o => o.Comments,
                                                string.Empty,
                                                CommentsChanged_UpdateCache,
                                                EmptyAndNullStringsAreEqualCoerceValueHelper.CoerceString);

            // The default is DateTime.MinValue until Update or the UI sets a real start.
            // TimeBeforeStart, IntersectionInfo and the order pricing time in SaveChanges all read
            // it.
            DateTimeProperty = Register<DateTime>(o => o.DateTime,
                                                  DateTime.MinValue,
                                                  DateTimeChanged_UpdateCache);

            DurationProperty = Register<TimeSpan>(o => o.Duration,
                                                  TimeSpan.Zero,
                                                  DurationChanged_UpdateCache);

            GuestComingTimeProperty = Register<DateTime?>(o => o.GuestComingTime,
                                                          null,
                                                          GuestComingTimeChanged_UpdateCache);

            GuestCountProperty = Register<int>(o => o.GuestCount,
                                               0,
                                               GuestCountChanged_UpdateCache);

            GuestGoOutTimeProperty = Register<DateTime?>(o => o.GuestGoOutTime,
                                                         null,
                                                         GuestGoOutTimeChanged_UpdateCache);

            // No change callback is given, so switching IsNew does not mark the model dirty. The
            // same holds for IsReserveRestored and TrackIntersection below.
            IsNewProperty = Register<bool>(o => o.IsNew, false);

            // Read-only properties are registered with a private key. Only this class can set
            // them, through the key, while the public DependencyProperty stays bindable.
            IsDirtyPropertyKey = RegisterReadOnly<bool>(o => o.IsDirty, false);
            IsDirtyProperty = IsDirtyPropertyKey.DependencyProperty;

            IsReserveRestoredProperty = Register<bool>(o => o.IsReserveRestored, false);

            IsGuestLatePropertyKey = RegisterReadOnly<bool>(o => o.IsGuestLate, false);
            IsGuestLateProperty = IsGuestLatePropertyKey.DependencyProperty;

            IsValidInputPropertyKey = RegisterReadOnly<bool>(o => o.IsValidInput, false);
            IsValidInputProperty = IsValidInputPropertyKey.DependencyProperty;

            // No default is passed here, unlike the other validation flags. The tracker fills in
            // the value.
            IsValidPhonePropertyKey = RegisterReadOnly<bool>(o => o.IsValidPhone);
            IsValidPhoneProperty = IsValidPhonePropertyKey.DependencyProperty;

            IsValidTablesPropertyKey = RegisterReadOnly<bool>(o => o.IsValidTables, false);
            IsValidTablesProperty = IsValidTablesPropertyKey.DependencyProperty;

            NumberProperty = Register<int>(o => o.Number,
                                           0, NumberChanged_UpdateCache);

            // Update sets HasOrder from the entity's OrderId alone. It can be true while Order is
            // null, and CorruptedByCashCleaning looks for exactly that case.
            HasOrderPropertyKey = RegisterReadOnly<bool>(o => o.HasOrder);
            HasOrderProperty = HasOrderPropertyKey.DependencyProperty;

            OrderNumberPropertyKey = RegisterReadOnly<int?>(o => o.OrderNumber);
            OrderNumberProperty = OrderNumberPropertyKey.DependencyProperty;

            // The callback routes to OrderPropertyChanged. That method marks the model dirty and,
            // outside Update, copies the order's guest count and tables.
            OrderProperty = Register<IOpenedOrderInfoModel>(o => o.Order, OrderChanged_UpdateCache);

            StatusProperty = Register<ReserveStatus>(o => o.Status,
                                                     ReserveStatus.New,
                                                     StatusChanged_UpdateCache);

            // New reserves get a reminder by default. Update then takes the entity's value.
            ShouldRemindProperty = Register<bool>(o => o.ShouldRemind,
                                                  true,
                                                  ShouldRemindChanged_UpdateCache);

            // The default is EnoughTime, the quietest state, until the tracker first computes it
            // from TimeBeforeStart.
            TimeStatusPropertyKey = RegisterReadOnly<ReserveTimeStatus>(o => o.TimeStatus,
                                                                        ReserveTimeStatus.EnoughTime);

            TimeStatusProperty = TimeStatusPropertyKey.DependencyProperty;

            // Off by default. While it is false, CalculateIntersectionInfo returns null without
            // asking the reserve service.
            TrackIntersectionProperty = Register<bool>(o => o.TrackIntersection,
                                                       false);

            TypeProperty = Register<ReserveType>(o => o.Type,
                                                 ReserveType.Reserve,
                                                 TypeChanged_UpdateCache);

            CanDeletePropertyKey = RegisterReadOnly<bool>(o => o.CanDelete,
                                                          false);
            CanDeleteProperty = CanDeletePropertyKey.DependencyProperty;

            CorruptedByCashCleaningPropertyKey = RegisterReadOnly<bool>(o => o.CorruptedByCashCleaning,
                                                                        false);
            CorruptedByCashCleaningProperty = CorruptedByCashCleaningPropertyKey.DependencyProperty;

            IntersectionInfoPropertyKey = RegisterReadOnly<IReservesIntersectionInfoModel>(o => o.IntersectionInfo);
            IntersectionInfoProperty = IntersectionInfoPropertyKey.DependencyProperty;

            LateLengthPropertyKey = RegisterReadOnly<TimeSpan>(o => o.LateLength, TimeSpan.Zero);
            LateLengthProperty = LateLengthPropertyKey.DependencyProperty;

            LateLengthStringPropertyKey = RegisterReadOnly<string>(o => o.LateLengthString, string.Empty);
            LateLengthStringProperty = LateLengthStringPropertyKey.DependencyProperty;

            ReserveTypeStatusStringPropertyKey = RegisterReadOnly<string>(o => o.ReserveTypeStatusString,
                                                                          string.Empty);
            ReserveTypeStatusStringProperty = ReserveTypeStatusStringPropertyKey.DependencyProperty;

            LastModifiedPropertyKey = RegisterReadOnly<DateTime>(o => o.LastModified, DateTime.MinValue);
            LastModifiedProperty = LastModifiedPropertyKey.DependencyProperty;

            ClientStringViewPropertyKey = RegisterReadOnly<string>(o => o.ClientStringView, string.Empty);
            ClientStringViewProperty = ClientStringViewPropertyKey.DependencyProperty;

            StatusMainStringViewPropertyKey = RegisterReadOnly<string>(o => o.StatusMainStringView, string.Empty);
            StatusMainStringViewProperty = StatusMainStringViewPropertyKey.DependencyProperty;

            StatusAdditionalStringViewPropertyKey = RegisterReadOnly<string>(o => o.StatusAdditionalStringView,
                                                                             string.Empty);
            StatusAdditionalStringViewProperty = StatusAdditionalStringViewPropertyKey.DependencyProperty;

            ShowAdditionalStatusInfoPropertyKey = RegisterReadOnly<bool>(o => o.ShowAdditionalStatusInfo);
            ShowAdditionalStatusInfoProperty = ShowAdditionalStatusInfoPropertyKey.DependencyProperty;

            PhoneProperty = Register<string>(o => o.Phone,
                                             string.Empty,
                                             PhoneChanged_UpdateCache);

            EmailProperty = Register<string>(o => o.Email,
                                             string.Empty,
                                             EmailChanged_UpdateCache);

            TimeBeforeStartPropertyKey = RegisterReadOnly<TimeSpan>(o => o.TimeBeforeStart);
            TimeBeforeStartProperty = TimeBeforeStartPropertyKey.DependencyProperty;

            BusyTablePropertyKey = RegisterReadOnly<ITableModel>(o => o.BusyTable);
            BusyTableProperty = BusyTablePropertyKey.DependencyProperty;

            #endregion

            #region Tracking paths

            // Base paths for the tracker. Each is later combined with a child property, so a
            // change inside the customer, the order or any table also triggers recalculation, not
            // only a swap of the object itself.
            ObjectPath.LinearPath customerPath = ObjectPath.Create<ReserveModel>(r => r.Customer);
            ObjectPath.LinearPath orderPath = OrderProperty.CreatePath();

            ObjectPath.LinearPath tablesPath = ObjectPath.Create<ReserveModel>(r => r.Tables);

            #endregion

            #region Dependencies

            // Each AddDependency names a read-only target, how to compute it, and the properties
            // or paths it is recomputed from. Derived values feed each other. For example, with
            // DateTime 19:00 and current time 19:25, TimeBeforeStart is −25 min. LateLength
            // becomes 25 min and LateLengthString formats it. TimeStatus becomes Overtime, and if
            // Status is New, IsGuestLate becomes true. StatusMainStringView then picks the late
            // template.
            Tracker = new DependenciesTracker<ReserveModel>()

                .AddDependency(ClientStringViewPropertyKey,
                               r => r.CalculateClientStringView(),
                               PhoneProperty,

                               customerPath.Combine(CustomerModel.SurnameProperty),
                               customerPath.Combine(CustomerModel.NameProperty),
                               customerPath.Combine(CustomerModel.CardNumberProperty))

                .AddDependency(ReserveTypeStatusStringPropertyKey,
                               r => r.CalculateReserveTypeStatusString(),
                               TypeProperty,
                               StatusProperty)

                .AddDependency(LateLengthStringPropertyKey,
                               r => r.LateLength.ToHourMinutesFormattedString(),
                               LateLengthProperty)

                .AddDependency(StatusMainStringViewPropertyKey,
                               r => r.CalculateStatusMainStringView(),
                               ReserveTypeStatusStringProperty, TypeProperty, StatusProperty, CancelCauseProperty,
                               TimeStatusProperty, LateLengthProperty,
                               orderPath.Combine(OpenedOrderInfoModel.TotalSumProperty),
                               orderPath.Combine(OpenedOrderInfoModel.PrepaySumProperty))

                .AddDependency(StatusAdditionalStringViewPropertyKey,
                               r => r.CalculateStatusAdditionalStringView(),
                               StatusProperty, CancelCauseProperty)

                .AddDependency(ShowAdditionalStatusInfoPropertyKey,
                               r => !r.StatusAdditionalStringView.IsNullOrEmpty(),
                               StatusAdditionalStringViewProperty)

                .AddDependency(IsGuestLatePropertyKey,
                               i => i.CalculateIsGuestLate(),
                               StatusProperty, TimeStatusProperty)

                .AddDependency(IsValidTablesPropertyKey,
                               r => r.Tables.Any(),
                               tablesPath)

                .AddDependency(CanDeletePropertyKey,
                               r => r.Order == null || r.Order.CanDelete,
                               orderPath.Combine(OpenedOrderInfoModel.CanDeleteProperty))

                .AddDependency(CorruptedByCashCleaningPropertyKey,
                               r => r.CalculateCorruptionFlag(),
                               TypeProperty, OrderProperty, HasOrderProperty, StatusProperty)

                .AddDependency(IntersectionInfoPropertyKey,
                               r => r.CalculateIntersectionInfo(),
                         TrackIntersectionProperty, tablesPath, StatusProperty, DateTimeProperty, DurationProperty)

                .AddDependency(TimeBeforeStartPropertyKey,
                               r => r.CalculateTimeBeforeStart(),
                               DateTimeProperty,
                               ObjectPath.Create<ReserveModel>(_ => ModelFactory.CurrentTime)
                                         .Combine(CurrentTimeModel.CurrentTimeProperty))

                .AddDependency(LateLengthPropertyKey,
                               r => r.TimeBeforeStart <= TimeSpan.Zero ? -r.TimeBeforeStart : TimeSpan.Zero,
                               TimeBeforeStartProperty)

                .AddDependency(TimeStatusPropertyKey,
                               r => r.CalculateTimeStatus(),
                               TimeBeforeStartProperty, TypeProperty,
                               ObjectPath.Create<ReserveModel>(_ => ModelFactory.CafeSetup)
                                         .Combine(CafeSetupModel.ReserveTablePrepareTimeProperty))

                .AddDependency(IsValidInputPropertyKey,
                               r => r.CalculateIsValidInput(),
                               IsValidTablesProperty,
                               IsValidPhoneProperty,

                               customerPath.Combine(CustomerModel.IsValidInputProperty))

                .AddDependency(IsValidPhonePropertyKey,
                               CalculateIsValidPhone,
                               PhoneProperty, customerPath.Combine(CustomerModel.PhoneEditValueProperty))

                .AddDependency(BusyTablePropertyKey,
                               r => r.Tables.FirstOrDefault(t => t.Order != null),
                               tablesPath.Combine(TableModel.OrderProperty))

                .AddDependency(OrderNumberPropertyKey,
                               model => model.CalculateOrderNumber(), 
                               OrderProperty, HasOrderProperty);

            #endregion

            #region Additional path change handling

            // Tables:
            PathToOrderTables = orderPath.Combine<IOpenedOrderInfoModel>(o => o.Tables);
            // When the order, or the order's table list, changes, the reserve's Tables are
            // replaced with the order's tables.
            PathToOrderTables.PathDataChanged += OrderOrOrderTablesChanged;

            // Customer IsDirty:
            PathToCustomerIsDirty = customerPath.Combine(CustomerModel.IsDirtyProperty);
            // The handler only ORs the customer's dirty flag in. A customer that becomes clean
            // again does not clear the reserve's IsDirty.
            PathToCustomerIsDirty.PathDataChanged += PathToCustomerIsDirty_PathDataChanged;

            // Phone is required for new customer - should contain initial value
            PathToCustomerPhoneEditValue = customerPath.Combine(CustomerModel.PhoneEditValueProperty);
            // Keeps the reserve's Phone equal to what is typed for a new customer, so phone
            // validation and saving see it.
            PathToCustomerPhoneEditValue.PathDataChanged += OnCustomerPhoneEditValuePropertyChanged;

            #endregion
        }

        /// <summary>
        /// Called from the orders collection subscription in the constructor. It covers orders that
        /// open or close without any change to this reserve's own properties.
        /// </summary>
        private void RecalculateOrderNumber() {
            OrderNumber = CalculateOrderNumber();
        }

        /// <summary>
        /// Number resolution order: the attached Order's number first. Without an attached Order,
        /// it looks up the reserve entity's OrderId among opened orders and then among closed ones.
        /// Example: a closed reserve has Order set to null by UpdateOrder but keeps its OrderId, so
        /// its number comes from the closed orders. The result is null when BaseReserve is not an
        /// IReserve, OrderId is empty, or neither list finds the order.
        /// </summary>
        private int? CalculateOrderNumber() {
            if (Order == null && BaseReserve is IReserve reserve && reserve.OrderId != Guid.Empty) {
                IOrderInfoModel openOrder  = ModelFactory.AllOrders.TryGetOpenedOrderInfoById(reserve.OrderId);
                return openOrder == null ? ModelFactory.AllOrders.GetClosedOrderById(reserve.OrderId)?.Number : openOrder.Number;
            }

            // A null Order yields null through the conditional access.
            return ((IOrderInfoModel)Order)?.Number;
        }

        /// <summary>
        /// The phone counts as valid if either the reserve's Phone or the customer's PhoneEditValue
        /// passes PhoneUtils.Validate. Validation uses the current UI culture name, the customer's
        /// city code and the configured country code. Empty strings are skipped before Validate is
        /// called. The method is static so it can be handed to the tracker as a delegate that
        /// receives the instance.
        /// </summary>
        private static bool CalculateIsValidPhone(ReserveModel reserveModel) {
            var name = Localizer.Culture.Name;
            var cityPhoneCode = reserveModel.CityPhoneCode;
            var countryPhoneCode = Services.Config.CafeSetup.Instance.CountryPhoneCode;
            return ((!string.IsNullOrEmpty(reserveModel.Phone) &&
                     PhoneUtils.Validate(reserveModel.Phone, name, cityPhoneCode, countryPhoneCode)) ||
                    (!string.IsNullOrEmpty(reserveModel.Customer.PhoneEditValue)) &&
                    PhoneUtils.Validate(reserveModel.Customer.PhoneEditValue, name, cityPhoneCode, countryPhoneCode));
        }
        #region IsNew or phone editor links to customer phone edit value?

        /// <summary>
        /// The only reaction is to raise the reserve's IsDirty. Clearing it happens only in Update
        /// and SaveChanges. This path does not check isUpdating.
        /// </summary>
        private static void PathToCustomerIsDirty_PathDataChanged(ObjectPath.Path path, DependencyObject dependencyObject) {
            ReserveModel reserve = (ReserveModel)dependencyObject;

            reserve.IsDirty |= reserve.Customer.IsDirty;
        }

        /// <summary>
        /// The copy applies only to a new customer. For an existing customer, the reserve keeps its
        /// own Phone. The assignment goes through PhoneChanged_UpdateCache, so the reserve becomes
        /// dirty unless an Update is running.
        /// </summary>
        private static void OnCustomerPhoneEditValuePropertyChanged(ObjectPath.Path path, DependencyObject dependencyObject) {
            ReserveModel reserve = (ReserveModel)dependencyObject;

            // Phone is required for new customer
            if (reserve.Customer.IsNew)
            {
                reserve.Phone = reserve.Customer.PhoneEditValue;
            }
        }

        #endregion

        #endregion

        #endregion

        #region Properties

        /// <summary>
        /// The constructor does not set it; Update or SaveChanges assigns it. SaveChanges,
        /// UpdateLastModified and the lockable methods read it, so an Update must come first.
        /// </summary>
        public IReserveEntity BaseReserve { get; private set; }
        public Guid Id { get; }

        /// <summary>
        /// Registered with AddDisposable, so the customer model is disposed together with this
        /// reserve.
        /// </summary>
        public ICustomerModel Customer { get; }

        /// <summary>
        /// Every change goes through TablesPropertyChanged. Update fills it from ReservedTables,
        /// and the order handlers fill it from the order's tables.
        /// </summary>
        public EntityObservableSet<ITableModel> Tables { get; }

        public bool IsReadOnly => false;

        /// <summary>
        /// Read only in SaveChanges, where it is passed to the order's MoveToTables.
        /// </summary>
        public Dictionary<IProduct, (IRestaurantSection, IReadOnlyList<IRestaurantSection>)> CookingPlaceDictionary { get; set; }

        /// <summary>
        /// Stamps the modifier, and also the creator when the reserve is new. It then sets IsDirty,
        /// so the next SaveChanges does not skip. A null user throws before any field changes.
        /// </summary>
        public void SetModifiedBy(IUser user, DateTime date) {
            if (user == null) {
                throw new ArgumentNullException(nameof(user));
            }

            if (IsNew) {
                created = date;
                createdBy = user;
            }

            modified = date;
            modifiedBy = user;

            IsDirty = true;
        }

        /// <summary>
        /// True in the two most urgent time states: past the start, or within the table preparation
        /// time.
        /// </summary>
        public bool RemindTimeComes => TimeStatus.In(ReserveTimeStatus.Overtime, ReserveTimeStatus.TimeToPrepareTable);

        /// <summary>
        /// Locking is handed to the stored entity, so Update must have set BaseReserve before these
        /// calls.
        /// </summary>
        public ISynchronizedFrontEntity AsSynchronizedLockable() {
            return BaseReserve.AsSynchronizedLockable();
        }

        public IFriendlyLockable AsFriendlyLockable() {
            return BaseReserve.AsFriendlyLockable();
        }

        public IEnumerable<ILockable> GetDependents() {
            // The cast requires the entity to implement ILockableWithDependents.
            return ((ILockableWithDependents)BaseReserve).GetDependents();
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Construction order matters. Customer must exist before the customer paths start
        /// tracking. Tables must be subscribed before anything fills it. The orders subscription is
        /// registered with AddDisposable, so it ends when the model is disposed.
        /// </summary>
        public ReserveModel(Guid id, ICustomerEntity customer) {
            if (customer == null) {
                throw new ArgumentNullException(nameof(customer));
            }

            Id = id;

            Customer = AddDisposable(ModelFactory.CreateCustomerModel(customer, Services.Config.CorporatedProps.PersonalDataProcessingSettings));

            Tables = new EntityObservableSet<ITableModel>();
            Tables.CollectionChanged += TablesPropertyChanged;

            // Tracking:
            StartTracking(Tracker);
            StartTracking(PathToOrderTables);

            StartTracking(PathToCustomerIsDirty);
            StartTracking(PathToCustomerPhoneEditValue);

            // OrderNumber tracking:
            var openOrders = ModelFactory.AllOrders.OpenedOrders.CreateObservableForCollectionChanged();
            var closedOrders = ModelFactory.AllOrders.ClosedOrders.CreateObservableForCollectionChanged();

            // Open and closed order collection changes are merged and observed on the dispatcher,
            // so OrderNumber is set on the dispatcher thread.
            AddDisposable(openOrders.Merge(closedOrders).ObserveOnDispatcher().Subscribe(_ => RecalculateOrderNumber()));
        }

        #endregion

        #region Logic

        /// <summary>
        /// Skipped during Update, which sets Tables from ReservedTables itself. Also skipped while
        /// the order is updating, so a half-applied order table list is not copied. A null Order
        /// leaves Tables as it is.
        /// </summary>
        private static void OrderOrOrderTablesChanged(ObjectPath.Path path, DependencyObject dependencyobject) {
            var model = (ReserveModel)dependencyobject;

            if (model.isUpdating) {
                return;
            }
            
            if (model.Order != null && !model.Order.IsUpdating) {
                model.Tables.Set(model.Order.Tables);
            }
        }

        #region Calculation

        #region Validation

        /// <summary>
        /// All three flags must hold. The tracker recomputes the result when any of them or the
        /// customer's IsValidInput changes.
        /// </summary>
        private bool CalculateIsValidInput() {
            return IsValidTables && Customer.IsValidInput && IsValidPhone;
        }


        #endregion

        /// <summary>
        /// Output is the customer's name with surname on the first line, then the localized phone
        /// text. The card number goes on a third line only if it has non-whitespace text. Example:
        /// without a card number, the result has two lines.
        /// </summary>
        private string CalculateClientStringView() {
            var builder = new StringBuilder();

            builder
                .AppendLine(Customer.NameWithSurnameStringView)
                .AppendFormat(BrdLocalResources.PhoneFormatString, Phone);

            if (!Customer.CardNumber.IsNullOrWhiteSpace()) {
                builder.AppendLine().Append(Customer.CardNumber);
            }

            return builder.ToString();
        }

        /// <summary>
        /// Eating has separate texts for banquets and plain reserves. Statuses not listed give an
        /// empty string.
        /// </summary>
        private string CalculateReserveTypeStatusString() {
            switch (Status) {
                case ReserveStatus.New:
                    return BrdLocalResources.StatusNew;

                case ReserveStatus.Eating:
                    return Type == ReserveType.Banquet
                               ? BrdLocalResources.BanquetStatusEating
                               : BrdLocalResources.ReserveStatusEating;

                case ReserveStatus.Closed:
                    return BrdLocalResources.StatusClosed;

                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Only a reserve still in New can be late. An Eating banquet in Overtime is not.
        /// </summary>
        private bool CalculateIsGuestLate() {
            return TimeStatus == ReserveTimeStatus.Overtime && Status == ReserveStatus.New;
        }

        /// <summary>
        /// Checks run in priority order. First, Closed with cause Left gives the guest-left text,
        /// with the banquet text for any type other than Reserve. Next, a New reserve that is short
        /// of time gets a time warning. Otherwise the type/status text is shown, and with an order
        /// the total follows on a new line. A positive prepay is added on a third line in
        /// parentheses. Example: prepay 0 shows two lines; prepay above zero shows three.
        /// </summary>
        private string CalculateStatusMainStringView() {
            if (Status == ReserveStatus.Closed && CancelCause == ReserveCancelCause.Left) {
                return Type != ReserveType.Reserve ? BrdLocalResources.BanquetGuestLeft : BrdLocalResources.ReserveGuestLeft;
            }

            if (Status == ReserveStatus.New && TimeStatus != ReserveTimeStatus.EnoughTime) {
                switch (TimeStatus) {
                    case ReserveTimeStatus.NotMuchTime:
                        return BrdLocalResources.TimeIsComing;

                    case ReserveTimeStatus.TimeToPrepareTable:
                        return BrdLocalResources.TimeToPrepareTable;

                    case ReserveTimeStatus.Overtime:
                        return string.Format(BrdLocalResources.GuestsLateNotificationTemplate, LateLengthString);
                }
            }

            if (Order == null) {
                return ReserveTypeStatusString;
            }

            var prepaySum = Order.PrepaySum;

            if (prepaySum <= decimal.Zero) {
                return ReserveTypeStatusString + Environment.NewLine + Order.TotalSum.MoneyToString();
            } else {
                return $"{ReserveTypeStatusString}{Environment.NewLine}{Order.TotalSum.MoneyToString()}{Environment.NewLine}({prepaySum.MoneyToString()})";
            }
        }

        /// <summary>
        /// Only closed reserves get extra text. Left gives empty because the main string already
        /// says the guest left. The other causes give text in parentheses, and
        /// ShowAdditionalStatusInfo turns on when the text is not empty.
        /// </summary>
        private string CalculateStatusAdditionalStringView() {
            if (Status != ReserveStatus.Closed) {
                return string.Empty;
            }

            switch (CancelCause)
            {
                case ReserveCancelCause.Left:
                    return string.Empty;

                case ReserveCancelCause.NotArrived:
                    return $"({BrdLocalResources.GuestNotArrived})";

                case ReserveCancelCause.Refused:
                    return $"({BrdLocalResources.GuestRefused})";

                case ReserveCancelCause.Other:
                    return $"({BrdLocalResources.OtherReserveCancelCause})";

                default:
                    return string.Empty;
            }
        }

        #endregion

        #region Update From Service

        /// <summary>
        /// Loads an entity for the same Id. A null entity or a different Id throws before anything
        /// changes.
        /// </summary>
        internal void Update(IReserveEntity reserve) {
            if (reserve == null) {
                throw new ArgumentNullException(nameof(reserve));
            }

            if (reserve.Id != Id) {
                throw new ArgumentException("Wrong cash server reserve id.");
            }

            BaseReserve = reserve;

            // The old values are compared before the copy, so Status and CancelCause are assigned
            // below only when they really differ.
            var statusChanged = Status != reserve.Status;
            var cancelCauseChanged = CancelCause != reserve.CancelCause;

            // The flag is reset in finally, so an exception during the copy does not leave the
            // model ignoring later edits.
            isUpdating = true;
            try {
                // Suspends this instance's tracker rules while fields are copied one by one.
                // Status and CancelCause are assigned after the using block, outside the
                // suspension.
                using (Tracker.WithoutTrackingOf(this)) {
                    // Taken from the entity's OrderId only. Whether the order is open is decided
                    // separately in UpdateOrder.
                    HasOrder = BaseReserve.OrderId != Guid.Empty;
                    Type = reserve.IsBanquet ? ReserveType.Banquet : ReserveType.Reserve;
                    DateTime = reserve.DateTime;
                    ActivityType = reserve.ActivityType;
                    Duration = reserve.Duration;
                    Number = reserve.Number;

                    // Reads BaseReserve.Modified, so it must follow the assignment of BaseReserve
                    // above.
                    UpdateLastModified();

                    GuestCount = reserve.GuestsCount;
                    ShouldRemind = reserve.ShouldRemind;
                    Comments = reserve.Comment;
                    GuestComingTime = reserve.GuestComing;
                    GuestGoOutTime = reserve.GuestGoOut;

                    // An empty entity value falls back to the customer's main email or phone.
                    // Example: an entity Phone of "" with a customer main phone set gives the main
                    // phone number. With no main phone, the entity's own value is kept.
                    Email = string.IsNullOrEmpty(reserve.Email) && Customer.MainEmail != null ? Customer.MainEmail.Email : reserve.Email;
                    Phone = string.IsNullOrEmpty(reserve.Phone) && Customer.MainPhone != null ? Customer.MainPhone.Number : reserve.Phone;

                    // store Created, By, Modified, By to save later:
                    created = reserve.Created;
                    createdBy = reserve.CreatedBy;
                    modified = reserve.Modified;
                    modifiedBy = reserve.ModifiedBy;

                    // Setting Order here runs OrderPropertyChanged, which returns early because
                    // isUpdating is true. The order's guest count and tables are therefore not
                    // applied; Tables is filled from ReservedTables next.
                    UpdateOrder(reserve);

                    // A null table list clears the set instead of leaving the previous tables.
                    if (reserve.ReservedTables == null) {
                        Tables.Clear();
                    }
                    else {
                        // Each reserved table entity is mapped to its table model through
                        // ModelFactory.GetTable.
                        Tables.Set(reserve.ReservedTables.Select(ModelFactory.GetTable));
                    }
                }

                if (statusChanged) {
                    Status = reserve.Status;
                }

                if (cancelCauseChanged) {
                    CancelCause = reserve.CancelCause;
                }
            }
            finally {
                isUpdating = false;
            }
            

            // Set after the try/finally, so it is reached only when the load succeeded. It also
            // clears any dirtiness raised by the customer path handler during the load.
            IsDirty = false;
        }

        internal void UpdateCustomer(ICustomerEntity customerEntity) {
            if (customerEntity == null) {
                throw new ArgumentNullException(nameof(customerEntity));
            }

            // Only the customer model is refreshed. The reserve's own Phone and Email are not
            // reloaded from the new customer data here.
            Customer.Update(customerEntity);
        }

        private void UpdateLastModified() {
            LastModified = BaseReserve.Modified;
        }

        /// <summary>
        /// Thresholds are checked from nearest to farthest. Example: with a preparation time of 15
        /// min and a warning time of 60 min, 10 min left gives TimeToPrepareTable, 40 min gives
        /// NotMuchTime, 90 min gives EnoughTime, and 0 or less gives Overtime. If the preparation
        /// time exceeds the warning time, NotMuchTime never occurs.
        /// </summary>
        private ReserveTimeStatus CalculateTimeStatus() {
            if (TimeBeforeStart <= TimeSpan.Zero) {
                return ReserveTimeStatus.Overtime;
            }

            if (TimeBeforeStart <= ModelFactory.CafeSetup.ReserveTablePrepareTime) {
                return ReserveTimeStatus.TimeToPrepareTable;
            }

            // Plain reserves use the reserve warning constant. Every other type uses the banquet
            // constant.
            var reserveWarningTime = Type == ReserveType.Reserve ? CommonConstants.ReserveWarningTime : CommonConstants.BanquetWarningTime;

            if (TimeBeforeStart <= reserveWarningTime) {
                return ReserveTimeStatus.NotMuchTime;
            }

            return ReserveTimeStatus.EnoughTime;
        }

        /// <summary>
        /// An order is attached only when the reserve is not Closed, has an OrderId, the entity is
        /// found among front entities, and its status is open. AddOrUpdateOrder also registers it
        /// with the shared order list. In every other case Order becomes null.
        /// </summary>
        private void UpdateOrder(IReserve reserve) {
            if (reserve.Status != ReserveStatus.Closed && reserve.OrderId != Guid.Empty) {
                var orderEntity = Services.FrontEntities.TryGet<IBaseOrderEntity>(reserve.OrderId);

                if (orderEntity != null && orderEntity.Status.IsOpenStatus()) {
                    Order = ModelFactory.AllOrders.AddOrUpdateOrder(orderEntity);
                    return;
                }
            }

            Order = null;
        }

        #endregion

        #region Actions

        /// <summary>
        /// A normal reserve ends when the guests come (Closed with Left). A banquet becomes
        /// Eating instead.
        /// </summary>
        public void GuestCame() {
            // The local clock is used here, not ModelFactory.CurrentTime. Each assignment below
            // runs its change callback, so the model becomes dirty and SaveChanges picks the
            // change up.
            GuestComingTime = DateTime.Now;
            if (Type != ReserveType.Reserve) {
                Status = ReserveStatus.Eating;
            }
            else {
                Status = ReserveStatus.Closed;
                CancelCause = ReserveCancelCause.Left;
            }
        }

        /// <summary>
        /// Only an Eating banquet can go back to New. Any other type or status throws.
        /// </summary>
        public void CancelBanquetStart() {
            if (Type != ReserveType.Banquet) {
                throw new InvalidOperationException("Only banquet start can be cancelled");
            }

            if (Status != ReserveStatus.Eating) {
                throw new InvalidOperationException($"Cannot cancel start of banquet in status {Status}");
            }

            // Clearing the coming time undoes what GuestCame recorded for the banquet.
            GuestComingTime = null;
            Status = ReserveStatus.New;
        }

        /// <summary>
        /// The order info is looked up among opened orders only, so it can be null. Setting Order
        /// runs OrderPropertyChanged, which takes the order's initial guest count and tables when
        /// found. The order is then linked back to this reserve under the caller's lock token.
        /// </summary>
        public void ConvertToBanquet(IOrderModel order, ILockedObjectsToken token) {
            Type = ReserveType.Banquet;
            Order = ModelFactory.AllOrders.TryGetOpenedOrderInfoById(order.Id);
            order.SetReserveId(Id, token);
        }

        /// <summary>
        /// Nothing is removed here. The reserve is marked Closed with the given cause and the order
        /// is detached. SaveChanges persists it, and it fires ReserveClosed only when the cause is
        /// not Left.
        /// </summary>
        public void Delete(ReserveCancelCause cause) {
            Status = ReserveStatus.Closed;
            CancelCause = cause;
            Order = null;
        }

        #endregion

        /// <summary>
        /// Marks the model dirty first, even if the rest is skipped. Outside Update, a new order
        /// imposes its initial guest count and its tables on the reserve.
        /// </summary>
        private void OrderPropertyChanged() {
            DataPropertyChanged();

            if (isUpdating) {
                return;
            }

            if (Order != null) {
                GuestCount = Order.InitialGuestCount;
                Tables.Set(Order.Tables);
            }
        }

        /// <summary>
        /// Dirtiness is suppressed during Update, but nearest reserves are refreshed on every table
        /// change, including during a load.
        /// </summary>
        private void TablesPropertyChanged(object sender, NotifyCollectionChangedEventArgs e) {
            DataPropertyChanged();

            ModelFactory.UpdateNearestReserves(); 
        }

        #endregion

        #region IDisposable Members - protected override void DisposeCore() -

        /// <summary>
        /// Base disposal runs first and disposes the registered customer and subscriptions.
        /// Clearing Order then still runs OrderPropertyChanged.
        /// </summary>
        protected override void DisposeCore() {
            base.DisposeCore();

            Order = null;
            Tables.CollectionChanged -= TablesPropertyChanged;
        }

        #endregion

        /// <summary>
        /// The customer's city code, used by CalculateIsValidPhone.
        /// </summary>
        public string CityPhoneCode => Customer.CityPhoneCode;

        #region Activity Log

        /// <summary>
        /// Format "Reserve #{Number}, id={Id}, {Status}", shown in the action log and in the
        /// debugger.
        /// </summary>
        public string ToActionLogString() {
            return string.Format("Reserve #{0}, id={1}, {2}", Number, Id, Status);
        }

        #endregion

        #region Saving Logic

        /// <summary>
        /// The lock check comes first, so an unlocked reserve throws from VerifyLock even when
        /// there is nothing to save. An existing reserve that is not dirty is skipped.
        /// </summary>
        public void SaveChanges(ILockedObjectsToken token) {
            token.VerifyLock(this);

            if (!IsNew && !IsDirty) {
                return;
            }

            // store previous status to determine which event fire - used for status changed
            var previousStatus = BaseReserve.Status;

            // The builder starts from the stored entity, so fields not set below keep their saved
            // values.
            var builder = BaseReserve.CreateBuilder();

            // A restored reserve first has its related order detached through the reserve service,
            // before the order id logic below.
            if (IsReserveRestored) {
                Services.Reserves.DetachRelatedOrder(builder, token);
            }

            // The two checks combine to one rule: with an Order attached, builder.OrderId always
            // becomes Order.Id. Without one, the builder keeps whatever OrderId it had. Example:
            // the builder has an empty id and the model has an Order, so the first branch sets the
            // id and the second rewrites the same value.
            if (builder.OrderId == Guid.Empty /*В резерве нет заказа к кассовом сервере*/
                && Order != null /*Есть заказ на форне*/
               ) {
                builder.OrderId = Order?.Id ?? Guid.Empty;
            }

            if (builder.OrderId != Guid.Empty && Order != null) {
                builder.OrderId = Order.Id;
            }

            builder.IsBanquet = Type == ReserveType.Banquet;

            builder.Status = Status;
            builder.CancelCause = CancelCause;
            builder.DateTime = DateTime;
            // Trimmed values are written back to the model so it shows what was saved. These
            // assignments may set IsDirty again, which is cleared further down.
            builder.ActivityType = ActivityType = ActivityType.TrimSafe();
            builder.Duration = Duration;
            builder.GuestsCount = GuestCount;
            builder.ShouldRemind = ShouldRemind;
            builder.Comment = Comments = Comments.TrimSafe();
            builder.Number = Number;
            builder.GuestComing = GuestComingTime;
            builder.GuestGoOut = GuestGoOutTime;

            // Tables are stored as their underlying table entities, not the UI models.
            builder.ReservedTables = new TablesList(Tables.Select(t => t.Table));

            builder.Phone = Phone = Phone.TrimSafe();
            builder.Email = Email = Email.TrimSafe();

            builder.Created = created;
            builder.CreatedBy = createdBy;
            builder.Modified = modified;
            builder.ModifiedBy = modifiedBy;

            // The customer is saved before its Id is read, so a new customer has a persisted
            // BaseCustomer to reference.
            Customer.SaveChanges();
            builder.CustomerId = Customer.BaseCustomer.Id;

            // The built entity replaces BaseReserve before Save, so the events and the order sync
            // below see the saved data.
            BaseReserve = builder.ToReserve();
            BaseReserve.Save(token);

            // Must run before IsNew and IsReserveRestored are cleared, because FireEvents branches
            // on both flags.
            FireEvents(previousStatus);

            IsNew = false;
            IsDirty = false;
            IsReserveRestored = false;

            // LastModified now comes from the newly built entity.
            UpdateLastModified();
            ModelFactory.UpdateNearestReserves();

            // The order sync runs only with an attached order whose entity is still found, and
            // only if its lock is obtained silently. A failed lock ends the save quietly after the
            // reserve itself is already saved.
            if (Order == null) {
                return;
            }

            var orderEntity = Services.FrontEntities.TryGet<IBaseOrderEntity>(BaseReserve.OrderId);

            if (orderEntity == null) {
                return;
            }

            using (var orderModel = ModelFactory.AllOrders.GetOrderDisposable(orderEntity)) {
                using (var lockResult = Services.Locks.GetLockSilent(token, orderModel)) {
                    if (!lockResult.IsSuccessLock) {
                        return;
                    }
                    
                    // Move order to new table
                    orderModel.MoveToTables(new TableModelsList(this.Tables), token, this.CookingPlaceDictionary);

                    // update of GuestCount of Order
                    if (Order.InitialGuestCount != GuestCount) {
                        orderModel.SetGuestCount(GuestCount, token);
                    }

                    // Обновить дату на заказе
                    if (orderModel.Builder.PricingTime != DateTime) {
                        orderModel.Builder.PricingTime = DateTime;
                        orderModel.UpdateOrderProductPredefinedPricesIfNeed();
                        orderModel.UpdateOrderProductPrices();
                        orderModel.Save(token);
                    }
                }
            }
        }

        #region Firing events depending on hints set by UI

        /// <summary>
        /// Exactly one reserve-level event is chosen. New reserves fire Created, plus any banquet
        /// event. Restored reserves fire Restored. Moving into Closed fires Closed unless the cause
        /// is Left, in which case nothing fires. Everything else fires a banquet event if one
        /// applies, otherwise Modified. Example: an existing banquet going from New to Eating fires
        /// only BanquetStarted.
        /// </summary>
        private void FireEvents(ReserveStatus previousStatus) {
            if (IsNew) {
                Services.FrontEvents.FireReserveCreated(BaseReserve);
                FireBanquetEventsIfRequired(previousStatus);
            } else if (IsReserveRestored) {
                Services.FrontEvents.FireReserveRestored(BaseReserve);
            } else if (previousStatus != ReserveStatus.Closed && Status == ReserveStatus.Closed) {
                if (CancelCause != ReserveCancelCause.Left) {
                    Services.FrontEvents.FireReserveClosed(BaseReserve);
                }
            } else if (!FireBanquetEventsIfRequired(previousStatus)) {
                Services.FrontEvents.FireReserveModified(BaseReserve);
            }
        }
        
        /// <returns><b>true</b> if some banquet-specific event is fired</returns>
        private bool FireBanquetEventsIfRequired(ReserveStatus previousStatus) {
            // Only banquets qualify. A move from New to Eating fires BanquetStarted, from Eating
            // back to New fires BanquetStartCancelled, and every other pair returns false.
            if (Type != ReserveType.Banquet) {
                return false;
            }

            switch (previousStatus) {
                case ReserveStatus.New:
                    if (Status == ReserveStatus.Eating) {
                        Services.FrontEvents.FireBanquetStarted(BaseReserve);
                        return true;
                    }
                    break;
                case ReserveStatus.Eating:
                    if (Status == ReserveStatus.New) {
                        Services.FrontEvents.FireBanquetStartCancelled(BaseReserve);
                        return true;
                    }
                    break;
            }

            return false;
        }

        #endregion
        #endregion

        #region UpdateDependenciesCaches

        /// <remarks>
        /// Для установки isDirty без подписки
        /// </remarks>
        private void DataPropertyChanged() {
            // This is the single point where edits, order changes and table changes raise IsDirty.
            // It does nothing during Update, so loading from the service keeps the model clean.
            if (isUpdating) {
                return;
            }

            IsDirty = true;
        }


        #region ActivityType

        /// <summary>
        /// Trimmed and written back in SaveChanges.
        /// </summary>
        public string ActivityType
        {
            get => (string) GetValue(ActivityTypeProperty);
            set => SetValue(ActivityTypeProperty, value);
        }

        public static readonly DependencyProperty ActivityTypeProperty;

        private static void ActivityTypeChanged_UpdateCache(ReserveModel self, DpChangedEventArgs<string> e)
        {
            self.DataPropertyChanged();
        }
        #endregion

        #region CancelCause

        /// <summary>
        /// Read together with Status: CalculateStatusMainStringView and
        /// CalculateStatusAdditionalStringView use it only for Closed reserves, and FireEvents
        /// skips the Closed event for Left.
        /// </summary>
        public ReserveCancelCause CancelCause
        {
            get => (ReserveCancelCause)GetValue(CancelCauseProperty);
            set => SetValue(CancelCauseProperty, value);
        }

        public static readonly DependencyProperty CancelCauseProperty;

        private static void
            CancelCauseChanged_UpdateCache(ReserveModel self,
                                           DpChangedEventArgs<ReserveCancelCause> e) 
        {
            self.DataPropertyChanged();
        }

        #endregion

        #region Comments

        /// <summary>
        /// Saved as the entity's Comment, trimmed on save like ActivityType.
        /// </summary>
        public string Comments {
            get => (string) GetValue(CommentsProperty);
            set => SetValue(CommentsProperty, value);
        }

        public static readonly DependencyProperty CommentsProperty;

        private static void CommentsChanged_UpdateCache(ReserveModel self, DpChangedEventArgs<string> e) {
            self.DataPropertyChanged();
        }
        #endregion

        #region DateTime

        /// <summary>
        /// Start of the reserve. It drives TimeBeforeStart, the intersection range, and the order's
        /// pricing time in SaveChanges.
        /// </summary>
        public DateTime DateTime
        {
            get => (DateTime) GetValue(DateTimeProperty);
            set => SetValue(DateTimeProperty, value);
        }

        public static readonly DependencyProperty DateTimeProperty;
        
        private static void DateTimeChanged_UpdateCache(ReserveModel self, DpChangedEventArgs<DateTime> e)
        {
            self.DataPropertyChanged();
        }
        #endregion

        #region Duration

        /// <summary>
        /// Added to DateTime to give the end of the range searched for intersections.
        /// </summary>
        public TimeSpan Duration {
            get => (TimeSpan) GetValue(DurationProperty);
            set => SetValue(DurationProperty, value);
        }

        public static readonly DependencyProperty DurationProperty;

        private static void DurationChanged_UpdateCache(ReserveModel self, DpChangedEventArgs<TimeSpan> e) {
            self.DataPropertyChanged();
        }
        #endregion

        #region GuestComingTime

        /// <summary>
        /// Set by GuestCame and cleared by CancelBanquetStart.
        /// </summary>
        public DateTime? GuestComingTime {
            get => (DateTime?) GetValue(GuestComingTimeProperty);
            set => SetValue(GuestComingTimeProperty, value);
        }

        public static readonly DependencyProperty GuestComingTimeProperty;

        private static void
            GuestComingTimeChanged_UpdateCache(ReserveModel self,
                                               DpChangedEventArgs<DateTime?> e) 
        {
            self.DataPropertyChanged();
        }

        #endregion

        #region GuestCount

        /// <summary>
        /// Copied from the order's InitialGuestCount when an order is attached outside Update.
        /// SaveChanges pushes it back to the order when the two differ.
        /// </summary>
        public int GuestCount {
            get => (int) GetValue(GuestCountProperty);
            set => SetValue(GuestCountProperty, value);
        }

        public static readonly DependencyProperty GuestCountProperty;

        private static void GuestCountChanged_UpdateCache(ReserveModel self, DpChangedEventArgs<int> e) {
            self.DataPropertyChanged();
        }
        #endregion

        #region GuestGoOutTime

        public DateTime? GuestGoOutTime {
            get => (DateTime?) GetValue(GuestGoOutTimeProperty);
            set => SetValue(GuestGoOutTimeProperty, value);
        }

        public static readonly DependencyProperty GuestGoOutTimeProperty;

        private static void
            GuestGoOutTimeChanged_UpdateCache(ReserveModel self,
                                              DpChangedEventArgs<DateTime?> e) 
        {
            self.DataPropertyChanged();
        }
        #endregion

        #region IsNew

        /// <summary>
        /// Drives the creator stamp in SaveChanges and SetModifiedBy, and the ReserveCreated event.
        /// SaveChanges clears it after the events fire.
        /// </summary>
        public bool IsNew
        {
            get => (bool) GetValue(IsNewProperty);
            set => SetValue(IsNewProperty, value);
        }

        public static readonly DependencyProperty IsNewProperty;
        #endregion

        #region IsDirty

        /// <summary>
        /// Raised by DataPropertyChanged, SetModifiedBy and the customer dirty path. Only Update
        /// and a completed SaveChanges clear it.
        /// </summary>
        public bool IsDirty
        {
            get => (bool) GetValue(IsDirtyProperty);
            private set => SetValue(IsDirtyPropertyKey, value);
        }

        private static readonly DependencyPropertyKey IsDirtyPropertyKey;
        public static readonly DependencyProperty IsDirtyProperty;
        #endregion

        #region IsReserveRestored

        /// <summary>
        /// Has no change callback, so setting it does not mark the model dirty. On save it detaches
        /// the related order and fires ReserveRestored, then it is reset.
        /// </summary>
        public bool IsReserveRestored
        {
            get => (bool) GetValue(IsReserveRestoredProperty);
            set => SetValue(IsReserveRestoredProperty, value);
        }

        public static readonly DependencyProperty IsReserveRestoredProperty;
        #endregion

        #region IsGuestLate

        /// <summary>
        /// Computed by CalculateIsGuestLate through the tracker.
        /// </summary>
        public bool IsGuestLate => (bool)GetValue(IsGuestLateProperty);

        private static readonly DependencyPropertyKey IsGuestLatePropertyKey;
        public static readonly DependencyProperty IsGuestLateProperty;
        #endregion

        #region IsValidInput

        public bool IsValidInput => (bool) GetValue(IsValidInputProperty);

        private static readonly DependencyPropertyKey IsValidInputPropertyKey;
        public static readonly DependencyProperty IsValidInputProperty;
        #endregion

        #region IsValidPhone

        /// <summary>
        /// Either the reserve's Phone or the customer's edited phone is enough; see
        /// CalculateIsValidPhone.
        /// </summary>
        public bool IsValidPhone => (bool) GetValue(IsValidPhoneProperty);

        private static readonly DependencyPropertyKey IsValidPhonePropertyKey;
        public static readonly DependencyProperty IsValidPhoneProperty;
        #endregion

        #region IsValidTables

        /// <summary>
        /// The value comes from the tracker rule r.Tables.Any(), so an empty table set makes the
        /// input invalid.
        /// </summary>
        public bool IsValidTables {
            get => (bool) GetValue(IsValidTablesProperty);
            private set => SetValue(IsValidTablesPropertyKey, value);
        }

        private static readonly DependencyPropertyKey IsValidTablesPropertyKey;
        public static readonly DependencyProperty IsValidTablesProperty;
        #endregion

        #region Number

        /// <summary>
        /// Changes mark the model dirty, and the number appears in ToActionLogString.
        /// </summary>
        public int Number {
            get => (int) GetValue(NumberProperty);
            set => SetValue(NumberProperty, value);
        }

        public static readonly DependencyProperty NumberProperty;

        private static void NumberChanged_UpdateCache(ReserveModel self, DpChangedEventArgs<int> e) {
            self.DataPropertyChanged();
        }
        #endregion

        #region HasOrder

        public bool HasOrder {
            get => (bool) GetValue(HasOrderProperty);
            private set => SetValue(HasOrderPropertyKey, value);
        }

        private static readonly DependencyPropertyKey HasOrderPropertyKey;
        public static readonly DependencyProperty HasOrderProperty;

        #endregion

        #region OrderNumber

        /// <summary>
        /// Written both by its tracker rule, when Order or HasOrder changes, and by the orders
        /// collection subscription, when orders open or close elsewhere.
        /// </summary>
        public int? OrderNumber
        {
            get => (int?)GetValue(OrderNumberProperty);
            private set => SetValue(OrderNumberPropertyKey, value);
        }

        private static readonly DependencyPropertyKey OrderNumberPropertyKey;
        public static readonly DependencyProperty OrderNumberProperty;

        #endregion

        #region Order

        /// <summary>
        /// Holds only an open order, as set by UpdateOrder, ConvertToBanquet or the UI. Delete and
        /// disposal set it to null.
        /// </summary>
        public IOpenedOrderInfoModel Order
        {
            get => (IOpenedOrderInfoModel) GetValue(OrderProperty);
            set => SetValue(OrderProperty, value);
        }

        public static readonly DependencyProperty OrderProperty;

        private static void OrderChanged_UpdateCache(ReserveModel self,
                                                     DpChangedEventArgs<IOpenedOrderInfoModel> e) 
        {
            self.OrderPropertyChanged();
        }

        #endregion

        #region Status

        /// <summary>
        /// Some checks test Status with bitwise AND against New | Eating, so they match either of
        /// those values.
        /// </summary>
        public ReserveStatus Status
        {
            get => (ReserveStatus) GetValue(StatusProperty);
            set => SetValue(StatusProperty, value);
        }

        public static readonly DependencyProperty StatusProperty;

        private static void StatusChanged_UpdateCache(ReserveModel self,
                                                      DpChangedEventArgs<ReserveStatus> e) 
        {
            self.DataPropertyChanged();
        }

        #endregion

        #region ShouldRemind

        public bool ShouldRemind {
            get => (bool) GetValue(ShouldRemindProperty);
            set => SetValue(ShouldRemindProperty, value);
        }

        public static readonly DependencyProperty ShouldRemindProperty;

        private static void ShouldRemindChanged_UpdateCache(ReserveModel self, DpChangedEventArgs<bool> e) {
            self.DataPropertyChanged();
        }
        #endregion

        #region TimeStatus

        /// <summary>
        /// Computed by CalculateTimeStatus from TimeBeforeStart, Type and the café's table
        /// preparation time.
        /// </summary>
        public ReserveTimeStatus TimeStatus => (ReserveTimeStatus) GetValue(TimeStatusProperty);

        private static readonly DependencyPropertyKey TimeStatusPropertyKey;
        public static readonly DependencyProperty TimeStatusProperty;

        #endregion

        #region TrackIntersection

        /// <summary>
        /// Turning it on makes the tracker compute IntersectionInfo, which queries the reserve
        /// service.
        /// </summary>
        public bool TrackIntersection {
            get => (bool) GetValue(TrackIntersectionProperty);
            set => SetValue(TrackIntersectionProperty, value);
        }

        public static readonly DependencyProperty TrackIntersectionProperty;
        #endregion

        #region Type

        /// <summary>
        /// Picks the Eating and guest-left texts and the warning time, and gates the banquet events
        /// and the corruption flag.
        /// </summary>
        public ReserveType Type
        {
            get => (ReserveType) GetValue(TypeProperty);
            set => SetValue(TypeProperty, value);
        }

        public static readonly DependencyProperty TypeProperty;

        private static void TypeChanged_UpdateCache(ReserveModel self, DpChangedEventArgs<ReserveType> e)
        {
            self.DataPropertyChanged();
        }

        #endregion
        
        #region Computed fields

        #region CanDelete

        /// <summary>
        /// True when no order is attached. Otherwise it mirrors the order's own CanDelete.
        /// </summary>
        public bool CanDelete {
            get => (bool) GetValue(CanDeleteProperty);
        }

        private static readonly DependencyPropertyKey CanDeletePropertyKey;
        public static readonly DependencyProperty CanDeleteProperty;
        #endregion

        #region CorruptedByCashCleaning

        /// <summary>
        /// Computed by CalculateCorruptionFlag from Type, Order, HasOrder and Status.
        /// </summary>
        public bool CorruptedByCashCleaning => (bool) GetValue(CorruptedByCashCleaningProperty);

        /// <summary>
        /// A banquet counts as corrupted when it still is New or Eating and the reserve still has
        /// an OrderId, but no open order could be loaded for it.
        /// </summary>
        private bool CalculateCorruptionFlag() {
            return Type == ReserveType.Banquet
                   && Order == null //не удалось получить заказ (в т.ч. если он operationDeleted)
                   && HasOrder //Заказ был выставлен
                   && (Status & (ReserveStatus.New | ReserveStatus.Eating)) != 0
                   ;
        }

        private static readonly DependencyPropertyKey CorruptedByCashCleaningPropertyKey;
        public static readonly DependencyProperty CorruptedByCashCleaningProperty;

        #endregion

        #region IntersectionInfo

        public IReservesIntersectionInfoModel IntersectionInfo => (IReservesIntersectionInfoModel)GetValue(IntersectionInfoProperty);

        /// <summary>
        /// Returns null unless tracking is on, there is at least one table and the status is New or
        /// Eating. The reserve's own Id is excluded from the search over the range DateTime to
        /// DateTime + Duration.
        /// </summary>
        private IReservesIntersectionInfoModel CalculateIntersectionInfo() {
            if (!TrackIntersection) {
                return null;
            }

            if (!Tables.Any() || (Status & (ReserveStatus.New | ReserveStatus.Eating)) == 0) {
                return null;
            }

            // Example: with DateTime 19:00 and Duration 2 h, the search covers 19:00 to 21:00 on
            // the reserve's current tables.
            var intersectedReserveEntity = Services.Reserves.FindIntersection(DateTime, DateTime + Duration,
                                                                              new TablesList(
                                                                                  Tables.Select(t => t.Table)), Id);

            if (intersectedReserveEntity == null) {
                return null;
            }

            // The intersecting reserve's customer is loaded so the info model can show who holds
            // the conflicting reserve.
            var intersectedCustomerEntity = Services.CommonEntities.Get<ICustomerEntity>(intersectedReserveEntity.CustomerId);

            return new ReservesIntersectionInfoModel(intersectedReserveEntity, intersectedCustomerEntity);
        }

        private static readonly DependencyPropertyKey IntersectionInfoPropertyKey;
        public static readonly DependencyProperty IntersectionInfoProperty;
        #endregion

        #region LateLength

        /// <summary>
        /// Zero until the start passes, then the overrun. Example: TimeBeforeStart of −25 min gives
        /// 25 min.
        /// </summary>
        public TimeSpan LateLength => (TimeSpan)GetValue(LateLengthProperty);

        private static readonly DependencyPropertyKey LateLengthPropertyKey;
        public static readonly DependencyProperty LateLengthProperty;
        #endregion

        #region LateLengthString

        public string LateLengthString => (string)GetValue(LateLengthStringProperty);

        private static readonly DependencyPropertyKey LateLengthStringPropertyKey;
        public static readonly DependencyProperty LateLengthStringProperty;
        #endregion

        #region ReserveTypeStatusString

        /// <summary>
        /// Computed by CalculateReserveTypeStatusString from Type and Status.
        /// </summary>
        public string ReserveTypeStatusString => (string)GetValue(ReserveTypeStatusStringProperty);

        private static readonly DependencyPropertyKey ReserveTypeStatusStringPropertyKey;
        public static readonly DependencyProperty ReserveTypeStatusStringProperty;
        #endregion

        #region LastModified

        /// <summary>
        /// Taken from the stored entity's Modified in Update and after each save. It is not the
        /// local modified field set by SetModifiedBy.
        /// </summary>
        public DateTime LastModified
        {
            get => (DateTime) GetValue(LastModifiedProperty);
            private set => SetValue(LastModifiedPropertyKey, value);
        }

        private static readonly DependencyPropertyKey LastModifiedPropertyKey;
        public static readonly DependencyProperty LastModifiedProperty;
        #endregion

        #region ClientStringView

        /// <summary>
        /// Recomputed when Phone or the customer's surname, name or card number changes.
        /// </summary>
        public string ClientStringView => (string)GetValue(ClientStringViewProperty);

        private static readonly DependencyPropertyKey ClientStringViewPropertyKey;
        public static readonly DependencyProperty ClientStringViewProperty;
        #endregion

        #region StatusMainStringView

        /// <summary>
        /// Also tracks the order's total and prepay, so payments on the order refresh the text.
        /// </summary>
        public string StatusMainStringView => (string)GetValue(StatusMainStringViewProperty);

        private static readonly DependencyPropertyKey StatusMainStringViewPropertyKey;
        public static readonly DependencyProperty StatusMainStringViewProperty;
        #endregion

        #region StatusAdditionalStringView

        public string StatusAdditionalStringView => (string)GetValue(StatusAdditionalStringViewProperty);

        private static readonly DependencyPropertyKey StatusAdditionalStringViewPropertyKey;
        public static readonly DependencyProperty StatusAdditionalStringViewProperty;
        #endregion

        #region ShowAdditionalStatusInfo

        public bool ShowAdditionalStatusInfo => (bool)GetValue(ShowAdditionalStatusInfoProperty);

        private static readonly DependencyPropertyKey ShowAdditionalStatusInfoPropertyKey;
        public static readonly DependencyProperty ShowAdditionalStatusInfoProperty;
        #endregion

        #region Editable properties

        #region Phone

        /// <summary>
        /// Update falls back to the customer's main phone when the entity's is empty. Edits for a
        /// new customer are mirrored here, and the value is trimmed on save.
        /// </summary>
        public string Phone
        {
            get => (string) GetValue(PhoneProperty);
            set => SetValue(PhoneProperty, value);
        }

        public static readonly DependencyProperty PhoneProperty;

        private static void PhoneChanged_UpdateCache(ReserveModel self, DpChangedEventArgs<string> e)
        {
            self.DataPropertyChanged();
        }

        #endregion

        #region Email

        /// <summary>
        /// Update falls back to the customer's main email when the entity's is empty. The value is
        /// trimmed on save.
        /// </summary>
        public string Email
        {
            get => (string) GetValue(EmailProperty);
            set => SetValue(EmailProperty, value);
        }

        public static readonly DependencyProperty EmailProperty;

        private static void EmailChanged_UpdateCache(ReserveModel self, DpChangedEventArgs<string> e)
        {
            self.DataPropertyChanged();
        }

        #endregion
        #endregion

        #region TimeBeforeStart

        /// <summary>
        /// The difference is negative once the shared current time passes the start. It is
        /// recomputed whenever CurrentTimeProperty of ModelFactory.CurrentTime changes.
        /// </summary>
        private TimeSpan CalculateTimeBeforeStart() {
            return DateTime - ModelFactory.CurrentTime.CurrentTime;
        }

        /// <summary>
        /// Kept private; callers see it only through TimeStatus, LateLength and IsGuestLate.
        /// </summary>
        private TimeSpan TimeBeforeStart => (TimeSpan) GetValue(TimeBeforeStartProperty);

        private static readonly DependencyPropertyKey TimeBeforeStartPropertyKey;
        private static readonly DependencyProperty TimeBeforeStartProperty;
        #endregion

        #region BusyTable

        /// <summary>
        /// The first reserved table that currently holds an order, or null. It is recomputed when
        /// any table's Order changes.
        /// </summary>
        public ITableModel BusyTable => (ITableModel)GetValue(BusyTableProperty);

        private static readonly DependencyPropertyKey BusyTablePropertyKey;
        public static readonly DependencyProperty BusyTableProperty;
        #endregion

        #endregion
        #endregion
    }
}
