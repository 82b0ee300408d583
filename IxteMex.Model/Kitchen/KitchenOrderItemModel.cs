/*
 * Base model for one item of a kitchen order. It holds the latest server item and derives
 * processing times, a combined cooking and urgency status, time left until serving and elapsed
 * cooking time. Update applies a server snapshot only when its revision is higher, and reports
 * kitchen and course changes to a changes collector. UpdateStatusAndTimeLeft recomputes status
 * from the serve group's serve time and reports cooking-status changes. Status, Deleted and
 * ProcessingStatus are dependency properties copied into private fields by change callbacks, so
 * their getters skip GetValue. Subclasses supply cooking time, print time, portion size and
 * grouping.
 */
namespace IxteMex.Model.Kitchen
{
    #region using

    using System;
    using System.Diagnostics;
    using System.Windows;
    using Brarovo;
    using Brarovo.CashServer.Services;
    using Brarovo.CashServer.Services.Data;
    using Brarovo.CashServer.Services.Data.Kitchen;
    using Brarovo.CashServer.Services.Extensions;
    using Brarovo.Framework;
    using Brarovo.Framework.Common;
    using Brarovo.Framework.Common.ObjectPaths;
    using Brarovo.Framework.Src;
    using Brarovo.Framework.Src.UI.Binding.Dp;
    using IxteMex.Common.Ui;
    using IxteMex.Common.Ui.MvcFramework;
    using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen;
    using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen.ItemsChanges;
    using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Sections;
    using Brarovo.Logs;

    #endregion

    /// <summary>
    /// The debugger shows the same text as ToActionLogString: id, status and processing status.
    /// </summary>
    [DebuggerDisplay("{ToActionLogString()}")]
    internal abstract class KitchenOrderItemModel : DisposableModelBase<KitchenOrderItemModel>, IKitchenOrderItemModel
    {
        /// <summary>
        /// A deleted item starts as Cancelled, but the Deleted property itself is not set here; it
        /// stays false until the first Update. Revision starts at 0, so the first Update is applied
        /// only when the item's revision is above 0.
        /// </summary>
        protected KitchenOrderItemModel(
            IKitchenOrderItem orderItem,
            IKitchenOrderModel order)
        {
            if (orderItem == null)
                throw new ArgumentNullException("orderItem");
            if (order == null)
                throw new ArgumentNullException("order");
            if (orderItem.Deleted)
                Status = KitchenProductStatus.Cancelled;
            else
                Status = KitchenProductStatus.Default;

            KitchenOrderItem = orderItem;
            Order = order;
        }

        #region Data
        /// <summary>
        /// Update replaces this reference on every call, including stale snapshots. Properties that
        /// read through it, such as EstimatedCookingBeginTime and DeleteTime, therefore always show
        /// the newest item passed in.
        /// </summary>
        public IKitchenOrderItem KitchenOrderItem { get; private set; }

        /// <summary>
        /// The identity is BaseOrderItemId; Update rejects any item whose id differs.
        /// </summary>
        public Guid Id => KitchenOrderItem.BaseOrderItemId;

        public IKitchenOrderModel Order { get; }

        //Ожидаемое время начала приготовления
        public DateTime? EstimatedCookingBeginTime => KitchenOrderItem.EstimatedCookingBeginTime;

        /// <summary>
        /// The processing begin times are copied either by Update from the server item or by
        /// UpdateStatusPreview from explicit arguments.
        /// </summary>
        public DateTime? Processing1BeginTime { get; private set; }

        public DateTime? Processing2BeginTime { get; private set; }

        public DateTime? Processing3BeginTime { get; private set; }

        public DateTime? Processing4BeginTime { get; private set; }

        //Время окончания приготовления
        public DateTime? ProcessingCompletedTime { get; private set; }

        //Время подачи блюда
        public DateTime? ServeTime { get; private set; }

        //Время удаления блюда
        public DateTime? DeleteTime => KitchenOrderItem.DeleteTime;

        //Время последнего изменения статуса приготовления
        public TimeStamp LastStatusUpdateTick { get; private set; }

