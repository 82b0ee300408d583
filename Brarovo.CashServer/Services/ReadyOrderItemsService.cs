using System;
using System.Linq;
using Brarovo.Framework.Common;
using Brarovo.CashServer.Data.Entities.CashServerEntities;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Extensions;

namespace Brarovo.CashServer.Services
{
	/// <summary>
	/// Ready order items service.
	/// </summary>
	internal sealed class ReadyOrderItemsService : ServiceBase, IReadyOrderItemsService
	{
		private IEntitiesManager entitiesManager;

		/// <summary>
		/// ReadyOrderItemsService .ctor.
		/// </summary>
		/// <param name="entitiesManager">Entities manager.</param>
		/// <param name="serviceProvider">Service provider.</param>
		public ReadyOrderItemsService( IEntitiesManager entitiesManager, IServiceProvider serviceProvider )
			: base( serviceProvider, null )
		{
			this.entitiesManager = entitiesManager;
		}

		/// <summary>
		/// Deletes the ready order item.
		/// </summary>
		/// <param name="readyOrderItem">Ready order item.</param>
		public void Delete( IReadyOrderItem readyOrderItem )
		{
			if( readyOrderItem == null )
			{
				throw new ArgumentNullException( "readyOrderItem" );
			}

			entitiesManager.FrontEntities.Delete( readyOrderItem );
		}

		/// <summary>
		/// Creates the ready order item when corresponding right conditions are met.
		/// </summary>
		/// <param name="order">Order for which ready order item should be created.</param>
		/// <param name="orderItem">OrderItem for which ready order item should be created.</param>
		public void CreateIfNecessary( IBaseOrder order, ICookingOrderItem orderItem )
		{
			if( order == null )
			{
				throw new ArgumentNullException( "order" );
			}

			if( orderItem == null )
			{
				throw new ArgumentNullException( "orderItem" );
			}

			// A deleted order item never gets a ready record.
			if( orderItem.IsDeleted() )
			{
				return;
			}

			// An item that already has a serve time has been served, so it is not queued as ready.
			if( orderItem.ServeTime != null )
			{
				return;
			}

			//check if there is already a ready order item for the given order item
			if( entitiesManager.FrontEntities.GetAll<IReadyOrderItem>().Any( roi => roi.OrderItemId == orderItem.Id ) )
			{
				return;
			}

			// The new record links the item to its order under a fresh id; at most one ready
			// record exists per order item because of the check above.
			ReadyOrderItem entity = new ReadyOrderItem( Guid.NewGuid(), orderItem.Id, order.Id );
			entity.Save();
		}

		/// <summary>
		/// Gets ready order item by product ID.
		/// </summary>
		/// <param name="productId">Product Id.</param>
		public IReadyOrderItem GetByProductId( Guid productId )
		{
			// The parameter is matched against OrderItemId, so callers pass an order item id here;
			// returns null when none is found.
			return entitiesManager.FrontEntities.GetAll<IReadyOrderItem>( p => p.OrderItemId == productId ).FirstOrDefault();
		}

		/// <summary>
		/// Gets ready orders items by order id.
		/// </summary>
		/// <param name="orderId">Order id.</param>
		public IEnumerable<IReadyOrderItem> GetByOrderId( Guid orderId )
		{
			return entitiesManager.FrontEntities.GetAll<IReadyOrderItem>( p => p.OrderId == orderId );
		}
	}
}
