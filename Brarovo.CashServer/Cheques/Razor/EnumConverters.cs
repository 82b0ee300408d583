/*
 * Translates server-side enumeration values into their counterparts in the print template models,
 * as extension methods used while building cheque data. Most converters are switches that throw
 * ArgumentOutOfRangeException for any value they do not list, so adding a member to a source enum
 * needs a matching case here. Two stand apart: GetProductItemState derives a cooking state from an
 * order item's timestamps, its service status and the parent order's status, and
 * ConvertToOperationKind falls back to None instead of throwing.
 */
using System;

using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Data.LongRunningOperations;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Data;
using IxteMex.PrintTemplates.Cheques.Razor.TemplateModels;

namespace Brarovo.CashServer.Cheques.Razor
{
	/// <summary>
	/// Методы расширения перечислений для представлений Razor.
	/// </summary>
	static class EnumConverters
	{
		/// <summary>
		/// Конвертирует вариант удаления элемента заказа в вариант для представления.
		/// </summary>
		internal static OrderEntryDeletionType Convert(this DeletionMethodType deletionMethodType)
		{
			// Maps the three deletion methods to same-named template values; any other value,
			// including one cast from an unlisted integer, throws.
			switch(deletionMethodType)
			{
				case DeletionMethodType.Deleted: return OrderEntryDeletionType.Deleted;
				case DeletionMethodType.Cancelled: return OrderEntryDeletionType.Cancelled;
				case DeletionMethodType.Returned: return OrderEntryDeletionType.Returned;
				default:
					throw new ArgumentOutOfRangeException("deletionMethodType", deletionMethodType, "Invalid deletion method type");
			}
		}

		/// <summary>
		/// Возвращает состояние готовки для элемента заказа.
		/// </summary>
		/// <param name="orderItem">Элемент заказа на кухню.</param>
		/// <param name="order">Родительский заказ элемента <paramref name="orderItem"/>.</param>
		internal static ProductItemState GetProductItemState(this ICookingOrderItem orderItem, IBaseOrder order)
		{
			// Both arguments are required: the item supplies its own timestamps and service
			// status, and the order supplies the BILL status checked in several branches.
			if(orderItem == null) throw new ArgumentNullException("orderItem");
			if(order == null) throw new ArgumentNullException("order");
			// The as cast yields null for items that are not service items, and the next check
			// treats that the same as NoService.
			var serviceOrderItem = (orderItem as IServiceOrderItem);
			// Plain kitchen items, and service items whose status is NoService, are judged only by
			// their timestamps, checked in a fixed order where the first match wins.
			if(serviceOrderItem == null || serviceOrderItem.Status == ServiceOrderItemState.NoService)
			{
				// A serve time outranks every other timestamp, so a served item stays Served, or
				// UnavailableServed once the order is in BILL, even if other times are missing.
				if(orderItem.ServeTime.HasValue)
				{
					return (order.Status == Brarovo.CashServer.Services.Data.OrderStatus.BILL ? ProductItemState.UnavailableServed : ProductItemState.Served);
				}
				// With no serve time and no print time the result is NotPrinted, whatever the
				// cooking timestamps hold.
				if(!orderItem.PrintTime.HasValue)
				{
					return ProductItemState.NotPrinted;
				}
				// Printed but never started is reported as Cancelled; for example, a print time
				// with a null cooking start gives Cancelled even when the order is in BILL,
				// because this check comes first.
				if(!orderItem.CookingStartTime.HasValue)
				{
					return ProductItemState.Cancelled;
				}
				// Once the order is in BILL, any item that was printed and started but not served
				// shows as UnavailableServed instead of a cooking state.
				if(order.Status == Brarovo.CashServer.Services.Data.OrderStatus.BILL)
				{
					return ProductItemState.UnavailableServed;
				}
				// Example: print and start times set, no finish time, order not in BILL gives
				// Cooking; add a finish time and the same item gives WaitingForService.
				return (orderItem.CookingFinishTime.HasValue ? ProductItemState.WaitingForService : ProductItemState.Cooking);
			}
			// Service items with a status other than NoService ignore kitchen timestamps entirely
			// and take their state from that status.
			switch(serviceOrderItem.Status)
			{
				// These three statuses always print as UnavailableServed, whatever the order
				// status.
				case ServiceOrderItemState.PreConfirmed:
				case ServiceOrderItemState.Confirmed:
				case ServiceOrderItemState.Served:
					return ProductItemState.UnavailableServed;
				// Introduced behaves like a served kitchen item: Served normally,
				// UnavailableServed once the order is in BILL.
				case ServiceOrderItemState.Introduced:
					return (order.Status == Brarovo.CashServer.Services.Data.OrderStatus.BILL ? ProductItemState.UnavailableServed : ProductItemState.Served);
				// Any other status raises ArgumentException rather than
				// ArgumentOutOfRangeException, with the status value in the message.
				default:
					var message = String.Format("Invalid service order item status: '{0}'", serviceOrderItem.Status);
					throw new ArgumentException(message);
			}
		}