        // Ревизия
        public int Revision { get; protected set; }
        #endregion

        /// <summary>
        /// Sealed, so no subclass can make ToString differ from the action-log text.
        /// </summary>
        public sealed override string ToString()
        {
            return ToActionLogString();
        }

        public string ToActionLogString()
        {
            return
                $"KitchenOrderItem: (id={Id}, {Status.ToActionLogString()}, Processing status={ProcessingStatus})";
        }

        public string ToLogString()
        {
            return KitchenOrderItem.ToLogString();
        }

        /// <summary>
        /// Throws if the model is disposed or the item has another id. The item reference is stored
        /// before the revision check. The remaining fields change only for a strictly newer
        /// revision: with Revision 5, an item with revision 5 only swaps the reference and
        /// registers nothing.
        /// </summary>
        protected void Update(IKitchenOrderItem item, ProductProcessingStatus processingStatus, IKitchenOrderItemsChangesCollector changesCollector, TimeStamp now, int course)
        {
            if (IsDisposed)
                throw new ObjectDisposedException(Id.ToString());
            if (item.BaseOrderItemId != KitchenOrderItem.BaseOrderItemId)
                throw new ArgumentOutOfRangeException(nameof(item));

            KitchenOrderItem = item;

            if (Revision >= item.Revision)
                return;

            // The comparison runs before the new values are assigned. It stamps the time only when
            // the processing status or the deletion flag actually changes.
            if (ProcessingStatus != processingStatus || Deleted != item.Deleted)
                LastStatusUpdateTick = now;

            Deleted = item.Deleted;
            Revision = item.Revision;
            ProcessingStatus = processingStatus;
            Processing1BeginTime = item.Processing1BeginTime;
            Processing2BeginTime = item.Processing2BeginTime;
            Processing3BeginTime = item.Processing3BeginTime;
            Processing4BeginTime = item.Processing4BeginTime;
            ProcessingCompletedTime = item.ProcessingCompletedTime;
            ServeTime = item.ServeTime;

            // Old kitchen and course are captured before they are overwritten, so the collector
            // receives the previous values along with this item.
            var oldKitchen = Kitchen;
            Kitchen = ModelFactory.GetSection(item.Kitchen);
            var oldCourse = Course;
            Course = course;

            // Both registrations run on every applied update, even when kitchen or course did not
            // change.
            changesCollector.RegisterItemKitchen(this, oldKitchen);
            changesCollector.RegisterItemCourse(this, oldCourse);
        }

        /// <summary>
        /// Captures the cooking status before recomputing, so the collector receives the old value
        /// alongside the updated item.
        /// </summary>
        internal virtual void UpdateStatusAndTimeLeft(
            IKitchenOrderItemsChangesCollector changesCollector, DateTime serveGroupServeTime, DateTime now, bool isTimePeak)
        {
            var oldCookingStatus = Status.CookingStatus;
            UpdateStatusAndTimeLeft(serveGroupServeTime, now, isTimePeak);
            changesCollector.RegisterItemCookingStatus(this, oldCookingStatus);
        }

