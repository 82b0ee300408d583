/*
 * Internal operations that change or read orders on behalf of the front API. StartService and
 * StopService follow the same sequence: take a lock on the order, check the order's status and the
 * user's access, edit the order through a builder, save it under the lock, then fire a front
 * event. GetOrganizationFingerprint turns the server's fingerprint fields into a SHA-256 digest.
 * SendHrsCardTransactionToServer puts a guest card transaction on the update queue. GetPastOrder
 * copies a closed order from the server into the V7 PastOrder shape, returning null when it is
 * missing or the server cannot be reached.
 */
extern alias IxteMexApiV7;
using System;
using System.Data;
using System.Linq;
using Brarovo.Common.Extensions;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Data.V3;
using IxteMexApiV7::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV7::IxteMex.Api.Extensions;
using IxteMex.Api.V7.Editors;
using Brarovo.Framework.Attributes.JetBrains;
using log4net;
using IOrderServiceItem = IxteMexApiV7::IxteMex.Api.Data.Orders.IOrderServiceItem;
using PastOrder = IxteMex.Api.V7.Data.Orders.PastOrder;
using PastOrderItem = IxteMex.Api.V7.Data.Orders.PastOrderItem;
using PastOrderPayment = IxteMex.Api.V7.Data.Orders.PastOrderPayment;
using PastOrderHrsTransaction = IxteMex.Api.V7.Data.Orders.PastOrderHrsTransaction;
using Projector = IxteMex.Api.V7.Data.Projector;

namespace IxteMex.Api.V7
{
    using IxteMexApiV7::IxteMex.Api;
    /// <summary>
    /// Service for internal needs of Front Api.
    /// </summary>
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        private void StartService(IUser user, IBaseOrderEntity order, IOrderServiceItem sourceService)
        {
            using (var lockHolder = GetLockSilent(order))
            {
                // The lock is checked before the validation calls, and the builder edits are saved
                // inside this using block while the lock holder is still alive.
                CheckLock(lockHolder);
                EditSessionWriter.CheckOrderStatusIsNew(order.Status);
                EditSessionWriter.CheckOrderAccessPermissions(order, user);
                var builder = order.CreateBuilder();
                // The incoming item is converted against this builder, so StartTimePayService
                // below gets an item tied to the builder that produces the saved order.
                var service = EditSessionWriter.ConvertOrderServiceItem(sourceService, builder);

                // A service that is already started is rejected. The message names the service,
                // its id, the order number and the order id.
                if (service.IsStarted())
                {
                    throw new InvalidOperationException(string.Format("Service “{0}” ({1}) in order #{2} ({3}) is already started.", service.GetName(), service.Id, order.Number, order.Id));
                }
                Services.Orders.StartTimePayService(service, builder);
                // The order is reassigned to the rebuilt entity, so Save and the event below
                // receive the edited state and not the order that was passed in.
                order = builder.ToBaseOrder();
                order.Save(lockHolder.LockedObjects);
                Services.FrontEvents.FireServiceManualStarted(order, service);
            }
        }

        /// <summary>
        /// Mirrors StartService. The only differences are the inverted started check, the stop call
        /// and the stopped event.
        /// </summary>
        private void StopService(IUser user, IBaseOrderEntity order, IOrderServiceItem sourceService)
        {
            using (var lockHolder = GetLockSilent(order))
            {
                CheckLock(lockHolder);
                EditSessionWriter.CheckOrderStatusIsNew(order.Status);
                EditSessionWriter.CheckOrderAccessPermissions(order, user);
                var builder = order.CreateBuilder();
                var service = EditSessionWriter.ConvertOrderServiceItem(sourceService, builder);
                if (!service.IsStarted())
                {
                    throw new InvalidOperationException(string.Format("Service “{0}” ({1}) in order #{2} ({3}) is not started.", service.GetName(), service.Id, order.Number, order.Id));
                }
                Services.Orders.StopTimePayService(service, builder);
                order = builder.ToBaseOrder();
                order.Save(lockHolder.LockedObjects);
                Services.FrontEvents.FireServiceManualStopped(order, service);
            }
        }

        [NotNull]
        private static byte[] GetOrganizationFingerprint()
        {
            ServerFingerPrintsInfo fingerprints;
            try
            {
                // CallSync waits for the authorization service's reply. A service failure is
                // rethrown as ExternalOperationFailedException and keeps only the original
                // message.
                fingerprints = ServiceClientFactory.AuthorizationService.GetCurrentFingerPrints().CallSync();
            }
            catch (BrarovoServiceException e)
            {
                throw new ExternalOperationFailedException(e.Message);
            }

            // Each null part becomes an empty string and the parts are joined without separators.
            // For example, HwId "A" with every other field null gives the input "A".
            var str = (fingerprints.CrmId ?? string.Empty) + (fingerprints.HwId ?? string.Empty) + (fingerprints.InstallationPath ?? string.Empty) + (fingerprints.DbId?.ToString() ?? string.Empty);
            var bytes = System.Text.Encoding.UTF8.GetBytes(str);
            using (var crypt = new System.Security.Cryptography.SHA256CryptoServiceProvider())
            {
                // A SHA-256 digest is always 32 bytes, which meets the NotNull contract even when
                // every fingerprint field was null.
                return crypt.ComputeHash(bytes);
            }
        }        