		/// <summary>
		/// Конвертор статуса оплаты.
		/// </summary>
		internal static IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.PaymentItemStatus Convert(this Brarovo.Data.PaymentItemStatus paymentItemStatus)
		{
			// Ten payment statuses map by name to the template enum; the fully qualified names are
			// needed because both imported namespaces define PaymentItemStatus.
			switch(paymentItemStatus)
			{
				case Brarovo.Data.PaymentItemStatus.Indefinite: return IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.PaymentItemStatus.Indefinite;
				case Brarovo.Data.PaymentItemStatus.Approved: return IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.PaymentItemStatus.Approved;
				case Brarovo.Data.PaymentItemStatus.Declined: return IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.PaymentItemStatus.Declined;
				case Brarovo.Data.PaymentItemStatus.Error: return IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.PaymentItemStatus.Error;
				case Brarovo.Data.PaymentItemStatus.Cancelled: return IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.PaymentItemStatus.Cancelled;
				case Brarovo.Data.PaymentItemStatus.Deleted: return IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.PaymentItemStatus.Deleted;
				case Brarovo.Data.PaymentItemStatus.Recorded: return IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.PaymentItemStatus.Recorded;
				case Brarovo.Data.PaymentItemStatus.Reproduced: return IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.PaymentItemStatus.Reproduced;
				case Brarovo.Data.PaymentItemStatus.Processed: return IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.PaymentItemStatus.Processed;
				case Brarovo.Data.PaymentItemStatus.Pending: return IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.PaymentItemStatus.Pending;
				default:
					throw new ArgumentOutOfRangeException("paymentItemStatus", paymentItemStatus, "Invalid payment item status");
			}
		}

		/// <summary>
		/// Конвертор делает из <see cref="Brarovo.CashServer.Services.Data.Discounts.DiscountSource"/> в <see cref="Front.PrintTemplates.Cheques.Razor.TemplateModels.DiscountSource"/>.
		/// </summary>
		internal static IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.DiscountSource Convert(this Brarovo.CashServer.Services.Data.Discounts.DiscountSource discountSource)
		{
			// Only User (manual), Auto (marketing) and Plugin (loyalty) have a printable counterpart; any other source
			// throws.
			switch(discountSource)
			{
				case Brarovo.CashServer.Services.Data.Discounts.DiscountSource.User: return IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.DiscountSource.Manual;
				case Brarovo.CashServer.Services.Data.Discounts.DiscountSource.Auto: return IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.DiscountSource.Marketing;
				case Brarovo.CashServer.Services.Data.Discounts.DiscountSource.Plugin: return IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.DiscountSource.Loyalty;
				default:
					throw new ArgumentOutOfRangeException("discountSource", discountSource, "Invalid discount source");
			}
		}

