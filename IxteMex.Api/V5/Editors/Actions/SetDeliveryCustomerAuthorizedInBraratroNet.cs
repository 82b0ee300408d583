extern alias IxteMexApiV5;
using IxteMexApiV5::IxteMex.Api.V5;
using IxteMexApiV5::IxteMex.Api.V5.Editors;
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.Data;
using IxteMex.Api.Extensions;
using IxteMexApiV5::IxteMex.Api.V5.Data.Common;
using IxteMexApiV5::IxteMex.Api.V5.Editors.Stubs;

namespace IxteMex.Api.V5.Editors.Actions
{
	/// <summary>
	/// This edit action checks that delivery's IsCustomerAuthorizedInBraratroNet flag may be changed.
	/// This action is for internal use only.
	/// </summary>
	[Serializable]
	internal sealed class SetDeliveryCustomerAuthorizedInBraratroNet : IEditActionBase
	{
		/// <summary>
		/// Order with delivery information to set IsCustomerAuthorizedInBraratroNet.
		/// Note that changing IsCustomerAuthorizedInBraratroNet of credited delivery isn't permitted.
		/// </summary>
		public IDeliveryOrderStub Order { get; set; }
		
		#region Apply
		
		// Validates input.
		private static void Apply(IDeliveryOrderBuilder order,
		                          SessionContext context)
		{
			EditSessionWriter.CheckDeliveryIsNewOrUnconfirmedForChangingProperty(order, "IsCustomerAuthorizedInBraratroNet");
		}
		
		#endregion

		IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
		{
			var entity = Order as IEntity;
			if (entity != null)
				yield return entity.Id;
		}
		
		IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
		{
			return Enumerable.Empty<Permission>();
		}
		
		void IEditActionBase.PreCheckArguments(SessionContext context)
		{
			if (Order == null)
				throw new ArgumentNullException("SetDeliveryCustomerAuthorizedInBraratroNet.Order");
		}
		
		void IEditActionBase.WriteChanges(
			[NotNull] SessionContext context,
			[NotNull] IDictionary<int, object> createdEntities,
			[NotNull] IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities,
			int i)
		{
			// Extract arguments
			IDeliveryOrderBuilder order = EditSessionWriter.GetDeliveryOrder(createdEntities, context.CachedEntities, Order);

			Apply(order, context);
			
			// This ensures that changes won't be lost if method throws following exception.
			context.CachedEntities.AddChangedDeliveryOrder(order);
		}
		
		void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
		{
			var newOrder = Order as INewEntityStub;
			if (newOrder != null)
				EditSessionWriter.CheckNewEntityStub((NewEntityStub)newOrder, sessionNumber, actionIndex);
		}
	}
}