        private void SendHrsCardTransactionToServer(Guid orderId, [NotNull] string guestName, [NotNull] string guestId, [NotNull] string roomNumber)
        {
            // The arguments are checked at runtime as well as annotated NotNull, so a null
            // argument throws before anything is queued.
            if (guestName == null)
                throw new ArgumentNullException(nameof(guestName));
            if (guestId == null)
                throw new ArgumentNullException(nameof(guestId));
            if (roomNumber == null)
                throw new ArgumentNullException(nameof(roomNumber));

            // Each call makes a new random id and a local timestamp, so two calls with the same
            // guest data give two distinct transactions.
            var hrsCardTransaction = new HrsCardTransaction(Guid.NewGuid(), DateTime.Now)
            {
                OrderId = orderId,
                GuestName = guestName,
                GuestHrsIdentifier = guestId,
                RoomNumber = roomNumber
            };

            // The transaction goes onto the update queue and is not sent synchronously, so this
            // method returns before the server receives it.
            Services.CashServer.UpdateTasksQueueManager.AddEntityToUpdateQueue(hrsCardTransaction);
        }

        /// <summary>
        /// Returns null both when the order is not found and when the server call fails, so callers
        /// can only tell the two cases apart from the log.
        /// </summary>
        private static PastOrder GetPastOrder(Guid orderId, int orderNumber)
        {
            try
            {
                var serverPastOrder = Services.PastOrders.TryGetPastOrderById(orderId, orderNumber);
                if (serverPastOrder == null)
                {
                    Log.InfoFormat("Could not find past order by id: {0}, number: {1}", orderId, orderNumber);
                    return null;
                }

                // One projector instance is shared by every nested conversion below.
                // FiscalChequeNumber casts to int? so that an empty cheque list gives null rather
                // than 0. Only OrderType and ProductSize are checked for null before their Id is
                // read.
                var projector = new Projector();
                return new PastOrder(Guid.NewGuid())
                {
                    CloseTime = serverPastOrder.CloseTime,
                    Number = serverPastOrder.Number,
                    OpenTime = serverPastOrder.OpenTime,
                    CafeSessionNumber = serverPastOrder.CafeSessionNumber,
                    CafeSessionOpenTime = serverPastOrder.CafeSessionOpenTime,
                    FiscalChequeNumber = serverPastOrder.FiscalChequeNumbers.Cast<int?>().LastOrDefault(),
                    TableNumber = serverPastOrder.TableNumber,
                    OrderType = serverPastOrder.OrderType == null ? null : projector.CreateFrom(Services.ServerEntities.TryGet<IOrderType>(serverPastOrder.OrderType.Id)),
                    Cashier = projector.CreateFrom(Services.ServerEntities.TryGet<IUser>(serverPastOrder.Cashier.Id)),
                    CashRegister = projector.CreateFrom(Services.ServerEntities.TryGet<ICashRegister>(serverPastOrder.CashRegister.Id)),
                    Waiter = projector.CreateFrom(Services.ServerEntities.TryGet<IUser>(serverPastOrder.Waiter.Id)),
                    RestaurantSection = projector.CreateFrom(Services.ServerEntities.Get<IRestaurantSection>(serverPastOrder.RestaurantSection.Id)),
                    Items = serverPastOrder.Items.Select(item => new PastOrderItem(Guid.NewGuid())
                    {
                        Amount = item.Amount,
                        IsMainDish = item.IsMainDish,
                        Price = item.Price,
                        SumWithDiscounts = item.SumWithDiscounts,
                        SumWithoutDiscounts = item.SumWithoutDiscounts,
                        Product = projector.CreateFrom(Services.ServerEntities.Get<IProduct>(item.Product.Id)),
                        ProductSize = item.ProductSize == null ? null : projector.CreateFrom(Services.ServerEntities.TryGet<IProductSize>(item.ProductSize.Id))
                    }).ToList(),
                    Payments = serverPastOrder.Payments.Select(payment => new PastOrderPayment(Guid.NewGuid())
                    {
                        IsPrepay = payment.IsPrepay(),
                        Sum = payment.Sum,
                        PaymentType = projector.CreateFrom(Services.ServerEntities.TryGet<IPaymentType>(payment.PaymentType.Id))
                    }).ToList(),
                    CardTransactions = serverPastOrder.CardTransactions.Select(transaction => new PastOrderHrsTransaction(Guid.NewGuid())
                    {
                        GuestHrsIdentifier = transaction.GuestHrsIdentifier,
                        GuestName = transaction.GuestName,
                        RoomNumber = transaction.RoomNumber
                    }).ToList()
                };
            }
            catch (BrarovoServiceException)
            {
                // Only BrarovoServiceException is turned into a null result. Any other exception
                // from the lookup or the projection reaches the caller.
                Log.InfoFormat("Could not connect to the server to search past order by specified order Id: {0} and specified order number: {1}.", orderId, orderNumber);
                return null;
            }
        }
    }
}