		/// <summary>
		/// Конвертировать причину коррекции в модель для шаблонов.
		/// </summary>
		internal static CorrectionReason ConvertToTemplateModel(this Brarovo.CashServer.Services.Data.AgentTasks.CorrectionReason correctionReason)
		{
			// Only two reasons are handled: OwnInitiative becomes Selfreveal and Warrant becomes
			// DecisionOrOrderByTaxAuthorities; any other value throws with no message.
			switch(correctionReason)
			{
				case Brarovo.CashServer.Services.Data.AgentTasks.CorrectionReason.OwnInitiative:
					return CorrectionReason.Selfreveal;
				case Brarovo.CashServer.Services.Data.AgentTasks.CorrectionReason.Warrant:
					return CorrectionReason.DecisionOrOrderByTaxAuthorities;
				default:
					throw new ArgumentOutOfRangeException(nameof(correctionReason), correctionReason, null);
			}
		}
		
		/// <summary>
		/// Конвертирует тип длительной операции в модель для шаблонов.
		/// </summary>
		/// <param name="operationType">Выполняемая операция.</param>
		internal static OperationKind ConvertToOperationKind(this OperationType operationType)
		{
			// Most operation types map to the same-named kind, so this list has to be kept in step
			// by hand with both enums.
			switch(operationType)
			{
				case OperationType.BalanceEquivalency:
					return OperationKind.BalanceEquivalency;
				case OperationType.CalculateOrderThresholds:
					return OperationKind.CalculateOrderThresholds;
				case OperationType.CardRegistration:
					return OperationKind.CardRegistration;
				case OperationType.CashOut:
					return OperationKind.CashOut;
				case OperationType.CreateOlapReport:
					return OperationKind.CreateOlapReport;
				case OperationType.DownloadRestaurant:
					return OperationKind.DownloadRestaurant;
				case OperationType.DownloadServerSettings:
					return OperationKind.DownloadServerSettings;
				case OperationType.ExternalActions:
					return OperationKind.ExternalActions;
				case OperationType.FixingFastLunchMoscowHalls:
					return OperationKind.FixingFastLunchMoscowHalls;
				case OperationType.LoyaltyActions:
					return OperationKind.LoyaltyActions;
				case OperationType.None:
					return OperationKind.None;
				case OperationType.PrecheckOrder:
					return OperationKind.PrecheckOrder;
				case OperationType.PrecheckOrderOnWebhook:
					return OperationKind.PrecheckOrderOnWebhook;
				case OperationType.OnlinePaymentConfirm:
					return OperationKind.OnlinePaymentConfirm;
				case OperationType.OlapReportCustomization:
					return OperationKind.OlapReportCustomization;
				case OperationType.OnlineOrderCheckingByApi:
					return OperationKind.OnlineOrderCheckingByApi;
				case OperationType.RestaurantSync:
					return OperationKind.RestaurantSync;
				case OperationType.TableLayoutDemo:
					return OperationKind.TableLayoutDemo;
				case OperationType.UploadServerSettings:
					return OperationKind.UploadServerSettings;
				case OperationType.UploadGuestApp:
					return OperationKind.UploadGuestApp;
				case OperationType.FedExFareEstimate:
					return OperationKind.FedExFareEstimate;
				case OperationType.FedExUpdateDeliveryRequest:
					return OperationKind.FedExUpdateDeliveryRequest;
				case OperationType.FedExTrackShipments:
					return OperationKind.FedExTrackShipments;
				case OperationType.FedExMarkTagAsRead:
					return OperationKind.FedExMarkTagAsRead;
				case OperationType.FedExSendDeliveryRequest:
					return OperationKind.FedExSendDeliveryRequest;
				case OperationType.FedExCancelTag:
					return OperationKind.FedExCancelTag;
				case OperationType.FedExValidateAddress:
					return OperationKind.FedExValidateAddress;
				case OperationType.LibraDelivery:
					return OperationKind.LibraDelivery;
				case OperationType.EnvoyOnlineOrder:
					return OperationKind.EnvoyOnlineOrder;
				case OperationType.DatabaseBackup:
					return OperationKind.DatabaseBackup;
				case OperationType.SendVkOrder:
					return OperationKind.DatabaseBackup;
				// Unlike the other converters, an unlisted operation type does not throw but
				// prints as None, so a type added without a case here is shown as None.
				default:
					return OperationKind.None;
			}
		}

