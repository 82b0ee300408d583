using System;
using System.Collections.Generic;
using System.Windows;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Documents;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Common.Ui;
using IxteMex.Common.Ui.DependencyTracking;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.DocumentsCirculation;

namespace IxteMex.Model.DocumentsCirculation
{
    /// <summary>
    /// Модель сущности "Количество тары и способ отображения в строке документа".
    /// </summary>
    internal sealed class DocumentItemContainerModel : DisposableModelBase<DocumentItemContainerModel>, IDocumentItemContainerModel
    {
        /// <summary>
        /// Lower bound for ContainerAmount after removing one container. Example: at 1.001, 1.001 -
        /// 1 = 0.001 is still allowed, but at 1.000 the result 0.000 is below the bound.
        /// </summary>
        private const decimal MinContainerAmount = 0.001m;
        /// <summary>
        /// Upper bound for ContainerAmount after adding one container. Example: at 998.999, 998.999
        /// + 1 = 999.999 is still allowed, but at 999.000 the result 1000.000 exceeds it.
        /// </summary>
        private const decimal MaxContainerAmount = 999.999m;

        private readonly IDocumentItemModel parent;

        static DocumentItemContainerModel()
        {
            // Each derived read-only property is recalculated whenever one of the listed source
            // properties changes. CanAddOne and CanRemoveOne do not depend on Container, so
            // changing only the container leaves them as they are.
            Tracker.AddDependency(CanAddOnePropertyKey, o => o.CalculateCanAddOne(), ContainerAmountProperty, ContainerTypeProperty);
            Tracker.AddDependency(CanRemoveOnePropertyKey, o => o.CalculateCanRemoveOne(), ContainerAmountProperty, ContainerTypeProperty);
            // Amount also depends on Container because the conversion to base units is done by the
            // container itself.
            Tracker.AddDependency(AmountPropertyKey, o => o.CalculateAmount(), ContainerProperty, ContainerAmountProperty, ContainerTypeProperty);
        }

        /// <summary> Конструктор.</summary>
        public DocumentItemContainerModel(IDocumentItemModel parent, IContainer container, InventoryMode containerType, decimal containerAmount)
        {
            if (parent == null)
                throw new ArgumentNullException("parent");
            if (container == null)
                throw new ArgumentNullException("container");

            this.parent = parent;

            // All three properties are set before StartTracking, so the derived values are
            // computed from the complete initial state instead of a partially filled one.
            Container = container;
            ContainerType = containerType;
            ContainerAmount = containerAmount;

            // Must come after the property assignments; Tracker is a static field declared after
            // the static constructor, but static field initializers run before the static
            // constructor body, so it is already created when it is used there.
            StartTracking(Tracker);
        }

        private static readonly DependenciesTracker<DocumentItemContainerModel> Tracker = new DependenciesTracker<DocumentItemContainerModel>();

        #region IDocumentTreeItemModel Members

        /// <summary>
        /// Родитель
        /// </summary>
        public IDocumentItemModel Parent
        {
            get { return parent; }
        }

        /// <summary>
        /// Дочерние элементы
        /// </summary>
        public IReadOnlyList<IDocumentTreeItemModel> Children
        {
            // This model is a leaf of the document tree; callers should check HasChildren, which
            // is always false, instead of reading Children.
            get { throw new NotSupportedException(); }
        }

        /// <summary>
        /// Есть ли дочерние элементы
        /// </summary>
        public bool HasChildren
        {
            get { return false; }
        }

        /// <summary>
        /// Хранится ли панель в линейном списке
        /// </summary>
        public bool IncludeInLinearList
        {
            get { return true; }
        }

        #endregion

        #region Amount

        private static readonly DependencyPropertyKey AmountPropertyKey = RegisterReadOnly(o => o.Amount);
        /// <summary>
        /// Количество в ЕИ
        /// </summary>
        public static readonly DependencyProperty AmountProperty = AmountPropertyKey.DependencyProperty;

