extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;

using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment;
using IxteMexApiV10Preview1::IxteMex.Api.Editors.Stubs;
using IxteMex.Api.Extensions;
using IProductGroup = Brarovo.CashServer.Services.Data.IProductGroup;
using IProduct = Brarovo.CashServer.Services.Data.IProduct;

namespace IxteMex.Api.V10Preview1.Editors.Actions
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	/// <summary> Добавляет в заказ позицию модификатора </summary>
	[Serializable]
	internal sealed class AddOrderModifierItemToCompoundItem : IEditActionBase
	{
		/// <summary>
		/// The modifier is created against the combo's common modifiers. The combo's amount is
		/// passed as the base amount, along with its fixed common simple and group modifiers.
		/// </summary>
		private static ActionResult<IChoiceBindingEntryBuilder> Apply(int amount, int? payableAmount,
		                                                              decimal? predefinedPrice, IProduct modifier,
		                                                              IProductGroup parentGroup,
		                                                              IBaseOrderBuilder order,
		                                                              ICompoundOrderItemBuilder compoundItem,
		                                                              SessionContext context)
		{
			// The range check on the parent modifier group is switched on here, so adding to a
			// group that is already full is rejected rather than stored.
			var addedModifier = EditSessionWriter.CreateModifier(Guid.NewGuid(), amount,
			                                                     payableAmount,
			                                                     compoundItem.GetAmount(),
			                                                     predefinedPrice,
			                                                     modifier, parentGroup, order,
			                                                     compoundItem.FixedCommonSimpleModifiers,
			                                                     compoundItem.FixedCommonGroupModifiers,
			                                                     compoundItem, true,
			                                                     context, newlyAdded: true);

			// The new entry is added to CommonModifiers only after CreateModifier returns, so a
			// failure leaves the combo unchanged.
			compoundItem.CommonModifiers.Add(addedModifier.Entity);
			return addedModifier;
		}

		/// <value> Количество </value>
		public int Amount { get; set; }

		/// <value> Количество к оплате </value>
		public int? PayableAmount { get; set; }

		/// <value> Предопределённая цена </value>
		public decimal? PredefinedPrice { get; set; }

		/// <value> Модификатор из которого создаётся позиция</value>
		public IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProduct Modifier { get; set; }

		/// <value> Опциональный родительский модификатор из которого создаётся позиция. Необходимо для того, чтобы устанавливать правильную цену</value>
		public IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProductGroup ParentGroup { get; set; }

		/// <value> Заказ у которого добавлять позицию </value>
		public IOrderStub Order { get; set; }

		/// <value> Заказанный комбо к которому добавить позицию </value>
		public IOrderCompoundItemStub CompoundItem { get; set; }

		string IEditActionBase.Description => GetType().Name;

		/// <summary>
		/// Only the order is locked. The combo is never locked on its own and relies on its order's
		/// lock.
		/// </summary>
		IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
		{
			// A new order stub is not an entity, so no id comes back for it.
			if (Order is IxteMexApiV10Preview1::IxteMex.Api.Data.Common.IEntity orderEntity)
				yield return orderEntity.Id;
		}

		IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
		{
			// No permission is required.
			return Array.Empty<Permission>();
		}

		/// <summary>
		/// The exception messages name AddOrderModifierItem rather than this class, so a log will
		/// show that prefix for these failures too.
		/// </summary>
		void IEditActionBase.PreCheckArguments(SessionContext context)
		{
			if (Modifier == null)
				throw new ArgumentNullException(nameof(AddOrderModifierItem) + "." + nameof(Modifier));
			if (Order == null)
				throw new ArgumentNullException(nameof(AddOrderModifierItem) + "." + nameof(Order));
			// The combo is required. A null here fails before any lookup in the session.
			if (CompoundItem == null)
				throw new ArgumentNullException(nameof(AddOrderModifierItem) + "." + nameof(CompoundItem));

			PreCheckArguments(Amount, PayableAmount, PredefinedPrice, Modifier, ParentGroup,
			                  Order, CompoundItem);
		}

		/// <summary>
		/// Only the amount, payable amount and price are checked, through AddOrderModifierItem's
		/// shared rule; the other arguments are ignored.
		/// </summary>
		private void PreCheckArguments([AutoGenerated] int amount, [AutoGenerated] int? payableAmount, [AutoGenerated] decimal? predefinedPrice,
		                               [AutoGenerated] IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProduct modifier, [AutoGenerated] IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProductGroup parentGroup,
		                               [AutoGenerated] IOrderStub order, [AutoGenerated] IOrderCompoundItemStub compoundItem)
		{
			AddOrderModifierItem.PreCheckArguments(amount, payableAmount, predefinedPrice);
		}

		private void CheckArguments([AutoGenerated] int amount, [AutoGenerated] int? payableAmount, [AutoGenerated] decimal? predefinedPrice,
		                            [AutoGenerated] IProduct modifier, [AutoGenerated] IProductGroup parentGroup,
		                            [AutoGenerated] IBaseOrderBuilder order, [AutoGenerated] ICompoundOrderItemBuilder compoundItem,
		                            SessionContext context)
		{
			// The combo is cast to ICookingOrderItemBuilder for the shared check, so a combo
			// builder that isn't one throws InvalidCastException.
			AddOrderModifierItemWithPredefinedId.CheckArguments(amount, order, modifier, compoundItem, context, Modifier);
		}

		void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities,
		                                  IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
		{
			var amount = Amount;
			var payableAmount = PayableAmount;
			var predefinedPrice = PredefinedPrice;
			var modifier = EditSessionWriter.GetProduct(Modifier);
			var parentGroup = ParentGroup == null ? null : EditSessionWriter.GetProductGroup(ParentGroup);
			// The order must be resolved before the combo, because the combo's converter needs the
			// resolved order.
			var order = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, Order);
			var compoundItem = EditSessionWriter.GetOrderCompoundItem(createdEntities, CompoundItem, () => EditSessionWriter.ConvertOrderCompoundItem(CompoundItem, order));

			// The checks come before Apply, so a failure adds nothing to the combo and leaves the
			// session maps untouched.
			CheckArguments(amount, payableAmount, predefinedPrice, modifier, parentGroup, order, compoundItem, context);
			var addedModifier = Apply(amount, payableAmount, predefinedPrice, modifier, parentGroup, order, compoundItem, context);
			// Results are stored under index i so later actions can refer to the created modifier.
			createdEntities[i] = addedModifier.Entity;
			actionNumbersToCreatedApiEntities[i] = addedModifier;
			// The order is recorded as changed only after the combo has been altered.
			context.CachedEntities.AddChangedOrder(order);
		}

		void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
		{
			// A new stub must come from an earlier action in the same session, and an existing
			// order must resolve as an order entity. The combo is checked only when it is a new
			// stub.
			if (Order is INewEntityStub)
				EditSessionWriter.CheckNewEntityStub((NewEntityStub) Order, sessionNumber, actionIndex);
			else
				EditSessionWriter.CheckExistingEntityStub<IBaseOrderEntity>(Order);
			if (CompoundItem is INewEntityStub)
				EditSessionWriter.CheckNewEntityStub((NewEntityStub) CompoundItem, sessionNumber, actionIndex);
		}

		public override string ToString()
		{
			return $@"{GetType().Name}: Amount=""{Amount}"", PayableAmount=""{PayableAmount}"", PredefinedPrice=""{PredefinedPrice}"", Modifier=""{(Modifier as IxteMexApiV10Preview1::IxteMex.Api.Data.Common.IEntity)?.Id.ToString() ?? Modifier?.ToString() ?? "null"}"", ParentGroup=""{(ParentGroup as IxteMexApiV10Preview1::IxteMex.Api.Data.Common.IEntity)?.Id.ToString() ?? ParentGroup?.ToString() ?? "null"}"", Order=""{(Order as IxteMexApiV10Preview1::IxteMex.Api.Data.Common.IEntity)?.Id.ToString() ?? Order?.ToString() ?? "null"}"", CompoundItem=""{(CompoundItem as IxteMexApiV10Preview1::IxteMex.Api.Data.Common.IEntity)?.Id.ToString() ?? CompoundItem?.ToString() ?? "null"}""";
		}
	}
}