        private void UpdateStatusAndTimeLeft(DateTime serveGroupServeTime, DateTime now, bool isTimePeak)
        {
            // A deleted item becomes Cancelled and returns early. TimeLeft and ElapsedTime keep
            // their previous values.
            if (Deleted)
            {
                Status = KitchenProductStatus.Cancelled;
                return;
            }

            // Time left is measured to the item's own ServeTime once it has one, otherwise to now.
            // For example, with a group serve time of 12:30, now 12:20 and the item not yet
            // served, TimeLeft is 10 minutes.
            SetTimeLeft(serveGroupServeTime - (ServeTime ?? now), isTimePeak);

            // The cooking status comes from the processing status together with the estimated
            // cooking start time.
            var cookingStatus = ProcessingStatus.CalculateCookingStatus(EstimatedCookingBeginTime);

            // Order of checks sets precedence: assembled dishes get no urgency, then overdue
            // beyond DishesOverdueInterval is HardOverdue, then zero or negative time is SoftOverdue,
            // then course 0 or a top-priority order is Vip. E.g. interval 10 min, TimeLeft -12 min
            // gives HardOverdue; -3 min gives SoftOverdue.
            var urgencyStatus =
                cookingStatus == KitchenProductCookingStatus.CookingCompleted
                ? null
                : TimeLeft <= -ServiceFactory.Instance.Config.DishesOverdueInterval
                    ? KitchenProductUrgencyStatus.HardOverdue
                    : TimeLeft <= TimeSpan.Zero
                        ? KitchenProductUrgencyStatus.SoftOverdue
                        : Course == 0 || Order.IsTopCookingPriority
                            ? KitchenProductUrgencyStatus.Vip
                            : (KitchenProductUrgencyStatus?)null;

            // GetOrCreate combines both parts. The Status setter skips SetValue when the result
            // equals the cached value.
            Status = KitchenProductStatus.GetOrCreate(cookingStatus, urgencyStatus);
        }

        /// <summary>
        /// Возвращает время приготовления
        /// </summary>
        /// <param name="isTimePeak">Флаг пиковой загрузки</param>
        /// <returns>Время приготовления</returns>
        public abstract TimeSpan GetCookingTime(bool isTimePeak);

        /// <summary>
        /// Время печати
        /// </summary>
        public abstract DateTime PrintTime { get; }

        /// <summary>
        /// Признак уникальности блюда (попадает ли в отдельный WorkProduct)
        /// </summary>
        public abstract bool IsSeparate { get; }

        /// <summary>
        /// Размер порции в чеке
        /// </summary>
        public abstract IProductSize ProductSize { get; }

        /// <summary>
        /// Номер группы подачи, к которой привязано блюдо
        /// </summary>
        public abstract int ServeGroupNumber { get; }

        /// <summary>
        /// Только для печати
        /// </summary>
        public abstract bool PrintedOnly { get; }

        /// <summary>
        ///  Обновление статуса обработки и времён обработки блюда
        /// </summary>
        public virtual void UpdateStatusPreview(
            ProductProcessingStatus newStatus,
            int? newRevision,
            DateTime? processing1BeginTime,
            DateTime? processing2BeginTime,
            DateTime? processing3BeginTime,
            DateTime? processing4BeginTime,
            DateTime? processingCompletedTime,
            DateTime? serveTime,
            TimeStamp now)
        {
            // Unlike Update, this applies its values with no revision check and no changes
            // collector, and it leaves Deleted, Kitchen and Course alone. The tick is stamped only
            // when the processing status actually changes.
            if (ProcessingStatus != newStatus)
            {
                ProcessingStatus = newStatus;
                LastStatusUpdateTick = now;
            }
            // A null revision keeps the current one.
            if (newRevision != null)
                Revision = newRevision.Value;
            Processing1BeginTime = processing1BeginTime;
            Processing2BeginTime = processing2BeginTime;
            Processing3BeginTime = processing3BeginTime;
            Processing4BeginTime = processing4BeginTime;
            ProcessingCompletedTime = processingCompletedTime;
            ServeTime = serveTime;
        }
        
        private void SetTimeLeft(TimeSpan timeLeft, bool isTimePeak)
        {
            TimeLeft = timeLeft;

            // Elapsed time is cooking time minus time left. With 15 minutes of cooking time and 10
            // minutes left, elapsed is 5 minutes. With 20 minutes left it would be -5, which is
            // clamped to zero below.
            var elapsedTime = GetCookingTime(isTimePeak) - TimeLeft;

            // Прошедшее время может оказаться отрицательным,
            // если до подачи осталось больше времени, чем нужно на приготовление
            ElapsedTime = TimeSpanUtils.Max(elapsedTime, TimeSpan.Zero);
        }

        /// <summary>
        /// Обновляет флаг смежной секции
        /// </summary>
        public void UpdateAdjacentFlag(bool newVal)
        {
            IsFromAdjacentSection = newVal;
        }

