/*
 * Exposes the order's view state as properties kept in the model's value store through GetValue
 * and SetValue, where private setters write through property keys and public setters through the
 * property objects. Two pairs of handlers follow, each a bool check that turns false once the
 * model is disposed and a matching On... method: item changes lead to product price recalculation,
 * and organization changes lead to course name refresh. BatchUpdateHolder ties BeginBatchUpdate
 * and EndBatchUpdate to one disposable scope. The nested tree item classes turn the order's guest,
 * course and product collections into fixed parent nodes of an order tree.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Organizations;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.Common.Ui.MvcFramework;
using IxteMex.Common.Ui;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.Core.Collections.Specialized;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Model.ModelInterfaces;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.ScaleSupport;
using Brarovo.Data;
using IxteMex.Common.Printing;
using Brarovo.Framework;
using Brarovo.Framework.Data;
using IxteMex.Model.OrderProxies;
using IxteMex.Model.States.Orders;
using System.Reactive;
using Brarovo.CashServer.Services.Data.Clientele;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Orders;
using Brarovo.CashServer.Services.Data.Entities;
using Brarovo.CashServer.Services.Data.OrderTypes;

namespace IxteMex.Model
{
    internal sealed partial class OrderModel : DisposableModelBase<OrderModel>, ILockableWithDependents, IOrderModel, IDisposable, ILockable, IEntity, IWithId<Guid>, IOrderInfoModel
    {
        #region Dependency properties

        #region LastPrintTime

        /// <summary>
        /// Getter only, so the value is written elsewhere through the store; the cast to DateTime?
        /// lets the stored value be null, meaning no print time is recorded.
        /// </summary>
        public DateTime? LastPrintTime
        {
            get { return (DateTime?)GetValue(LastPrintTimeProperty); }
        }

        #endregion

        #region ReserveId

        public Guid ReserveId
        {
            // Unboxing with (Guid) needs the stored object to be exactly a Guid, so storing any
            // other type under this property makes the getter throw InvalidCastException.
            get { return (Guid)GetValue(ReserveIdProperty); }
            // Writing through ReserveIdPropertyKey rather than the public property object keeps
            // outside callers read-only while this class can still change the value.
            private set { SetValue(ReserveIdPropertyKey, value); }
        }

        #endregion

        #region HasRealWaiter

        public bool HasRealWaiter
        {
            get { return (bool)GetValue(HasRealWaiterProperty); }
        }

        #endregion

        #region ShowOnlyNotDeletedNotDeliveredOrPrechequedItems

        /// <summary>
        /// Unlike the key-backed properties, this one and the other public setters write through
        /// the property object, so any holder of the model may change them.
        /// </summary>
        public bool ShowOnlyNotDeletedNotDeliveredOrPrechequedItems
        {
            get { return (bool)GetValue(ShowOnlyNotDeletedNotDeliveredOrPrechequedItemsProperty); }
            set { SetValue(ShowOnlyNotDeletedNotDeliveredOrPrechequedItemsProperty, value); }
        }

        #endregion

        #region IsCourseViewMode

        public bool IsCourseViewMode
        {
            get { return (bool)GetValue(IsCourseViewModeProperty); }
            set { SetValue(IsCourseViewModeProperty, value); }
        }

        #endregion

        #region HasPrepay

        public bool HasPrepay
        {
            get { return (bool)GetValue(HasPrepayProperty); }
        }

        #endregion

        #region IsCopyOfStorned

        public bool IsCopyOfStorned
        {
            get { return (bool)GetValue(IsCopyOfStornedProperty); }
            private set { SetValue(IsCopyOfStornedPropertyKey, value); }
        }

        #endregion

        #region ShowStopListButton

        public bool ShowStopListButton
        {
            get { return (bool)GetValue(ShowStopListButtonProperty); }
            set { SetValue(ShowStopListButtonProperty, value); }
        }

        #endregion

        #region ShowPrechequeButton

        public bool ShowPrechequeButton
        {
            get { return (bool)GetValue(ShowPrechequeButtonProperty); }
        }

        #endregion

        #region ShowPrintButton

        public bool ShowPrintButton
        {
            get { return (bool)GetValue(ShowPrintButtonProperty); }
        }

        #endregion

        #region ShowCourseButtons

        public bool ShowCourseButtons
        {
            get { return (bool)GetValue(ShowCourseButtonsProperty); }
        }

        #endregion

        #region ShowEditProductCommentButton

        public bool ShowEditProductCommentButton
        {
            get { return (bool)GetValue(ShowEditProductCommentButtonProperty); }
        }

        #endregion

        #region ShowEditProductOpenPriceButton

        public bool ShowEditProductOpenPriceButton
        {
            get { return (bool)GetValue(ShowEditProductOpenPriceButtonProperty); }
        }

        #endregion

        #region ShowChangePriceListDocumentButton

        public bool ShowChangePriceListDocumentButton
        {
            get { return (bool)GetValue(ShowChangePriceListDocumentButtonProperty); }
        }

        #endregion

        #region ShowSelectAdditionalInactivePriceListDocumentButton

        public bool ShowSelectAdditionalInactivePriceListDocumentButton
        {
            get { return (bool)GetValue(ShowSelectAdditionalInactivePriceListDocumentButtonProperty); }
        }
        #endregion

        #region ShowSelectSizeButton

        public bool ShowSelectSizeButton
        {
            get { return (bool)GetValue(ShowSelectSizeButtonProperty); }
        }
        #endregion

        #region AverageDiscountPercent

        /// <summary>
        /// The (decimal) cast unboxes exactly, so a value stored as int or double here would throw
        /// rather than convert; writes must pass a decimal.
        /// </summary>
        public decimal AverageDiscountPercent
        {
            get { return (decimal)GetValue(AverageDiscountPercentProperty); }
            private set { SetValue(AverageDiscountPercentPropertyKey, value); }
        }

        #endregion

        #region AverageIncreasePercent

        public decimal AverageIncreasePercent
        {
            get { return (decimal)GetValue(AverageIncreasePercentProperty); }
            private set { SetValue(AverageIncreasePercentPropertyKey, value); }
        }
        #endregion

        #region IsAverageIncrease

        /// <summary>
        /// Getter only and stored separately from AverageIncreasePercent, so the two are not tied
        /// together by any code in this class.
        /// </summary>
        public bool IsAverageIncrease
        {
            get { return (bool)GetValue(IsAverageIncreaseProperty); }
        }

        #endregion

        #region AreTaxesIncluded

        public bool AreTaxesIncluded
        {
            get { return (bool)GetValue(AreTaxesIncludedProperty); }
            private set { SetValue(AreTaxesIncludedPropertyKey, value); }
        }

        #endregion

        #region IsMixButtonVisible

        public bool IsMixButtonVisible
        {
            get { return (bool)GetValue(IsMixButtonVisibleProperty); }
        }
        #endregion

        #region IsMixButtonEnabled

        public bool IsMixButtonEnabled
        {
            get { return (bool)GetValue(IsMixButtonEnabledProperty); }
        }

        #endregion

        #region IsScanMarkButtonEnabled

        public bool IsScanMarkButtonEnabled
        {
            get { return (bool)GetValue(IsScanMarkButtonEnabledProperty); }
        }

        #endregion

        #region IsScanMarkButtonVisible

        public bool IsScanMarkButtonVisible
        {
            get { return (bool)GetValue(IsScanMarkButtonVisibleProperty); }
        }

        #endregion

        #region DisplayGuests

        public bool DisplayGuests
        {
            get { return (bool)GetValue(DisplayGuestsProperty); }
            set { SetValue(DisplayGuestsProperty, value); }
        }

        #endregion

        #region OrderType

        /// <summary>
        /// OrderType is replaced only through OrderTypePropertyKey, so bound views see it change
        /// while external code cannot assign it.
        /// </summary>
        public IOrderType OrderType
        {
            get { return (IOrderType)GetValue(OrderTypeProperty); }
            private set { SetValue(OrderTypePropertyKey, value); }
        }

        #endregion

        #region PriceListDocumentsInfo

        /// <summary>
        /// This region groups three settable values, the active document name, the document chosen
        /// by schedule and the base-document switch, which callers may set independently.
        /// </summary>
        public string ActivePriceListDocumentsName
        {
            get { return (string)GetValue(ActivePriceListDocumentsNameProperty); }
            set { SetValue(ActivePriceListDocumentsNameProperty, value); }
        }

        public IPriceListDocument SelectedPriceListDocumentBySchedule
        {
            get { return (IPriceListDocument)GetValue(SelectedPriceListDocumentByScheduleProperty); }
            set { SetValue(SelectedPriceListDocumentByScheduleProperty, value); }
        }

        public bool UseBasePriceListDocument
        {
            get { return (bool)GetValue(UseBasePriceListDocumentProperty); }
            set { SetValue(UseBasePriceListDocumentProperty, value); }
        }
        #endregion

        #region ShowUnsealTareButton

        public bool ShowUnsealTareButton
        {
            get { return (bool)GetValue(ShowUnsealTareButtonProperty); }
        }

        #endregion

        #region HasActivePriceListDocumentsBySchedule

        public bool HasActivePriceListDocumentsBySchedule
        {
            get { return (bool)GetValue(HasActivePriceListDocumentsByScheduleProperty); }
            set { SetValue(HasActivePriceListDocumentsByScheduleProperty, value); }
        }

        #endregion

        #region IsUpdating

        /// <summary>
        /// IsUpdating has a private setter through its key, so only OrderModel itself raises or
        /// clears the flag.
        /// </summary>
        public bool IsUpdating
        {
            get { return (bool)GetValue(IsUpdatingProperty); }
            private set { SetValue(IsUpdatingPropertyKey, value); }
        }

        #endregion

        #region ShowEditCompoundItemButton

        public bool ShowEditCompoundItemButton
        {
            get { return (bool)GetValue(ShowEditCompoundItemButtonProperty); }
        }

        #endregion

        #region ShowEditComboButton

        public bool ShowEditComboButton
        {
            get { return (bool)GetValue(ShowEditComboButtonProperty); }
        }

        #endregion

        #region AllItemsSelected

        public bool AllItemsSelected
        {
            get { return (bool)GetValue(AllItemsSelectedProperty); }
        }

        #endregion

        #region CustomerBinded

        /// <summary>
        /// CustomerBinded, TabName, ExternalNumber, SourceKey and IsOnDefaultTable all follow the
        /// same pattern: public read, write only from inside the class through their property keys.
        /// </summary>
        public bool CustomerBinded
        {
            get { return (bool)GetValue(CustomerBindedProperty); }
            private set { SetValue(CustomerBindedPropertyKey, value); }
        }

        #endregion

        #region TabName

        public string TabName
        {
            get { return (string)GetValue(TabNameProperty); }
            private set { SetValue(TabNamePropertyKey, value); }
        }

        #endregion

        #region ExternalNumber

        public string ExternalNumber
        {
            get { return (string)GetValue(ExternalNumberProperty); }
            private set { SetValue(ExternalNumberPropertyKey, value); }
        }

        #endregion

        #region SourceKey

        public string SourceKey
        {
            get { return (string)GetValue(SourceKeyProperty); }
            private set { SetValue(SourceKeyPropertyKey, value); }
        }

        #endregion

        #region IsOnDefaultTable

        public bool IsOnDefaultTable
        {
            get { return (bool)GetValue(IsOnDefaultTableProperty); }
            private set { SetValue(IsOnDefaultTablePropertyKey, value); }
        }

        #endregion

        #region ShowEInvoiceOrganizationDetailsButton

        public bool ShowEInvoiceOrganizationDetailsButton
        {
            get { return (bool)GetValue(ShowEInvoiceOrganizationDetailsButtonProperty); }
        }

        #endregion

        #region IsExitNoPrintActive

        /// <summary>
        /// Expression-bodied getter with no setter, read from the store like the other read-only
        /// flags.
        /// </summary>
        public bool IsExitNoPrintActive => (bool) GetValue(IsExitNoPrintActiveProperty);

        #endregion

        #region ShowExitNoPrintButton

        public bool ShowExitNoPrintButton => (bool) GetValue(ShowExitNoPrintButtonProperty);
        #endregion

        #endregion

        #region Обработчики

        /// <summary>
        /// Обработчик изменения элементов заказа
        /// </summary>
        private bool ItemsChanged(Unit unit)
        {
            // The && short-circuits, so Builder is not touched once the model is disposed; the
            // check is also false for an empty order, so OnItemsChanged does not run when
            // Builder.Items has no elements.
            return !IsDisposed && Builder.Items.Any();
        }

        private void OnItemsChanged(Unit unit)
        {
            // The Unit argument carries no data; any passed change triggers a full price update of
            // the order's products.
            UpdateOrderProductPrices();
        }

        /// <summary>
        /// Обработчик изменения свойств организации, от назначен на список организаций, в котором содержится текущая организация.
        /// </summary>
        /// <param name="args">Аргументы обработчика.</param>
        private bool AnyOrganizationPropertyChanged(EntityChangedEventArgs<IFrontCorporatedProperties> args)
        {
            // Only disposal is checked, so every organization change counts until the model is
            // disposed.
            return !IsDisposed;
        }

        /// <summary>
        /// Обновляет названия курсов.
        /// </summary>
        /// <param name="args">Аргументы обработчика.</param>
        private void OnAnyOrganizationPropertyChanged(EntityChangedEventArgs<IFrontCorporatedProperties> args)
        {
            // The arguments are ignored: whichever organization property changed, all course names
            // are recomputed.
            UpdateCoursesNames();
        }

        #endregion

        /// <summary>
        /// Opens a batch update for the order when created and closes it on disposal, so a using
        /// block keeps BeginBatchUpdate and EndBatchUpdate paired even if the block throws.
        /// </summary>
        private sealed class BatchUpdateHolder : IDisposable
        {
            private readonly OrderModel order;
            private bool disposed;

            public BatchUpdateHolder(OrderModel order, ILockedObjectsToken token)
            {
                this.order = order;
                // The batch starts inside the constructor; if BeginBatchUpdate throws, no holder
                // is returned and nothing will call EndBatchUpdate for that attempt.
                order.BeginBatchUpdate(token);
            }


            public void Dispose()
            {
                // A second Dispose on the same holder returns here, so each holder calls
                // EndBatchUpdate at most once and begin and end stay balanced.
                if (disposed)
                {
                    return;
                }

                order.EndBatchUpdate();
                // The flag is set only after EndBatchUpdate returns, so if that call throws,
                // disposed stays false and a later Dispose will call EndBatchUpdate again.
                disposed = true;
            }
        }

        #region OrderTreeItemProducts

        /// <summary>
        /// Базовая реализация элемента дерева заказа
        /// </summary>
        private abstract class OrderTreeItemBase : ITreeItem<IOrderItemModel>
        {
            /// <summary>
            /// The list reference is kept as given, so the node shows whatever collection instance
            /// it received at construction.
            /// </summary>
            readonly IReadOnlyList<IOrderItemModel> children;

            protected OrderTreeItemBase(IReadOnlyList<IOrderItemModel> children)
            {
                this.children = children;
            }

            public IReadOnlyList<IOrderItemModel> Children { get { return children; } }

            /// <summary>
            /// Reports true even when Children is empty, so an order with no guests or courses
            /// still shows each group node as expandable.
            /// </summary>
            public bool HasChildren { get { return true; } }

            /// <summary>
            /// False for every subclass: the group node itself is left out of the linear list,
            /// while its children are reached through Children.
            /// </summary>
            public bool IncludeInLinearList { get { return false; } }
        }

        /// <summary>
        /// Элемент дерева заказа, представляющий гостей
        /// </summary>
        private sealed class OrderTreeItemGuests : OrderTreeItemBase
        {
            /// <summary>
            /// order.guests holds guest models, so the upcasting wrapper exposes them as
            /// IOrderItemModel to match the Children type of the base class.
            /// </summary>
            public OrderTreeItemGuests(OrderModel order) : base(ReadOnlyUpCastingObservableCollection<IOrderItemModel, IOrderItemGuestModel>.Create(order.guests))
            {
            }
        }

        /// <summary>
        /// Элемент дерева заказа, представляющий курсы
        /// </summary>
        private sealed class OrderTreeItemCourses : OrderTreeItemBase
        {
            /// <summary>
            /// Same wrapping as for guests, applied to order.courses so course items can serve as
            /// IOrderItemModel children.
            /// </summary>
            public OrderTreeItemCourses(OrderModel order)
                : base(ReadOnlyUpCastingObservableCollection<IOrderItemModel, IOrderItemCourseModel>.Create(order.courses))
            {
            }
        }

        /// <summary>
        /// Элемент дерева заказа, представляющий показаное пользователю состояние позиций
        /// </summary>
        private sealed class OrderTreeItemProducts : OrderTreeItemBase
        {
            /// <summary>
            /// No wrapper is used here because the compiler requires productsWithCompoundsAndCombos
            /// to already be an IReadOnlyList&lt;IOrderItemModel&gt;.
            /// </summary>
            public OrderTreeItemProducts(OrderModel order) : base(order.productsWithCompoundsAndCombos)
            {
            }
        }

        /// <summary>
        /// Элемент дерева заказа, представляющий непогашенные позиции
        /// </summary>
        private sealed class OrderTreeItemNotDeletedProducts : OrderTreeItemBase
        {
            /// <summary>
            /// Same as OrderTreeItemProducts, but backed by the not-deleted list, so this node's
            /// children come from notDeletedProductsWithCompoundsAndCombos only.
            /// </summary>
            public OrderTreeItemNotDeletedProducts(OrderModel order) : base(order.notDeletedProductsWithCompoundsAndCombos)
            {
            }
        }

        #endregion
    }
}
