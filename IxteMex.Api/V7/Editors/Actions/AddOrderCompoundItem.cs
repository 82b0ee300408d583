extern alias IxteMexApiV7;
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.Data;
using IxteMexApiV7::IxteMex.Api.Data.Common;
using IxteMexApiV7::IxteMex.Api.Data.Orders;
using IxteMexApiV7::IxteMex.Api.Editors.Stubs;
using IxteMexApiV7::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV7::IxteMex.Api.Extensions;
using IxteMex.Api.V7.Data;

namespace IxteMex.Api.V7.Editors.Actions {
	/// <summary>
	/// Adds compound order item (can be added directly or in combo).
	/// </summary>
	[Serializable]
	internal sealed class AddOrderCompoundItem : IEditActionBase {
		/// <summary>
		/// Gets or sets the course, which contains new item.
		/// </summary>
		public OrderItemCourse Course { get; set; }

		/// <summary>
		/// Gets or sets the product, that new item will represent,
		/// force to non-portioned weight. To specify portioned weight use the IProduct.Size.
		/// Product must admit cooking and serving (i.e. type must be DISH, GOOD, MODIFIER or SERVICE);
		/// timepay (pay per hour) services are prohibited too.
		/// </summary>
		public IxteMexApiV7::IxteMex.Api.Data.Assortment.IProduct Product { get; set; }

		/// <summary>
		/// Gets or sets the order in which the new item will be placed.
		/// </summary>
		public IOrderStub Order { get; set; }

		/// <summary>
		/// Gets or sets the guest, for which the new item will be placed.
		/// </summary>
		public IOrderGuestItemStub Guest { get; set; }

		/// <summary>
		/// Gets or sets the product size, if product is portionable.
		/// </summary>
		public IxteMexApiV7::IxteMex.Api.Data.Assortment.IProductSize Size { get; set; }

		string IEditActionBase.Description { get { return GetType().Name; } }

		/// <summary>
		/// Only an existing order has an id to lock; a new-order stub yields nothing.
		/// </summary>
		IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds() {
			if (Order is IEntity entity) {
				yield return entity.Id;
			}
		}

		IEnumerable<Permission> IEditActionBase.GetRequiredPermissions() {
			return Enumerable.Empty<Permission>();
		}

		void IEditActionBase.PreCheckArguments(SessionContext context) {
			_ = Course;
			if(Product == null) {
				throw new ArgumentNullException($"{nameof(AddOrderCompoundItem)}.{nameof(Product)}");
			}
			if(Order == null) {
				throw new ArgumentNullException($"{nameof(AddOrderCompoundItem)}.{nameof(Order)}");
			}
			if(Guest == null) {
				throw new ArgumentNullException($"{nameof(AddOrderCompoundItem)}.{nameof(Guest)}");
			}
			PreCheckArguments(Course, Product, Order, Guest, Size);
		}

		/// <summary>
		/// Only the course is checked before the session is written; product, order, guest and size
		/// can be resolved only in WriteChanges, so their checks wait for CheckArguments.
		/// </summary>
		private void PreCheckArguments(OrderItemCourse course, IxteMexApiV7::IxteMex.Api.Data.Assortment.IProduct product, IOrderStub order, IOrderGuestItemStub guest,
			IxteMexApiV7::IxteMex.Api.Data.Assortment.IProductSize size) =>
			AddOrderCompoundItemWithPredefinedId.PreCheckArgumentsCore(course);

		private void CheckArguments(OrderItemCourse course, IProduct product, IBaseOrderBuilder order, IBaseOrderGuest guest,
			IProductSize size, SessionContext context) => 
			AddOrderCompoundItemWithPredefinedId.CheckArgumentsCore(product, order, size, guest, context, Product);

		/// <summary>
		/// A fresh id is drawn on every call, so replaying this action yields a new item each time,
		/// unlike the predefined-id variant.
		/// </summary>
		private ActionResult<ICompoundOrderItemBuilder> Apply(OrderItemCourse course, IProduct product, IBaseOrderBuilder order,
			IBaseOrderGuest guest, IProductSize size, SessionContext context) => 
			AddOrderCompoundItemWithPredefinedId.ApplyCore(Guid.NewGuid(), course, product, order, guest, size, context);

		void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, Object> createdEntities,
			IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i) {
			var course = Course;
			var product = EditSessionWriter.GetProduct(Product);
			var order = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, Order);
			// The guest may have been created earlier in this session; the factory converts a
			// guest stub against the order just resolved.
			var guest = EditSessionWriter.GetOrderGuestItem(createdEntities, Guest, () => EditSessionWriter.ConvertOrderGuestItem(Guest, order));
			var size = Size == null ? null : EditSessionWriter.GetProductSize(Size);
			CheckArguments(course, product, order, guest, size, context);
			var result = Apply(course, product, order, guest, size, context);
			// Slot i is keyed by this action's number so later actions in the same session can
			// refer to the new item.
			createdEntities[i] = result.Entity;
			actionNumbersToCreatedApiEntities[i] = result;
			context.CachedEntities.AddChangedOrder(order);
		}

		void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex) {
			// A new order must be created by an earlier action of this session; an existing one
			// must resolve to a stored order.
			if(Order is INewEntityStub) {
				EditSessionWriter.CheckNewEntityStub((NewEntityStub) Order, sessionNumber, actionIndex);
			} else {
				EditSessionWriter.CheckExistingEntityStub<IBaseOrderEntity>(Order);
			}

			if(Guest is INewEntityStub) {
				EditSessionWriter.CheckNewEntityStub((NewEntityStub) Guest, sessionNumber, actionIndex);
			}
		}

		/// <summary>Returns a <see cref="string" /> that represents this instance.</summary>
		/// <returns>A <see cref="string" /> that represents this instance.</returns>
		public override string ToString() => 
			$"{GetType().Name}: Course=\"{Course}\", Product=\"{Product?.Id.ToString() ?? Product?.ToString() ?? "null"}\", Order=\"{(Order as IEntity)?.Id.ToString() ?? Order?.ToString() ?? "null"}\", Guest=\"{(Guest as IEntity)?.Id.ToString() ?? Guest?.ToString() ?? "null"}\", Size=\"{Size?.Id.ToString() ?? Size?.ToString() ?? "null"}\"";
	}
}