        /// <summary>
        /// The change callback copies each new value into _status_cached, and the Status getter
        /// reads that field.
        /// </summary>
        private static readonly DependencyPropertyKey StatusPropertyKey =
            RegisterReadOnly(
                o => o.Status,
                StatusChanged_UpdateCache);

        /// <summary>
        /// Static initializers run in textual order, so this line must stay after the key it reads;
        /// otherwise the key is still null here.
        /// </summary>
        public static readonly DependencyProperty StatusProperty = StatusPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey DeletedPropertyKey =
            RegisterReadOnly(
                o => o.Deleted,
                DeletedChanged_UpdateCache);

        public static readonly DependencyProperty DeletedProperty = DeletedPropertyKey.DependencyProperty;

        /// <summary>
        /// Idle is the default, so an item never updated reports Idle.
        /// </summary>
        private static readonly DependencyPropertyKey ProcessingStatusPropertyKey =
            RegisterReadOnly(
                o => o.ProcessingStatus,
                ProductProcessingStatus.Idle,
                ProcessingStatusChanged_UpdateCache);

        public static readonly DependencyProperty ProcessingStatusProperty =
            ProcessingStatusPropertyKey.DependencyProperty;

        #region _status_cached
        private KitchenProductStatus _status_cached;

        private static void StatusChanged_UpdateCache(KitchenOrderItemModel self,
            DpChangedEventArgs<KitchenProductStatus> e)
        {
            self._status_cached = e.NewValue;
        }

        public KitchenProductStatus Status
        {
            get { return _status_cached; }
            protected set
            {
                // The setter does not write the cache itself. It relies on
                // StatusChanged_UpdateCache firing after SetValue, and it skips SetValue when the
                // value equals the cache.
                if (_status_cached == value) return;
                SetValue(StatusPropertyKey, value);
            }
        }

        private bool _deleted_cached;

        /// <summary>
        /// Same mirroring as for Status. Deleted is written only in Update and is read in
        /// UpdateStatusAndTimeLeft to force Cancelled.
        /// </summary>
        private static void DeletedChanged_UpdateCache(KitchenOrderItemModel self, DpChangedEventArgs<bool> e)
        {
            self._deleted_cached = e.NewValue;
        }

        public bool Deleted
        {
            get { return _deleted_cached; }
            private set
            {
                // The guard compares against the cached value, so SetValue runs only on a real
                // change.
                if (_deleted_cached == value) return;
                SetValue(DeletedPropertyKey, value);
            }
        }

        #region _processingStatus_cached
        /// <summary>
        /// ProcessingStatus reads this cached copy. Both Update and UpdateStatusPreview compare
        /// against it before deciding whether to stamp LastStatusUpdateTick.
        /// </summary>
        private ProductProcessingStatus _processingStatus_cached;

        private static void ProcessingStatusChanged_UpdateCache(
            KitchenOrderItemModel self,
            DpChangedEventArgs<ProductProcessingStatus> e)
        {
            self._processingStatus_cached = e.NewValue;
        }

        public ProductProcessingStatus ProcessingStatus
        {
            get { return _processingStatus_cached; }
            private set
            {
                // SetValue runs only on a real change; the callback then refreshes the cache.
                if (_processingStatus_cached == value) return;
                SetValue(ProcessingStatusPropertyKey, value);
            }
        }

        #endregion

        #endregion

        private static readonly DependencyPropertyKey KitchenPropertyKey =
            RegisterReadOnly(o => o.Kitchen);

        public static readonly DependencyProperty KitchenProperty = KitchenPropertyKey.DependencyProperty;

        /// <summary>
        /// Кухня, на которой блюдо готовится
        /// </summary>
        public ISectionModel Kitchen
        {
            // Update sets this from ModelFactory.GetSection for the item's kitchen.
            get => (ISectionModel)GetValue(KitchenProperty);
            private set => SetValue(KitchenPropertyKey, value);
        }

