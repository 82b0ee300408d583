/*
 * Abstract base for kitchen product screen models built on a shared all-products model. The
 * constructor subscribes to that model's recall-mode changes to reset selection, and to its
 * average serve-time deviation stream to mirror it into a read-only property; each subscription is
 * passed to AddDisposable. Visible-product counts are read-only properties that only derived
 * classes can set through their protected keys. A writable first visible column index forwards its
 * changes to a virtual hook for subclasses.
 */
using System;
using System.Reactive.Linq;
using System.Windows;

using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen;

using DPAtt = IxteMex.Common.Ui.MvcFramework.Attributes.DependencyPropertyAttribute;

namespace IxteMex.Model.Kitchen
{
    /// <inheritdoc/>
    internal abstract class KitchenProductsBaseModel : DisposableModelBase<KitchenProductsBaseModel>, IKitchenProductsBaseModel
    {
        private readonly IAllKitchenProductsModel allKitchenProducts;

        protected KitchenProductsBaseModel(IAllKitchenProductsModel allKitchenProducts)
        {
            // The check runs before any subscription, so a missing source fails with
            // ArgumentNullException rather than a null dereference below.
            if(allKitchenProducts is null)
            {
                throw new ArgumentNullException(nameof(allKitchenProducts));
            }

            this.allKitchenProducts = allKitchenProducts;
            // Any recall mode change calls the derived class's ResetSelection; the emitted value
            // itself is ignored.
            AddDisposable(allKitchenProducts.RecallModeChangedObservable.Subscribe(_ => ResetSelection()));
            // Each emitted deviation is written through the private setter, which is the only way
            // this read-only property changes.
            AddDisposable(allKitchenProducts.GetServeTimeAverageDeviationChangedWithInitialValue().Subscribe(averageTime => ServeTimeAverageDeviation = averageTime));
            ScreenSettings = KitchenScreenSettings.CreateWithResourcesParamenters();
        }

        /// <inheritdoc />
        public IAllKitchenProductsModel AllKitchenProducts => allKitchenProducts;

        /// <inheritdoc />
        public KitchenScreenSettings ScreenSettings { get; }

        /// <summary>
        /// The key is protected, so only derived classes can set this count; callers outside get
        /// just the public DependencyProperty.
        /// </summary>
        protected static readonly DependencyPropertyKey CurrentVisibleProductsCountPropertyKey = RegisterReadOnly(o => o.CurrentVisibleProductsCount);
        public static readonly DependencyProperty CurrentVisibleProductsCountProperty = CurrentVisibleProductsCountPropertyKey.DependencyProperty;

        /// <inheritdoc />
        [DPAtt]
        public int CurrentVisibleProductsCount => (int)GetValue(CurrentVisibleProductsCountProperty);

        protected static readonly DependencyPropertyKey NextVisibleProductsCountPropertyKey = RegisterReadOnly(o => o.NextVisibleProductsCount);
        public static readonly DependencyProperty NextVisibleProductsCountProperty = NextVisibleProductsCountPropertyKey.DependencyProperty;

        /// <inheritdoc />
        [DPAtt]
        public int NextVisibleProductsCount => (int)GetValue(NextVisibleProductsCountProperty);

        protected static readonly DependencyPropertyKey PreviousVisibleProductsCountPropertyKey = RegisterReadOnly(o => o.PreviousVisibleProductsCount);
        public static readonly DependencyProperty PreviousVisibleProductsCountProperty = PreviousVisibleProductsCountPropertyKey.DependencyProperty;

        /// <inheritdoc />
        [DPAtt]
        public int PreviousVisibleProductsCount => (int)GetValue(PreviousVisibleProductsCountProperty);

        public static readonly DependencyProperty FirstVisibleColumnIndexProperty = Register(o => o.FirstVisibleColumnIndex,
            FirstVisibleColumnIndexChanged_UpdateCache);

        /// <inheritdoc />
        [DPAtt]
        public int FirstVisibleColumnIndex
        {
            get => (int)GetValue(FirstVisibleColumnIndexProperty);
            set => SetValue(FirstVisibleColumnIndexProperty, value);
        }

        /// <summary>
        /// The key is private, so only the constructor's subscription in this class sets the value.
        /// </summary>
        private static readonly DependencyPropertyKey ServeTimeAverageDeviationPropertyKey = RegisterReadOnly<TimeSpan>(o => o.ServeTimeAverageDeviation);
        public static readonly DependencyProperty ServeTimeAverageDeviationProperty = ServeTimeAverageDeviationPropertyKey.DependencyProperty;

        /// <inheritdoc />
        [DPAtt]
        public TimeSpan ServeTimeAverageDeviation
        {
            get => (TimeSpan)GetValue(ServeTimeAverageDeviationProperty);
            private set => SetValue(ServeTimeAverageDeviationPropertyKey, value);
        }

        /// <summary>
        /// Empty by default; an override runs each time FirstVisibleColumnIndex changes.
        /// </summary>
        protected virtual void FirstVisibleColumnIndexChanged()
        {
        }

        /// <summary>
        /// The registered static callback forwards to the instance hook, so subclasses react by
        /// overriding rather than registering their own callback.
        /// </summary>
        private static void FirstVisibleColumnIndexChanged_UpdateCache(KitchenProductsBaseModel self, Brarovo.Framework.DpChangedEventArgs<int> e)
        {
            self.FirstVisibleColumnIndexChanged();
        }

        /// <summary>
        /// Derived classes decide what clearing the selection means; it is invoked on every recall
        /// mode change.
        /// </summary>
        public abstract void ResetSelection();
    }
}
