/*
 * Defines the model behind returning products from a closed order. It identifies the order and its
 * group, the session number and the close time. It keeps an observable list of return items,
 * edited through the add, delete and clear calls. It also holds the payment type, order type,
 * taxation system, section, removal type and organization details for the return. ProductsToData
 * turns the list into return data for a given restaurant section.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.AgentTasks;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Data;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products.Menus;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Sections;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
    public interface IReturnProductsModel : IDisposable
    {
        OrderIdAndNum CurrentOrderInfo { get; }

        OrderIdAndNum GroupOrderInfo { get; }

        bool Storned { get; }

        DateTime? CloseTime { get; }

        int? CafeSessionNumber { get; }

        IReadOnlyObservableCollection<IReturnProductItem> Products { get; }

        ICashRegister CashRegister { get; }

        bool IsOrganizationDetailsVisible { get; }

		IClosedOrderBaseModel Order { get; }

        void AddProduct(IReturnProductItem item);

        /// <summary>
        /// Takes an array, so a batch of items can be added in one call.
        /// </summary>
        void AddProducts(IReturnProductItem[] productItems);

        void DeleteProduct(IReturnProductItem item);

        void ClearProducts();

	    IReadOnlyCollection<ReturnProductData> ProductsToData(IRestaurantSection section);

        IReturnProductItem SelectedProduct { get; set; }

        IMenuModel Menu { get; }

        bool ShowAllProductsInMenu { get; set; }

	    ISectionModel Section { get; set; }

        /// <summary>
        /// Kept beside PaymentType, so the starting payment choice stays available next to the
        /// current one.
        /// </summary>
        IPaymentType InitialPaymentType { get; set; }

        IPaymentType PaymentType { get; set; }

        IOrderType OrderType { get; set; }

        TaxationSystem TaxationSystem { get; set; }

	    decimal FullSum { get; }

	    decimal TotalSum { get; }

	    OrganizationDetailsInfo OrganizationDetailsInfo { get; set; }

	    /// <summary>
	    /// Holds organization details per Guid key, next to the single OrganizationDetailsInfo
	    /// above.
	    /// </summary>
	    IReadOnlyDictionary<Guid, OrganizationDetailsInfo> DetailedOrganizationDetailsInfo { get; set; }

        bool WithWriteOff { get; set; }
        bool IsValid { get; }
	    IRemovalTypeModel RemovalType { get; set; }
	    bool IsSelectedProductModifier { get; }
	    bool AllItemsSelected { get; }
	    bool CanCancelChanges { get; set; }
	    bool IsBuyChequeMode { get; }
	    FfdDocumentType BuyChequeType { get; set; }
    }
}
