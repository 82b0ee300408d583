extern alias IxteMexApiV10;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.Data;
using IxteMexApiV10::IxteMex.Api.Data.Common;
using IxteMexApiV10::IxteMex.Api.Editors.Stubs;
using Brarovo.Framework.Common;

namespace IxteMex.Api.V10Preview2.Editors.Actions
{
    using IxteMexApiV10::IxteMex.Api;
	[Serializable]
	internal sealed class ChangeOrderLoyaltyDynamicDiscounts : IEditActionBase
	{
		
      /// <summary>
      /// Application Programming Interface function against IxteMex.Api assembly
      /// <param name="context">SessionContext</param>
      /// </summary>
      void IEditActionBase.PreCheckArguments(SessionContext context)
		{
			if (DynamicDiscounts == null)
			{
				throw new ArgumentNullException("ChangeOrderLoyaltyDynamicDiscounts.DynamicDiscounts");
			}
			
			if (Order == null)
			{
				throw new ArgumentNullException("ChangeOrderLoyaltyDynamicDiscounts.Order");
			}
			// The null checks have to run first, because this overload reads the dictionary
			// without checking it for null.
			PreCheckArguments(DynamicDiscounts, Order);
		}

		private void PreCheckArguments(IDictionary<Guid, decimal> dynamicDiscounts, IOrderStub order)
		{
			// The empty Guid is rejected as a key, so every discount must name a real manual
			// condition.
			if (dynamicDiscounts.ContainsKey(Guid.Empty))
			{
				throw new ArgumentOutOfRangeException(nameof(dynamicDiscounts),
					$"Id of manual condition cannot be empty ({Guid.Empty}).");
			}

			// Zero and negative sums are both refused, e.g. a value of 0 or -5 fails while 0.01
			// passes. An empty dictionary passes both checks, and applying it removes every
			// dynamic discount.
			if (dynamicDiscounts.Any(dd => dd.Value <= 0))
			{
				throw new ArgumentOutOfRangeException(nameof(dynamicDiscounts),
					"Discount sum must be positive.");
			}
		}
      /// <summary>
      /// Application Programming Interface function against IxteMex.Api assembly
      /// </summary>
      
      string IEditActionBase.Description
		{
			get
			{
				return GetType().Name;
			}
		}
      /// <summary>
      /// Application Programming Interface function against IxteMex.Api assembly
      /// </summary>
      
      System.Collections.Generic.IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
		{
			// MUST return complete list of entity ids that need to be locked before modification

			if (Order is IEntity orderEntity)
				yield return orderEntity.Id;
		}
      /// <summary>
      /// Application Programming Interface function against IxteMex.Api assembly
      /// </summary>
      
      System.Collections.Generic.IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
		{
			return Enumerable.Empty<Permission>();
		}

      /// <summary>
      /// Application Programming Interface function against IxteMex.Api assembly
      /// <param name="createdEntities">IDictionary&lt;int, object&gt;</param>
      /// <param name="actionNumbersToCreatedApiEntities">IDictionary&lt;int, IActionResult&gt;</param>
      /// <param name="i">int</param>
      /// </summary>
      void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities,
			IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
		{
			// Values are not validated again at write time; only the user's access to the order is
			// checked here.
			var dynamicDiscounts = DynamicDiscounts;
			var order = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, Order);
			EditSessionWriter.CheckOrderAccessPermissions(order, context.User);

			Apply(dynamicDiscounts,  order, context);

			context.CachedEntities.AddChangedOrder(order);
		}

      /// <summary>
      /// Application Programming Interface function against IxteMex.Api assembly
      /// <param name="sessionNumber">int</param>
      /// <param name="actionIndex">int</param>
      /// </summary>
      void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
		{
			// external object Order could be created inside edit session or might reference an existing object.
			if (Order is INewEntityStub)
				EditSessionWriter.CheckNewEntityStub((NewEntityStub)Order, sessionNumber, actionIndex);
			else 
				EditSessionWriter.CheckExistingEntityStub<IBaseOrderEntity>(Order);
			
		}
		
		private static void Apply(IDictionary<Guid, decimal> dynamicDiscounts, IBaseOrderBuilder order, SessionContext context)
		{
			// Clearing before adding makes this a full replacement: conditions missing from the
			// dictionary are removed, not kept.
			order.BraratroCard51Info.DynamicDiscounts.Clear();
			// Keys are unique within the dictionary, so the cleared list receives no duplicate
			// conditions.
			order.BraratroCard51Info.DynamicDiscounts.AddRange(dynamicDiscounts);
		}

      /// <summary>
      /// inherited from Object
      /// </summary>
      public override string ToString()
		{
			// DynamicDiscounts is formatted with its own ToString, so its individual entries do
			// not appear.
			return $"{GetType().Name}: DynamicDiscounts=\"{DynamicDiscounts}\", Order=\"{(Order as IEntity)?.Id.ToString() ?? Order?.ToString() ?? "null"}\"";
		}

   
		public IDictionary<Guid, decimal> DynamicDiscounts
		{
			get; set;
		}

		public IOrderStub Order
		{
			get; set;
		}
	}
}
