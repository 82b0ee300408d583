/*
 * Root contract for every node in the order tree. It combines entity identity by Guid, tree
 * membership and cancellation. It provides the name, position and capability flags such as add,
 * remove, change, delete and the time-pay-service actions. It also holds the price update entry
 * points, a deletion marker and the link to the owning order.
 */
using System;
using System.Reactive.Disposables;
using Brarovo.Framework.Data;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.PriceList;
using IxteMex.Common.Core.Collections;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    /// <summary>
    /// ICancelable from System.Reactive is an IDisposable with IsDisposed, so every order item can
    /// be disposed and asked whether it already was.
    /// </summary>
    public interface IOrderItemModel
        : IEntity, IWithId<Guid>, ITreeItem<IOrderItemModel>, ICancelable
	{
        string Name { get; }

        string LocalizedName { get; }

        int Position { get; }

        bool IsTimePayService { get; }

		void UpdatePredefinedPrice();

		/// <summary>
		/// orderPrices is optional and defaults to null.
		/// </summary>
		void UpdateSalePrice(IOrderPrices orderPrices = null);

		/// <summary>
		/// Accepts null, since the document id is a nullable Guid.
		/// </summary>
		void SetPriceListDocumentId(Guid? priceListDocumentId);

	    /// <summary>
	    /// Deleted has no setter, so marking an item deleted through this contract goes through
	    /// SetDeleted.
	    /// </summary>
	    void SetDeleted();

        bool CanAddOne { get; }

	    bool CanRemoveOne { get; }

	    bool CanChangeAmount { get; }

        bool CanDelete { get; }

        bool Deleted { get; }

		/// <summary>
		/// Settable, unlike most members, so an item can be attached to or moved to another order
		/// model.
		/// </summary>
		IOrderModel Order { get; set; }

		/// <summary>
		/// Находится ли позиция в режиме выбора нескольких позиций
		/// </summary>
		bool InMultipleSelection { get; set; }

		/// <summary>
		/// Выбрана или нет позиция
		/// </summary>
		bool Selected { get; }

		bool CanStartTimePayService { get; }

		bool CanStopTimePayService { get; }

		bool CanChangeTimePayServiceTimeLimit { get; }
    }
}