        /// <summary>
        /// The default is zero, so TimeLeft reads zero until UpdateStatusAndTimeLeft first runs for
        /// an item that is not deleted.
        /// </summary>
        private static readonly DependencyPropertyKey TimeLeftPropertyKey =
            RegisterReadOnly(o => o.TimeLeft, TimeSpan.Zero);

        public static readonly DependencyProperty TimeLeftProperty = TimeLeftPropertyKey.DependencyProperty;

        /// <summary>
        /// Время до подачи
        /// </summary>
        public TimeSpan TimeLeft
        {
            get => (TimeSpan)GetValue(TimeLeftProperty);
            private set => SetValue(TimeLeftPropertyKey, value);
        }

        /// <summary>
        /// SetTimeLeft clamps the value it writes here at zero, so it never becomes negative.
        /// </summary>
        private static readonly DependencyPropertyKey ElapsedTimePropertyKey =
            RegisterReadOnly(o => o.ElapsedTime);

        public static readonly DependencyProperty ElapsedTimeProperty = ElapsedTimePropertyKey.DependencyProperty;

        /// <summary>
        /// Время, прошедшее от ожидаемого начала приготовления
        /// </summary>
        public TimeSpan ElapsedTime
        {
            get => (TimeSpan)GetValue(ElapsedTimeProperty);
            private set => SetValue(ElapsedTimePropertyKey, value);
        }

        /// <summary>
        /// Written only through UpdateAdjacentFlag.
        /// </summary>
        private static readonly DependencyPropertyKey IsFromAdjacentSectionPropertyKey =
            RegisterReadOnly(o => o.IsFromAdjacentSection);

        /// <summary>
        /// <see cref="IsFromAdjacentSection"/>
        /// </summary>
        public static readonly DependencyProperty IsFromAdjacentSectionProperty =
            IsFromAdjacentSectionPropertyKey.DependencyProperty;

        /// <summary>
        /// Флаг смежной секции
        /// </summary>
        public bool IsFromAdjacentSection
        {
            get => (bool)GetValue(IsFromAdjacentSectionProperty);
            private set => SetValue(IsFromAdjacentSectionPropertyKey, value);
        }

        /// <summary>
        /// Курс, к которому блюдо относится
        /// </summary>
        private static readonly DependencyPropertyKey CoursePropertyKey = RegisterReadOnly(o => o.Course);

        public static readonly DependencyProperty CourseProperty = CoursePropertyKey.DependencyProperty;

        /// <summary>
        /// Курс, к которому блюдо относится
        /// </summary>
        public int Course
        {
            // Update writes this from its course argument after capturing the old value. The
            // internal setter also lets other code in the assembly set it, but that path does not
            // go through the collector.
            get => (int)GetValue(CourseProperty);
            internal set => SetValue(CoursePropertyKey, value);
        }

        /// <summary>
        /// Информация о комбо, к которому относится блюдо
        /// </summary>
        private static readonly DependencyPropertyKey ComboInfoPropertyKey = RegisterReadOnly(o => o.ComboInfo);
        public static readonly DependencyProperty ComboInfoProperty = ComboInfoPropertyKey.DependencyProperty;
        /// <summary>
        /// The internal setter lets other code in the same assembly assign the combo info; bindings
        /// can only read it.
        /// </summary>
        public IKitchenOrderCombo ComboInfo
        {
            get => (IKitchenOrderCombo)GetValue(ComboInfoProperty);
            internal set => SetValue(ComboInfoPropertyKey, value);
        }

        /// <summary>
        /// Fast code блюда
        /// </summary>
        private static readonly DependencyPropertyKey FastCodePropertyKey = RegisterReadOnly(o => o.FastCode);
        public static readonly DependencyProperty FastCodeProperty = FastCodePropertyKey.DependencyProperty;
        /// <summary>
        /// The internal setter lets other code in the same assembly assign the fast code; bindings
        /// can only read it.
        /// </summary>
        public string FastCode
        {
            get => (string)GetValue(FastCodeProperty);
            internal set => SetValue(FastCodePropertyKey, value);
        }
    }
}
