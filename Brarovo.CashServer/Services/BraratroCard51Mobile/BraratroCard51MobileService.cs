/*
 * Serves a mobile client's JSON requests against cash-server orders. Process decodes each request
 * and dispatches it by method type to version lookup, guest check-in, payment update or order
 * lookup, then wraps the result in a JSON response. Orders are found by id, or by a short code
 * that matches the order half of the authorization code printed in the bill cheque footer.
 * Check-in and update change the order through a builder and persist it only in SaveOrder under an
 * order lock, so a request that fails earlier leaves the stored order unchanged. Init creates the
 * listener only on an enabled main cash, and Dispose releases it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;

using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.BraratroCard51;
using Brarovo.CashServer.Services.Data.BraratroCard51.Contracts;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Common;
using IxteMex.Localization.Resources;

using braratroCard5.Mobile.Contracts;
using braratroCard5.Mobile.Contracts.Data;
using braratroCard5.Mobile.Contracts.Version;

using RabbitMqClient;
using Wintellect.PowerCollections;

namespace Brarovo.CashServer.Services.BraratroCard51Mobile
{
	internal sealed class BraratroCard51MobileService : ServiceBase, IBraratroCard5MobileService, IInitable, IDisposable
	{
		#region Fields

		// The protocol version this server answers (1.0: our choice; no file gives the number).
		internal static readonly ProtocolVersion Version = new ProtocolVersion(1, 0);

		/// <summary>
		/// Created by Init only when IsEnabled holds and this is the main cash; otherwise it stays
		/// null, which Dispose allows for.
		/// </summary>
		private IBraratroCard51MobileListener braratroCard51MobileListener;

		#endregion

		public BraratroCard51MobileService(IServiceProvider serviceProvider)
			: base(serviceProvider)
		{
		}

        public bool IsEnabled
		{
			get
            {
                // True only when the module's own setting is on and the license contains the given
                // module; Init checks this first.
                return Services.BraratroCard51.IsEnabled && Services.License.IsModulePresent(21026301);
            }
		}

		#region Init

		public void Init()
		{
			// Both early returns below leave the listener field null.
			if (!IsEnabled)
			{
				Log.Info("braratroCard (old) or braratroCard (old) Mobile is not enabled. braratroCard (old) MobileListener won't be initialized");
				return;
			}

			if (!ServiceFactory.Instance.MainCash.IsMainCash)
			{
				Log.Info("Not a main cash. braratroCard (old) MobileListener won't be initialized.");
				return;
			}

			braratroCard51MobileListener = new BraratroCard51MobileListener();
		}

		#endregion
		
		#region Methods implementation

		/// <summary>
		/// Only the footer slot of the returned ChequeExtensions is filled, with the authorization
		/// code whose order half FindOrder later accepts as a short code.
		/// </summary>
		public ChequeExtensions OnBillChequePrinted(IBaseOrder order)
		{
			if (order == null)
				throw new ArgumentNullException("order");

			Log.InfoFormat("Request bill cheque for order {0} ({1}).", order.Number, order.Id);
			XElement footer = GetChequeFooter(order);
			return new ChequeExtensions(null, null, null, footer);
		}

		/// <exception cref="BraratroCard51MobileException">Произошла ошибка при вызове метода.</exception>
		public string Process(string requestMessage)
		{
			// The envelope carries a method type and a Body that holds the method's own JSON, so
			// each case below decodes Body a second time.
			BizToFrontRequest request = requestMessage.FromJson<BizToFrontRequest>();

			object result;

			switch (request.Type)
			{
				case MethodType.GetVersion:
					result = GetVersion();
					break;
				case MethodType.Checkin:
					CheckinRequest checkinRequest = request.Body.FromJson<CheckinRequest>();
					result = Checkin(checkinRequest);
					break;
				case MethodType.UpdateOrder:
					var updateOrderRequest = request.Body.FromJson<UpdateOrderRequest>();
					result = Update(updateOrderRequest);
					break;
				case MethodType.GetOrder:
					var getOrderRequest = request.Body.FromJson<GetOrderRequest>();
					result = GetOrder(getOrderRequest);
					break;
				default:
					// A method type not listed here is rejected with ArgumentOutOfRangeException
					// rather than a BraratroCard51MobileException.
					throw new ArgumentOutOfRangeException();
			}
			// The result is serialized to JSON, and that string is wrapped in a FrontToBizResponse
			// that is serialized again, so the reply nests JSON inside JSON.
			return FrontToBizResponse.CreateResult(result.ToJson()).ToJson();
		}

		private static GetVersionResponse GetVersion()
		{
			return new GetVersionResponse { Version = Version };
		}

		/// <exception cref="BraratroCard51MobileException">Произошла ошибка при вызове метода.</exception>
		private braratroCard5.Mobile.Contracts.Data.CheckinResult Checkin(CheckinRequest checkinRequest)
		{
			var order = FindOrder(checkinRequest);
			// Check-in is allowed for NEW and BILL orders; any other status throws
			// InvalidOrderStatusForCheckin without touching the order.
			switch (order.Status)
			{
				case OrderStatus.NEW:
				case OrderStatus.BILL:{
					var authorizationData = BraratroCard51MobileRequestConverter.ToPosDto(checkinRequest);

					var orderBuilder = order.CreateBuilder();
					// The asynchronous check-in is waited on synchronously; Call turns any failure
					// into an BraratroCard51MobileException, and in that case the order is not saved.
					var result = Call(CheckinGuest(authorizationData, orderBuilder));
					// Whatever CheckinGuest changed on the builder is persisted here in one save
					// under the order lock.
					SaveOrder(order, orderBuilder);
					return BraratroCard51MobileResponseConverter.ToBizDto(result, order);}
				default:
					string message = string.Format("Can not checkin to order with id={0} in status={1}. Short code {2}.", order.Id, order.Status, checkinRequest.ShortCode);
					Log.Info(message);
					throw new BraratroCard51MobileException(message, BraratroCard51MobileExceptionCode.InvalidOrderStatusForCheckin);
			}
		}


		/// <exception cref="BraratroCard51MobileException">Произошла ошибка при вызове метода.</exception>
		private async System.Threading.Tasks.Task<Brarovo.CashServer.Services.Data.BraratroCard51.Contracts.CheckinResult> CheckinGuest(AuthorizationData authorizationData, IBaseOrderBuilder order)
		{
			// Read once here; a null settings object later yields an empty campaign list instead
			// of an error.
			var settings = Services.BraratroCard51.Settings;

			// The credential is searched as a phone number; when several local customers match,
			// only the first one is bound.
			var customer = Services.Search.SearchCustomersByPhone(authorizationData.Credential).FirstOrDefault();
			if (customer != null)
			{
				// Check login. Trying to bind by phone number
				await Services.CustomerToOrderBinding.AddCustomerToOrder(order, customer);
			}
			else
			{
				// With no local match, a customer is looked up or created from the loyalty side,
				// and it is saved only when binding to the order reports success.
				var foundInBraratroCard51Customer = await Services.CustomerToOrderBinding.TryFindOrCreateNewCustomerInRmsByBraratroCard51Customer(authorizationData);
				if (foundInBraratroCard51Customer != null)
				{
					if (await Services.CustomerToOrderBinding.AddCustomerToOrder(order, foundInBraratroCard51Customer))
						foundInBraratroCard51Customer.Save();
				}
				else
				{
					// Register guest. Identified by phone number
					await Services.BraratroCard51.RegisterGuest(authorizationData.Credential, null, authorizationData.Credential, null, null, null, null, null);

					// Try find registered user
					foundInBraratroCard51Customer = await Services.CustomerToOrderBinding.TryFindOrCreateNewCustomerInRmsByBraratroCard51Customer(authorizationData);
					// If even the newly registered guest can't be found, check-in continues
					// without a bound customer and still requests payments.
					if (foundInBraratroCard51Customer == null)
					{
						Log.WarnFormat("Can not checkin in order with id={0}. Registered user not found.", order.Id);
					}
					else
					{
						foundInBraratroCard51Customer.Save();
						await Services.CustomerToOrderBinding.AddCustomerToOrder(order, foundInBraratroCard51Customer);
					}
				}
			}

			// Get payments
			var campaigns = settings == null ?
				Array.Empty<IBraratroCard51MarketingCampaign>()
				: ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<IBraratroCard51PaymentType>()
					.SelectMany(pt => settings.MarketingCampaigns.GetOrDefault(pt.Id, new List<IBraratroCard51MarketingCampaign>())).ToArray();

            var orderAuthorizationData = order.BraratroCard51Info.AuthorizationData;
            if (orderAuthorizationData != null)
			{
                // The stored authorization data is replaced by a copy that keeps the credential
                // and search scope but sets both trailing flags to false, before payments are
                // requested.
                order.BraratroCard51Info.AuthorizationData = new AuthorizationData(orderAuthorizationData.Credential, orderAuthorizationData.SearchScope, false, false);
			}

			// Campaign ids come from each non-deleted payment type's entry in
			// settings.MarketingCampaigns, and a type without an entry adds none; for example, two
			// types linked to 2 and 1 campaigns send 3 ids.
			return await Services.BraratroCard51.GetPayments(order, campaigns.Select(i => i.Id).ToArray());
		}

		/// <exception cref="BraratroCard51MobileException">Произошла ошибка при вызове метода.</exception>
		private UpdateOrderResult Update(UpdateOrderRequest updateOrderRequest)
		{
			var order = FindOrderById(updateOrderRequest.OrderId);
			// Check-in also accepts NEW orders, but payments can be updated only while the
			// order is BILL.
			if (order.Status != OrderStatus.BILL)
			{
				var message = string.Format("Can not update order with id={0} in status={1}", order.Id, order.Status);
				Log.Info(message);
				throw new BraratroCard51MobileException(message, BraratroCard51MobileExceptionCode.InvalidOrderStatusForUpdate);
			}

			var orderBuilder = order.CreateBuilder();

			// Payments is copied to a list. A validation failure inside throws before SaveOrder,
			// so any removals already made on the builder are never saved.
			AddOrReplacePayments(orderBuilder, updateOrderRequest.Payments.ToList());

			SaveOrder(order, orderBuilder);
			return UpdateOrderResult.CreateSuccess();
		}

		/// <exception cref="BraratroCard51MobileException">Произошла ошибка при вызове метода.</exception>
		private void AddOrReplacePayments(IBaseOrderBuilder orderBuilder, List<PaymentRequest> newPayments)
		{
			var settings = ServiceFactory.Instance.BraratroCard51.Settings;

			// Requests are grouped by their resolved payment type, so that all requests for one
			// type become a single payment item in the second loop.
			var newPaymentsByPaymentType = new MultiDictionary<IPaymentType, PaymentRequest>(false);

			foreach (var paymentRequest in newPayments)
			{
				// A campaign id resolves to each payment type whose campaign list contains it;
				// exactly one type must match, otherwise CannotDeterminePaymentType is thrown.
				var linkedPaymentTypes = settings.MarketingCampaigns.Where(p => p.Value.Select(i => i.Id).Contains(paymentRequest.MarketingCampaignId)).Select(p => ServiceFactory.Instance.EntitiesManager.ServerEntities.Get<IBraratroCard51PaymentType>(p.Key)).ToList();
				if (linkedPaymentTypes.IsEmpty())
					throw new BraratroCard51MobileException(string.Format("There is no payment type linked to marketingCampaignId {0}", paymentRequest.MarketingCampaignId), BraratroCard51MobileExceptionCode.CannotDeterminePaymentType);
				if (linkedPaymentTypes.Count > 1)
					throw new BraratroCard51MobileException(string.Format("There are several payment types linked to marketingCampaignId {0}: {1}", paymentRequest.MarketingCampaignId, string.Join(",", linkedPaymentTypes.Select(p => p.Id))), BraratroCard51MobileExceptionCode.CannotDeterminePaymentType);
				var linkedPaymentType = linkedPaymentTypes.Single();
				// Hidden payment types are accepted here because allowHidden is true, but deleted,
				// disabled, order-invalid or incompatible ones are not.
				if (!CheckPaymentTypeIsValidForOrder(linkedPaymentType, orderBuilder, true))
				{
					string message = string.Format("Can not add payment. Payment type={0}[{1}] not available.", linkedPaymentType.Name, linkedPaymentType.Id);
					Log.Warn(message);
					throw new BraratroCard51MobileException(message, BraratroCard51MobileExceptionCode.PaymentTypeUnavailable);
				}

				// A payment type already used as a prepayment on this order can't also take a
				// mobile payment.
				if (orderBuilder.GetPrepayItems().Any(i => i.BaseType.Equals(linkedPaymentType)))
				{
					string message = string.Format("Can not add payment. Payment type={0}[{1}] already exist in order as prepayment.", linkedPaymentType.Name, linkedPaymentType.Id);
					Log.Warn(message);
					throw new BraratroCard51MobileException(message, BraratroCard51MobileExceptionCode.PaymentAlreadyExist);
				}

				// SingleOrDefault throws InvalidOperationException if the builder already holds
				// two payments of this type.
				var existingPayment = orderBuilder.GetPaymentItems().SingleOrDefault(p => p.BaseType.Equals(linkedPaymentType));
				if (existingPayment != null)
				{
					// Only an external payment that is already Processed is replaced. It is
					// removed at once, so a second request for the same type in this call finds no
					// existing payment and passes; any other status rejects the request.
					if (existingPayment.IsExternal && existingPayment.Status == PaymentItemStatus.Processed)
						Services.Orders.RemoveExternalPaymentItemForce(orderBuilder, existingPayment);
					else
					{
						string message = string.Format("Can not add payment. Payment type={0}[{1}] already exist in order with status {2}.", linkedPaymentType.Name, linkedPaymentType.Id, existingPayment.Status);
						Log.Warn(message);
						throw new BraratroCard51MobileException(message, BraratroCard51MobileExceptionCode.PaymentAlreadyExist);
					}
				}

				Log.Info(string.Format("Try to add payment sum={0} to order={1} for marketingCampaignId={2}, walletId={3}, payment type={4}[{5}]", paymentRequest.Sum, orderBuilder.Id, paymentRequest.MarketingCampaignId, paymentRequest.WalletId, linkedPaymentType.Name, linkedPaymentType.Id)); 

				newPaymentsByPaymentType.Add(linkedPaymentType, paymentRequest);
			}

			// This loop runs only after every request has passed validation, so the builder gets
			// either all the new payments or none.
			foreach (var paymentGroup in newPaymentsByPaymentType)
			{
				// The order snapshot is taken only to derive the authorization code.
				var order = orderBuilder.ToBaseOrder();

				var payment = (IBraratroCard51PaymentItem)paymentGroup.Key.GetPaymentItem();
				// The payment takes the sum of all requests grouped under this type; for example,
				// requests of 100 and 50 for two campaigns of one type give a single payment of
				// 150.
				payment.Sum = paymentGroup.Value.Sum(p => p.Sum);
				payment.IsExternal = true;
				var authorizationCode = GetAuthorizationCode(order);
				// The payment carries the same company-order code that the cheque footer prints,
				// with search scope PreviousReturn.
				payment.AuthorizationData = new AuthorizationData(authorizationCode, SearchScope.PreviousReturn);

				ServiceFactory.Instance.Orders.AddExternalPaymentItem(orderBuilder, payment);
			}
		}

		/// <summary>
		/// The checks run in order and stop at the first failure; the delivery flag comes from
		/// whether the builder is a delivery order builder.
		/// </summary>
		private static bool CheckPaymentTypeIsValidForOrder(IPaymentType paymentType, IBaseOrderBuilder order, bool allowHidden = false)
		{
			if (paymentType.Deleted)
				return false;

			if (!Services.Payment.IsEnabled(paymentType, allowHidden))
				return false;

			if (!Services.Payment.IsPaymentTypeValidForOrders(paymentType))
				return false;

			if (!Services.Payment.IsPaymentTypeCompatibleWithOrder(paymentType, order is IDeliveryOrderBuilder))
				return false;

			return true;
		}

		private void SaveOrder(IBaseOrderEntity orderEntity, IBaseOrderBuilder orderBuilder)
		{
			// The lock is requested without raising on failure. A failed lock becomes
			// CannotGetLockForOrder, and the using block releases the lock after the save.
			using (ILockHolder lockHolder = Services.Locks.GetNewLockSilent(orderEntity))
			{
				if (!lockHolder.IsSuccessLock)
				{
					string message = string.Format("Can not get lock for order with id={0}", orderBuilder.Id);
					Log.Info(message);
					throw new BraratroCard51MobileException(message, BraratroCard51MobileExceptionCode.CannotGetLockForOrder);
				}

				// The locked objects are passed as the save token, which ties the save to the lock
				// just taken.
				orderBuilder.ToBaseOrder().Save(token: lockHolder.LockedObjects);
			}
		}

		/// <exception cref="BraratroCard51MobileException">Произошла ошибка при вызове метода.</exception>
		private static GetOrderResult GetOrder(GetOrderRequest getOrderRequest)
		{
			return BraratroCard51MobileResponseConverter.ToBizDto(FindOrderById(getOrderRequest.OrderId));
		}

		/// <exception cref="BraratroCard51MobileException">Произошла ошибка при вызове метода.</exception>
		private IBaseOrderEntity FindOrder(CheckinRequest checkinRequest)
		{
			// An explicit OrderId takes precedence over a short code.
			if (checkinRequest.OrderId != null)
			{
				var order = FindOrderById(checkinRequest.OrderId.Value);
				// если OrderId задан, не проверяем совпадает ли хэш. Зачем лишние проверки, если задан одназначе идентифицирующий заказ параметр OrderId?
				return order;
			}

			if (!checkinRequest.ShortCode.IsNullOrEmpty())
			{
				Log.InfoFormat("Checkin by short code {0}", checkinRequest.ShortCode);
				// найдем заказ по заданному хэшу
				var match = Consts.ShortCodeRegex.Match(checkinRequest.ShortCode);
				// Only the regex's second capture group is used as the order code; the rest of the
				// short code plays no part in the lookup.
				if (!match.Success)
					throw new BraratroCard51MobileException("Code " + checkinRequest.ShortCode + " has invalid format. Valid format is 'XYZW-0X23'.", BraratroCard51MobileExceptionCode.InvalidShortCodeFormat);

				return FindOrderByHash(match.Groups[2].Value);
			}
			// Reached when neither an OrderId nor a non-empty ShortCode is given.
			throw new BraratroCard51MobileException("ShortCode is required", BraratroCard51MobileExceptionCode.ShortCodeIsRequired);
		}

		/// <exception cref="BraratroCard51MobileException">Произошла ошибка при вызове метода.</exception>
		private static IBaseOrderEntity FindOrderById(Guid orderId)
		{
			// Only non-deleted orders are scanned, so a deleted order is reported as not found.
			var order = ServiceFactory.Instance.Orders.GetAllNotDeletedOrders().SingleOrDefault(o => o.Id == orderId);
			if (order == null)
				throw new BraratroCard51MobileException(string.Format("Can't find order by order ID {0}", orderId), BraratroCard51MobileExceptionCode.CannotFindOrderById);
			return order;
		}

		/// <exception cref="BraratroCard51MobileException">Произошла ошибка при вызове метода.</exception>
		private static IBaseOrderEntity FindOrderByHash(string orderHash)
		{
			// Each order's id is re-encoded and compared case-insensitively with the given code.
			// Several orders can share one code, which is the ambiguous case below.
			var orders = ServiceFactory.Instance.Orders.GetAllNotDeletedOrders().Where(o => string.Equals(OrderIdToShortCode(o.Id), orderHash, StringComparison.InvariantCultureIgnoreCase)).ToList();
			if (orders.Count == 1)
				return orders.Single();
			if (orders.Count > 1)
				throw new BraratroCard51MobileException("Ambiguous order by order hash " + orderHash, BraratroCard51MobileExceptionCode.AmbiguousOrderByCode);
			throw new BraratroCard51MobileException("Can't find order by order hash " + orderHash, BraratroCard51MobileExceptionCode.CannotFindOrderByCode);
		}

		/// <summary>
		/// Конвертирует GUID заказа в короткий цифро-буквенный код
		/// </summary>
		/// <param name="orderId">Идентификатор заказа</param>		
		private static string OrderIdToShortCode(Guid orderId)
		{
			// This uses the same encoding and part size as the order half of GetAuthorizationCode,
			// so the code printed on the cheque matches the one computed here.
			return GuidToCodeConverter.Encode(orderId, 4, GuidToCodeConverter.Alphabet.LettersAndDigits);
		}

		#endregion

		#region Cheque printing

		private XElement GetChequeFooter(IBaseOrder order)
		{
			// Any failure, including building the code, is logged and yields null, so
			// OnBillChequePrinted returns extensions with no footer instead of throwing.
			try
			{
				var chequeFooter = new XElement("center", string.Format(BrarovoCard5LocalResources.MobileAuthorizationCodeFormat, GetAuthorizationCode(order)));
				Log.DebugFormat("Cheque footer '{0}'", chequeFooter);
				return chequeFooter;
			}
			catch (Exception e)
			{
				Log.Warn(e);
				return null;
			}
		}

		#endregion
		
		#region Helper methods

		private static string GetAuthorizationCode(IBaseOrder order)
		{
			if (order == null)
				throw new ArgumentNullException("order");
			// The company half is encoded from the current group's id using letters only, and the
			// order half using letters and digits, both with part size 4, joined by a hyphen.
			var companyId = ServiceFactory.Instance.Config.Group.Current.Id;
			var orderId = order.Id;
			const int partSize = 4;
			var orgHash = GuidToCodeConverter.Encode(companyId, partSize, GuidToCodeConverter.Alphabet.Letters);
			var orderHash = GuidToCodeConverter.Encode(orderId, partSize, GuidToCodeConverter.Alphabet.LettersAndDigits);
			return orgHash + "-" + orderHash;
		}

		/// <exception cref="BraratroCard51MobileException">Произошла ошибка при вызове метода.</exception>
		private T Call<T>(System.Threading.Tasks.Task<T> task)
		{
			try
			{
				// Blocks the calling thread until the task finishes; task.Result wraps a task
				// failure in AggregateException.
				return task.Result;
			}
			catch (AggregateException e)
			{
				// Only the first inner exception's message is kept, with the module label as a
				// prefix, and it is rethrown as ExceptionWhileCallingToPos.
				var message = "braratroCard (old) POS: " + (e.InnerException != null ? e.InnerException.Message : e.Message);
				Log.Error(message);
				throw new BraratroCard51MobileException(message, BraratroCard51MobileExceptionCode.ExceptionWhileCallingToPos);
			}
		}
		
		#endregion

		#region IDisposable implementation

		public void Dispose()
		{
			// The field is null when Init returned early. Exceptions from the listener's disposal
			// are ignored, so Dispose itself does not throw from here.
			if (braratroCard51MobileListener != null)
			{
				try
				{
					braratroCard51MobileListener.Dispose();
				}
				catch (Exception)
				{
				}
			}
		}
		
		#endregion
	}
}
