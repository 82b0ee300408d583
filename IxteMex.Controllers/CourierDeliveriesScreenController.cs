/*
 * Handles two events from the courier deliveries screen. The first turns off showing the delivery
 * list at login, saves that setting and locks the UI. The second runs with login suspended and
 * first locks every order of the delivery's split group. It then asks for credentials that carry
 * one of three delivery permissions. From the delivery status and the user's permissions it
 * chooses one of four outcomes: sending the delivery with the user as courier, opening the
 * delivery editor, offering a card login to open a personal session, or showing a
 * missing-permission notice. Every dialog that is declined or returns nothing ends the handler
 * with no change.
 */
using System;
using System.Linq;
using System.Windows;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries;
using IxteMex.Controllers.Core;
using IxteMex.Localization.Resources;
using DeliveryStatus = Brarovo.CashServer.Services.Data.DeliveryStatus;

namespace IxteMex.Controllers {
    internal sealed class CourierDeliveriesScreenController : Controller {
        private readonly ILoginModel loginModel;

        public CourierDeliveriesScreenController(ILoginModel loginModel)
        {
            if (loginModel == null)
                throw new ArgumentNullException("loginModel");

            this.loginModel = loginModel;

            Events.LockUIFromWaitingToCourierDeliveriesScreen += Events_LockUIFromWaitingToCourierDeliveriesScreen;
            Events.DeliveryEditFromCourierScreen += Events_DeliveryEditFromCouriersScreen;
        }

        void Events_LockUIFromWaitingToCourierDeliveriesScreen(object sender, RoutedEventArgs e)
        {
            // The flag is saved to the configuration before the UI is locked, so the choice
            // outlasts this screen.
            Services.Config.CashServerConfig.ShowDeliveryListOnLogin = false;
            Services.Config.CashServerConfig.Save();
            ViewManager.LockUI();
        }

