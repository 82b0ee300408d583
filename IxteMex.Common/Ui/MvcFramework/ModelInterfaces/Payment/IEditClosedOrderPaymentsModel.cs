/*
 * Contracts for editing the payments of a closed order. The top model lists payment items, adds
 * and removes them and tracks a current item. It drives a money numpad through SetCurrentSum and
 * SetExactSum and reports order details and totals. Item models expose a sum, selection and edit
 * or delete permissions. Payment items add optional minimum and maximum sums, a payment kind and
 * currency display strings.
 */
using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Framework.Attributes;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Orders;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ValueInput;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Payment
{
    [RequiresProxy(EntityProxyFactoryName="EditClosedOrderPaymentsViewService.EditClosedOrderPaymentsModelProxyFactory")]
	public interface IEditClosedOrderPaymentsModel : IDisposable
	{
		/// <summary>
		/// Observable коллекция добавленных платежей и бонусов с возможностью выбора
		/// </summary>
		IReadOnlyObservableCollection<IPaymentItemModel> PaymentItems { get; }

		/// <summary>
		/// Плоская коллекция, включает только выбранные платежи и бонусы
		/// </summary>
		IReadOnlyObservableCollection<IPaymentItemBaseModel> PaymentItemsWrapper { get; }

		/// <summary>
		/// Adding takes the underlying IPaymentItem, while removal takes the wrapping
		/// IPaymentItemModel.
		/// </summary>
		void AddPaymentItem(IPaymentItem paymentItem);

		IBaseOrder Order { get; }

		IMoneyValueInputModel SumNumpadState { get; }

		/// <summary>
		/// needUpdateModel is true when omitted, so callers must pass false explicitly to change
		/// that.
		/// </summary>
		void RemovePaymentItemModel(IPaymentItemModel model, bool needUpdateModel = true);

		/// <summary>
		/// CurrentPaymentItem and CurrentPaymentInfo share one type but are set independently.
		/// </summary>
		IPaymentItemModel CurrentPaymentItem { get; set; }
		IPaymentItemModel CurrentPaymentInfo { get; set; }

		void SetCurrentSum(decimal value);
		void SetExactSum();

		int OrderNumber { get; }

		DateTime OrderOpenTime { get; }

		string OrderWaiter { get; }

		int OrderTable { get; }

		decimal TotalSum { get; }
		decimal TotalPayIn { get; }
		/// <summary>
		/// PayInSum is a string, while TotalPayIn is the decimal amount.
		/// </summary>
		string PayInSum { get; }
		bool CanApplyPaymentChanges { get; }
		bool IsNumpadEnabled { get; }
		PaymentTypeAndCurrency CurrentPaymentTypeAndCurrency { get; }
	}

    [RequiresProxy(EntityProxyFactoryName="EditClosedOrderPaymentsViewService.PaymentItemBaseModelProxyFactory")]
	public interface IPaymentItemBaseModel
	{
		string Name { get; }

		bool AllowDelete { get; }

		bool AllowEdit { get; }

		decimal Sum { get; }

		bool IsSelected { get; set; }
	}

    [RequiresProxy(EntityProxyFactoryName="EditClosedOrderPaymentsViewService.PaymentItemModelProxyFactory")]
	public interface IPaymentItemModel : IPaymentItemBaseModel
	{
		/// <summary>
		/// Both bounds are nullable, so either may be absent.
		/// </summary>
		decimal? MinSum { get; }
		decimal? MaxSum { get; }

		IPaymentItem Item { get; }

		IPaymentType Type { get; }
		void Update();

		void UpdateSums();

		/// <summary>
		/// A method, unlike the AllowDelete property that the base model exposes.
		/// </summary>
		bool CanDeleteWithoutProcessing();

		PaymentKind Kind { get; }

		/// <summary>
		/// The sum is given as text in the main currency and in an additional one.
		/// </summary>
		string MainCurrencySum { get; }
		string AdditionalCurrencySum { get; }
        string ShortName { get; }
	}
}
