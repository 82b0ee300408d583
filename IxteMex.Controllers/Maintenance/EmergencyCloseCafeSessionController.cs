/*
 * Lets an operator force-close a selected open cafe session from a maintenance screen and keeps
 * the model's list of not-closed sessions current. The constructor wires the view's
 * emergency-close event and a change subscription on cafe sessions, and both refresh the model
 * from GetNotClosedSessions. EmergencyClose runs a fixed sequence: take management of the session,
 * confirm it is still the register's current session, refuse while deliveries block closing, lock
 * related entities, ask for permission, then close and remove related data under a progress bar.
 * The handler refreshes the list only when EmergencyClose returns true.
 */
using System;
using System.Linq;
using System.Windows;

using log4net;

using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Common.Ui.Commands;
using Brarovo.Data;
using IxteMex.Common.MvcFramework.ModelInterfaces.CafeSession;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Maintenance;
using IxteMex.Controllers.Core;
using IxteMex.Localization.Resources;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;

namespace IxteMex.Controllers.Maintenance
{
    internal sealed class EmergencyCloseCafeSessionController : Controller
    {
        /// <summary>
        /// Shared by the event handler and the change subscription; its SelectedOpenedSession is
        /// what gets closed.
        /// </summary>
        private readonly IEmergencyCloseCafeSessionModel emergencyCloseCafeSessionModel;

        public EmergencyCloseCafeSessionController(IEmergencyCloseCafeSessionModel emergencyCloseCafeSessionModel)
        {
            if (emergencyCloseCafeSessionModel == null)
            {
                throw new ArgumentNullException("emergencyCloseCafeSessionModel");
            }
            this.emergencyCloseCafeSessionModel = emergencyCloseCafeSessionModel;
            Events.EmergencySessionClose += Events_EmergencySessionClose;
            // Refreshes the list whenever a cafe session entity changes, so a session closed by
            // another path drops out of the model.
            SubscribeOnFrontEntityChange<ICafeSession>(() =>
                emergencyCloseCafeSessionModel.Update(Services.CafeSessions.GetNotClosedSessions()));
        }

        private void Events_EmergencySessionClose(object sender, RoutedEventArgs e)
        {
            // A null selected session makes EmergencyClose throw ArgumentNullException instead of
            // returning false.
            if (EmergencyClose(emergencyCloseCafeSessionModel.SelectedOpenedSession))
            {
                emergencyCloseCafeSessionModel.Update(Services.CafeSessions.GetNotClosedSessions());
            }
        }

        private static bool EmergencyClose(ICafeSession cafeSession)
        {
            if (cafeSession == null)
            {
                throw new ArgumentNullException("cafeSession");
            }
            // The handle is disposed by the using block on every exit, including the early returns
            // below; a null handle is legal in a C# using statement and is checked on the next
            // line.
            using (var disp = Services.CafeSessions.TryManageCafeSession(cafeSession.CashRegister, true))
            {
                // Aborts when management could not be taken or when the register's current session
                // is no longer this session, for example after it was closed elsewhere.
                if (disp == null || Services.CafeSessions[cafeSession.CashRegister] != cafeSession)
                {
                    MessageBox.ShowError(AdditionalOperationsLocalResources.CafeSessionIsClosed);
                    return false;
                }
                var deliveries = ModelFactory.GetDeliveriesForCloseCafeSession(cafeSession.Id);
                // Only Prepaid deliveries let the close go ahead; any other status blocks it, and
                // an empty list passes.
                if (deliveries.Any(d => d.Status != OrderDeliveryCloseInfoStatus.Prepaid))
                {
                    // The message is picked by priority: any Paid delivery gives the paid message,
                    // else any PrepaidNotExpired gives the prepaid message, else the outdated
                    // message, worded for yesterday under CHECK_PREVIOUS_OPER_DAY and for today
                    // otherwise. Example: statuses {Prepaid, PrepaidNotExpired, Paid} show the
                    // paid message.
                    MessageBox.ShowOk(deliveries.Any(d => d.Status == OrderDeliveryCloseInfoStatus.Paid)
                                          ? EmergencyOperationsLocalResources.ForCloseCafeSessionNeedClosePaidDeliveries
                                          : deliveries.Any(d => d.Status == OrderDeliveryCloseInfoStatus.PrepaidNotExpired)
                                              ? EmergencyOperationsLocalResources.
                                                    ForCloseCafeSessionNeedClosePrepaidDeliveries
                                              : Services.Config.CafeSetup.Instance.CafeSessionSettings
                                                .PromisedDeliveryTimeSetup ==
                                                CafeSessionClosePromisedDeliveryTimeSetup.CHECK_PREVIOUS_OPER_DAY
                                                    ? EmergencyOperationsLocalResources.
                                                          ForCloseCafeSessionNeedCloseOutdatedYesterdayDeliveries
                                                    : EmergencyOperationsLocalResources.
                                                          ForCloseCafeSessionNeedCloseOutdatedTodayDeliveries,
                                          CommonUILocalResources.Attention);

                    return false;
                }
                var currentUser = CurrentUser;
                // This throws rather than returning false, and nothing here catches it.
                if (currentUser == null)
                {
                    throw new InvalidOperationException("CurrentUser is null");
                }

                var closeInfo = Services.CafeSessions.CollectCafeSessionRelatedEntities(cafeSession);
                var lockables = closeInfo.GetLockables().ToArray();
                ILockedObjectsToken token;
                IDisposable lockHolder;
                // With nothing to lock no lock is requested, lockHolder stays null and the empty
                // token is passed on to RemoveCafeSessionRelatedData.
                if (lockables.Length > 0)
                {
                    var tokenHolder = Services.Locks.GetNewLock(lockables);
                    // A failed lock returns false without a message from this method.
                    if (!tokenHolder.IsSuccessLock)
                    {
                        return false;
                    }
                    lockHolder = tokenHolder;
                    token = tokenHolder.LockedObjects;
                }
                else
                {
                    lockHolder = null;
                    token = LockedObjectsTokenExtensions.Empty;
                }

                using (lockHolder)
                {
                    // Asked after the locks are taken, so they are held during the prompt; a null
                    // result means the user cancelled or was refused, and the using block releases
                    // the locks.
                    var auth = MessageBox.ShowCheckPermission(Permission.CAN_CLOSE_SESSION_IN_EMERGENCY, true);
                    if (auth == null)
                    {
                        return false; 
                    }
                    try
                    {
                        ViewManager.ExecuteWithProgressBar(() =>
                        {
                            // Closes with zero actual cash and the calculated book cash used for
                            // both book-cash arguments, printing no cash register tape.
                            var calculatedBookCash = cafeSession.GetCalculatedBookCash();
                            var closeParams = Services.CafeSessions.GetSessionCloseParameters(
                                0m,
                                calculatedBookCash,
                                calculatedBookCash,
                                auth,
                                currentUser,
                                false);
                            // The close runs before related data is removed, and the removal gets
                            // the token of the locks taken above.
                            cafeSession.EmergencyClose(closeParams);
                            Services.CafeSessions.RemoveCafeSessionRelatedData(cafeSession, closeInfo, token);
                        },
                            CloseCafeSessionLocalResources.ProcessClosing);
                        // Reached only if ExecuteWithProgressBar returned without throwing; any
                        // exception that escapes it is shown as an error and becomes false.
                        return true;
                    }
                    catch (Exception e)
                    {
                        MessageBox.ShowError(e.Message);
                        return false;
                    }
                }
            }
        }
    }
}