        private void Events_DeliveryEditFromCouriersScreen(object sender, ModelEventArgs<IDeliveryInfoModel> e)
        {
            // Login stays suspended for the whole handler, including every dialog below, and the
            // using block ends the suspension.
            using (loginModel.WithSuspendedLogin())
            {
                var deliveryModel = e.Model;
                var order = deliveryModel.BaseOrder;
                var splitDeliveries = Services.Deliveries.GetSplitDeliveryOrders(order).ToList();
                // The lock covers the delivery entity of each order in the split group, looked up
                // by Id, not only the clicked order. If any lock fails, the handler returns
                // quietly.
                using (var lh = Services.Locks.GetNewLock(splitDeliveries.Select(o => Services.FrontEntities.Get<IDeliveryOrderEntity>(o.Id)).ToArray()))
                {
                    if (!lh.IsSuccessLock)
                        return;

                    var authData = MessageBox.ShowCheckPermissions(new[] { Permission.CAN_APPROVE_DELIVERY, Permission.CAN_ASSIGN_COURIERS, Permission.CAN_ASSIGN_COURIER_MYSELF }, false);
                    // A null result from the permission dialog ends the handler without a message.
                    if (authData == null)
                        return;

                    // Only deliveries that are Waiting or OnWay qualify for the courier branch.
                    var statusArrived = deliveryModel.Status == DeliveryStatus.Waiting || deliveryModel.Status == DeliveryStatus.OnWay;

                    // For example, a Waiting delivery and a user who passes the courier and
                    // assign-myself checks but lacks CAN_ASSIGN_COURIERS gives true. The same user
                    // on a delivery with any other status falls to the else branch.
                    var isObliged = statusArrived && authData.User.Allowed(Permission.CAN_DELIVERY_COURIER, Permission.CAN_ASSIGN_COURIER_MYSELF) &&
                                    !authData.User.Allowed(Permission.CAN_ASSIGN_COURIERS);

                    if (isObliged)
                    {
                        if (!Services.Users.HasPersonalSession(authData.User))
                        {
                            if (MessageBox.ShowOkCancel(
                                string.Format(BrdLocalResources.NavigateToOpenCourierPersonalSessionQuestion, authData.User.Name),
                                title: UserPersonalPageLocalResources.PersonalSessionTitle))
                            {
                                // The login result is ignored here, and failures only surface
                                // through the error callback.
                                Controllers.GetLoginOperations().LoginByCard(
                                    authData.User,
                                    (errorString, reset) => { MessageBox.ShowError(errorString); });
                            }
                        }
                        else //(has access to personal session)
                        {
                            if (MessageBox.ShowOkCancel(
                                 string.Format(BrdLocalResources.AssignCourierToDeliveryQuestion, authData.User.Name, deliveryModel.NumberUiWrapper),
                                 title: CommonUILocalResources.Attention))
                            {
                                // The locks taken above are passed on, so sending the delivery
                                // uses the same locked orders.
                                SendDeliveryWithPaidOrder(authData, deliveryModel, lh);
                            }
                        }
                    }
                    else //(has no obligation to courier or not on way)
                    {
                        if (authData.User.AllowedAny(Permission.CAN_APPROVE_DELIVERY, Permission.CAN_ASSIGN_COURIERS))
                        {
                            // Approvers and dispatchers are logged in by card first, and the
                            // editor opens only if that login succeeds. It receives the objects
                            // already locked, so the editor does not have to lock them again.
                            if (Controllers.GetLoginOperations().LoginByCard(authData.User, (errorString, reset) => { MessageBox.ShowError(errorString); }))
                            {
                                ViewManager.NavigateToDeliveryEdit(
                                    order,
                                    order.Delivery.GetCustomer(),
                                    false,
                                    lh.LockedObjects);
                            }
                        }
                        else //(!(CAN_APPROVE_DELIVERY || CAN_ASSIGN_COURIERS))
                        {
                            if (!Services.Users.HasPersonalSession(authData.User))
                            {
                                if (MessageBox.ShowOkCancel(string.Format(BrdLocalResources.NavigateToOpenCourierPersonalSessionQuestion, authData.User.Name),
                                    title: UserPersonalPageLocalResources.PersonalSessionTitle))
                                {
                                    Controllers.GetLoginOperations().LoginByCard(
                                        authData.User,
                                        (errorString, reset) => { MessageBox.ShowError(errorString); });
                                }
                            }
                            else //(has access to personal session)
                            {
                                // A user with a personal session and CAN_DELIVERY_COURIER gets no
                                // dialog at all on this path.
                                if (!authData.User.Allowed(Permission.CAN_DELIVERY_COURIER))
                                {
                                    MessageBox.ShowOk(
                                        string.Format(BrdLocalResources.PermissionD_DCOIsMissed, authData.User.Name, deliveryModel.NumberUiWrapper),
                                        title: CommonUILocalResources.Attention);
                                }
                            }
                        }
                    }
                }
            }
        }

        private static void SendDeliveryWithPaidOrder(IAuthData authData, IDeliveryInfoModel delivery, ILockHolder lh)
        {
            if (authData == null)
                throw new ArgumentNullException("authData");
            if (delivery == null)
                throw new ArgumentNullException("delivery");
            if (lh == null)
                throw new ArgumentNullException("lh");

            // If the card login fails, nothing is sent and no logout is attempted.
            if (!Controllers.GetLoginOperations().LoginByCard(authData.User, (errorString, reset) => { MessageBox.ShowError(errorString); }))
                return;

            using (var model = ModelFactory.CreateDelivery(delivery.BaseOrder, delivery.BaseOrder.Delivery.GetCustomer()))
                {
                    if (model.Courier == null)
                        model.ChangeCourier(new Courier(authData.User));

                    Controllers.GetDeliveryOperations().SendDeliveryWithPaidOrder(model, false, lh.LockedObjects);
                }

                // The logout runs after the delivery model has been disposed, and only on the path
                // where the login succeeded.
                Controllers.GetLoginOperations().Logout();
            }
        }
    }