		/// <summary>
		/// Конвертор статуса доставки.
		/// </summary>
		internal static IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.DeliveryStatus Convert(this Brarovo.CashServer.Services.Data.DeliveryStatus deliveryStatus)
		{
			// Seven delivery statuses map by name; any other value throws.
			switch(deliveryStatus)
			{
				case Brarovo.CashServer.Services.Data.DeliveryStatus.Wait: return IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.DeliveryStatus.Wait;
				case Brarovo.CashServer.Services.Data.DeliveryStatus.CookingBegan: return IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.DeliveryStatus.CookingBegan;
				case Brarovo.CashServer.Services.Data.DeliveryStatus.CookingFinished: return IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.DeliveryStatus.CookingFinished;
				case Brarovo.CashServer.Services.Data.DeliveryStatus.PostProc: return IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.DeliveryStatus.PostProc;
				case Brarovo.CashServer.Services.Data.DeliveryStatus.Order: return IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.DeliveryStatus.Order;
				case Brarovo.CashServer.Services.Data.DeliveryStatus.Delivered: return IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.DeliveryStatus.Delivered;
				case Brarovo.CashServer.Services.Data.DeliveryStatus.Confirmed: return IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.DeliveryStatus.Confirmed;
				default:
					throw new ArgumentOutOfRangeException("deliveryStatus", deliveryStatus, "Invalid delivery status");
			}
		}

		/// <summary>
		/// Конвертирует статус обработки товара на кухне в статус для представления.
		/// </summary>
		internal static KitchenProcessingStatus ConvertToKitchenProcessingStatus(this ProductProcessingStatus productProcessingStatus)
		{
			// The short form collapses the seven kitchen statuses into four: NoPrinter becomes
			// Indefinite, Served and Cancelled keep their meaning, and every state in between
			// counts as Cooking.
			switch (productProcessingStatus)
			{
				case ProductProcessingStatus.NoPrinter:
					return KitchenProcessingStatus.Indefinite;

				// Example: a product that is only Printed, or already Ended, still reads as
				// Cooking here; the extended converter below tells them apart.
				case ProductProcessingStatus.NotPrinted:
				case ProductProcessingStatus.Printed:
				case ProductProcessingStatus.Cooking:
				case ProductProcessingStatus.Ended:
					return KitchenProcessingStatus.Cooking;

				case ProductProcessingStatus.Served:
					return KitchenProcessingStatus.Served;

				case ProductProcessingStatus.Cancelled:
					return KitchenProcessingStatus.Cancelled;

				default:
					throw new ArgumentOutOfRangeException(
						nameof(productProcessingStatus), productProcessingStatus, @"Invalid product processing status");
			}
		}

		/// <summary>
		/// Конвертирует статус обработки товара на кухне в расширенный статус для представления.
		/// </summary>
		internal static KitchenProcessingStatusExtended ConvertToKitchenProcessingStatusExtended(this ProductProcessingStatus productProcessingStatus)
		{
			// The extended form keeps all seven kitchen statuses distinct, mapping each to the
			// same-named value.
			switch (productProcessingStatus)
			{
				case ProductProcessingStatus.NoPrinter:
					return KitchenProcessingStatusExtended.NoPrinter;

				case ProductProcessingStatus.NotPrinted:
					return KitchenProcessingStatusExtended.NotPrinted;

				case ProductProcessingStatus.Printed:
					return KitchenProcessingStatusExtended.Printed;

				case ProductProcessingStatus.Cooking:
					return KitchenProcessingStatusExtended.Cooking;

				case ProductProcessingStatus.Ended:
					return KitchenProcessingStatusExtended.Ended;
					
				case ProductProcessingStatus.Served:
					return KitchenProcessingStatusExtended.Served;

				case ProductProcessingStatus.Cancelled:
					return KitchenProcessingStatusExtended.Cancelled;

				// Both kitchen converters throw for any value outside these seven, so a new
				// ProductProcessingStatus member must be added to each switch.
				default:
					throw new ArgumentOutOfRangeException(
						nameof(productProcessingStatus), productProcessingStatus, @"Invalid product processing status");
			}
		}
	}
}