        /// <summary>
        /// Посчитать количество в ЕИ
        /// </summary>
        private decimal CalculateAmount()
        {
            // The result depends on the display mode, so the same ContainerAmount yields different
            // Amount values for different InventoryMode values.
            return Container.CalculateMeasuringUnitsAmount(ContainerType, ContainerAmount);
        }

        /// <summary>
        /// Количество в ЕИ
        /// </summary>
        public decimal Amount
        {
            get { return (decimal)GetValue(AmountProperty); }
        }

        #endregion

        #region ContainerAmount

        /// <summary>
        /// Количество тары
        /// </summary>
        public static readonly DependencyProperty ContainerAmountProperty = Register<decimal>(o => o.ContainerAmount);

        /// <summary>
        /// Количество тары
        /// </summary>
        public decimal ContainerAmount
        {
            get { return (decimal)GetValue(ContainerAmountProperty); }
            set { SetValue(ContainerAmountProperty, value); }
        }

        #endregion

        #region ContainerType

        /// <summary>
        /// Вид отображения в строке документа (в ЕИ/в массе/в объеме/в таре).
        /// </summary>
        public static readonly DependencyProperty ContainerTypeProperty = Register<InventoryMode>(o => o.ContainerType);

        /// <summary>
        /// Вид отображения в строке документа (в ЕИ/в массе/в объеме/в таре).
        /// </summary>
        public InventoryMode ContainerType
        {
            get { return (InventoryMode)GetValue(ContainerTypeProperty); }
            set { SetValue(ContainerTypeProperty, value); }
        }

        #endregion

        #region Container

        /// <summary>
        /// Контейнер
        /// </summary>
        public static readonly DependencyProperty ContainerProperty = Register<IContainer>(o => o.Container);

        /// <summary>
        /// Контейнер
        /// </summary>
        public IContainer Container
        {
            get { return (IContainer)GetValue(ContainerProperty); }
            set { SetValue(ContainerProperty, value); }
        }

        #endregion

        #region CanAddOne

        private static readonly DependencyPropertyKey CanAddOnePropertyKey = RegisterReadOnly(o => o.CanAddOne);
        /// <summary>
        /// Добавление одной позиции контейнера разрешено. 
        /// </summary>
        public static readonly DependencyProperty CanAddOneProperty = CanAddOnePropertyKey.DependencyProperty;

        /// <summary>
        /// Посчитать, разрешено ли добавление одной позиции контейнера.
        /// </summary>
        private bool CalculateCanAddOne()
        {
            // The default display mode disables stepping by one container regardless of the
            // amount; the limit is checked against the value after the step.
            return ContainerType != default(InventoryMode) && ContainerAmount + 1m <= MaxContainerAmount;
        }

        /// <summary>
        /// Добавление одной позиции контейнера разрешено. 
        /// </summary>
        public bool CanAddOne
        {
            get { return (bool)GetValue(CanAddOneProperty); }
        }

        #endregion

        #region CanRemoveOne

        private static readonly DependencyPropertyKey CanRemoveOnePropertyKey = RegisterReadOnly(o => o.CanRemoveOne);
        /// <summary>
        /// Удаление одной позиции контейнера разрешено. 
        /// </summary>
        public static readonly DependencyProperty CanRemoveOneProperty = CanRemoveOnePropertyKey.DependencyProperty;

        /// <summary>
        /// Посчитать, разрешено ли удаление одной позиции контейнера.
        /// </summary>
        private bool CalculateCanRemoveOne()
        {
            // Same rule as for adding: the default display mode blocks the step, and the amount
            // after removal must stay at or above MinContainerAmount, so it never reaches zero.
            return ContainerType != default(InventoryMode) && ContainerAmount - 1m >= MinContainerAmount;
        }

        /// <summary>
        /// Удаление одной позиции контейнера разрешено. 
        /// </summary>
        public bool CanRemoveOne
        {
            get { return (bool)GetValue(CanRemoveOneProperty); }
        }

        #endregion
    }
}
