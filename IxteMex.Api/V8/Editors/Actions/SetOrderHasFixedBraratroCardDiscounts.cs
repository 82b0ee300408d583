extern alias IxteMexApiV8;
namespace IxteMex.Api.V8.Editors.Actions
{
	#region Usings

	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Brarovo.CashServer.Services;
	using Brarovo.CashServer.Services.EntityBuilders.Orders;
	using Brarovo.Data;
	using IxteMexApiV8::IxteMex.Api.Data.Common;
	using IxteMexApiV8::IxteMex.Api.Data.Orders;
	using IxteMexApiV8::IxteMex.Api.Editors.Stubs;
	using IxteMex.Api.V8.Editors;

	#endregion

	/// <summary>Edit action, an equivalent of <see cref="SetOrderHasFixedBraratroCardDiscounts"/>.</summary>
	[Serializable]
	internal sealed class SetOrderHasFixedBraratroCardDiscounts : IEditActionBase
	{
		#region Methods

		/// <summary>Performs edit operation.</summary>
		/// <param name="hasFixedBraratroCardDiscounts">Признак фиксированных полей, подтянувшихся из карты лояльности.</param>
		/// <param name="order">Заказ.</param>
		/// <param name="context">The editing session context.</param>
		private static void Apply(
			bool hasFixedBraratroCardDiscounts,
			IBaseOrderBuilder order,
			SessionContext context)
		{
			// Replaces the flag without reading the old value, so applying the same value twice
			// makes no difference.
			order.BraratroCard51Info.HasFixedDiscounts = hasFixedBraratroCardDiscounts;
		}

		/// <summary>
		/// Gets the user-defined description of the edit action.
		/// </summary>
		string IEditActionBase.Description => GetType().Name;

		/// <summary>Gets the IDs of all entities that will be locked by SetOrderHasFixedBraratroCardDiscounts action.</summary>
		/// <returns>The IDs of all entities that will be locked by SetOrderHasFixedBraratroCardDiscounts action.</returns>
		IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
		{
			{
				// A new-order stub is not an IEntity, so an order created earlier in this session
				// adds no lock ID.
				var entity = Order as IEntity;

				if (entity != null)
					yield return entity.Id;
			}
		}

		/// <summary>
		/// Gets the set of permissions that required to apply
		/// </summary>
		/// <returns>The set of permissions that required to apply</returns>
		IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
		{
			return Enumerable.Empty<Permission>();
		}

		/// <summary>
		/// Check not nullable arguments and if pivot can be used as edit target
		/// </summary>
		/// <remarks>ATTENTION! This method must not change data in DB</remarks>
		void IEditActionBase.PreCheckArguments(SessionContext context)
		{
			// Only the order is required. The bool flag has no null state, so an unset flag
			// arrives as false.
			if (Order == null)
			{
				throw new ArgumentNullException("SetOrderHasFixedBraratroCardDiscounts.Order");
			}
		}

		/// <summary>Writes editing changes into provided <see cref="SessionContext"/>.</summary>
		/// <param name="context">Session context.</param>
		/// <param name="createdEntities">Created entities dictionary that can be used to set up reference to new entities.</param>
		/// <param name="actionNumbersToCreatedApiEntities">Types of new entities.</param>
		/// <param name="i">Action index in the session.</param>
		void IEditActionBase.WriteChanges(SessionContext context, IDictionary<Int32, object> createdEntities, IDictionary<Int32, IActionResult> actionNumbersToCreatedApiEntities, Int32 i)
		{
			// Copies the property before resolving the order, matching the other actions, so Apply
			// gets the value as it was at the start of the write.
			var hasFixedBraratroCardDiscounts = HasFixedBraratroCardDiscounts;
			// Returns the builder that earlier actions in this session may already have modified,
			// so the flag is written onto their changes.
			var order = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, Order);
			EditSessionWriter.CheckOrderAccessPermissions(order, context.User);

			// This action runs no status check before writing, unlike SetOpenPrice.
			Apply(hasFixedBraratroCardDiscounts, order, context);

			context.CachedEntities.AddChangedOrder(order);
		}

		void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
		{
			// A new stub is checked against the session and action numbers. Any other stub is
			// checked as an existing order entity.
			if (Order is INewEntityStub)
			{
				EditSessionWriter.CheckNewEntityStub((NewEntityStub)Order, sessionNumber, actionIndex);
			}
			else
			{
				// A non-new stub must implement IEntity, because the cast throws otherwise.
				EditSessionWriter.CheckExistingEntityStub<Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity>(Order);
			}
		}

		/// <summary>
		/// Returns the argument-specific string representatation of the class instance.
		/// </summary>
		/// <returns>The object string.</returns>
		public override string ToString()
		{
			return string.Format(
				"{0}: HasFixedBraratroCardDiscounts=\"{1}\", Order=\"{2}\"",
				GetType().Name,
				HasFixedBraratroCardDiscounts,
				(Order as IEntity)?.Id.ToString() ?? Order?.ToString() ?? "null");
		}

		#endregion

		#region Properties

		/// <summary>Gets or sets признак фиксированных полей, подтянувшихся из карты лояльности.</summary>
		public bool HasFixedBraratroCardDiscounts { get; set; }

		/// <summary>Gets or sets заказ.</summary>
		public IOrderStub Order { get; set; }

		#endregion
	}
}
