/*
 * Offers a chooser of emergency maintenance operations, filtered by the current user's permissions
 * and the configuration, and runs the one picked. ShowEmergencyOperations feeds
 * GetAvailableEmergencyOperations and GetEmergencyOperationName into the chooser popup and hands
 * the result to ExecuteEmergencyOperation. That method either navigates to another screen or runs
 * a confirm-and-authorize routine. The routines change flags in Services.Config, fire front
 * events, reset terminal synchronization or close personal sessions, and each returns quietly when
 * the user declines or authorization fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Common;
using IxteMex.Controllers.Core;
using IxteMex.Localization.Resources;

namespace IxteMex.Controllers.Maintenance
{
    internal sealed class EmergencyOperationsController : OperationsController
    {
        /// <summary>
        /// Cancel is the first member, so it has value 0, the default produced when the chooser
        /// returns nothing; reordering the members would make a dismissed popup run a real
        /// operation.
        /// </summary>
        private enum EmergencyOperation
        {
            Cancel,
            CloseCafeSession,
            ManualResetLocks,
            EnableAttendancesAccounting,
            DisableAttendancesAccounting,
            ResetTerminalSynchronization,
            EnableEditOrderWithFiscalizationError,
            DisableEditOrderWithFiscalizationError
        }

        public void ShowEmergencyOperations()
        {
            // GetValueOrDefault turns a null choice into Cancel.
            EmergencyOperation operation = ViewManager.ShowChooserPopup(GetAvailableEmergencyOperations(),
                                                                        GetEmergencyOperationName,
                                                                        AdditionalOperationsLocalResources.EmergencyOps).GetValueOrDefault();
            ExecuteEmergencyOperation(operation);
        }

        private void ExecuteEmergencyOperation(EmergencyOperation operation)
        {
            switch (operation)
            {
                // Cancel does nothing; values outside the enum reach the default branch and throw.
                case EmergencyOperation.Cancel:
                    break;
                case EmergencyOperation.CloseCafeSession:
                    ViewManager.NavigateToEmergencyCloseCafeSession();
                    break;
                case EmergencyOperation.ManualResetLocks:
                    ViewManager.NavigateToManualResetLocks();
                    break;
                case EmergencyOperation.ResetTerminalSynchronization:
                    ResetTerminalSynchronization();
                    break;
                case EmergencyOperation.EnableAttendancesAccounting:
                    // The confirmation text is the same resource used as the chooser label for
                    // this item.
                    SwitchSendAttendancesAccounting(true,
                                                    EmergencyOperationsLocalResources.
                                                                                     SwitchSendAttendancesInfoToServerFlagOnButtonText);
                    break;
                case EmergencyOperation.DisableAttendancesAccounting:
                    SwitchSendAttendancesAccounting(false,
                                                    EmergencyOperationsLocalResources.
                                                                                     SwitchSendAttendancesInfoToServerFlagOffButtonText);
                    break;
                case EmergencyOperation.EnableEditOrderWithFiscalizationError:
                    SwitchSetCanEditOrderWithFiscalizationError(true);
                    break;
                case EmergencyOperation.DisableEditOrderWithFiscalizationError:
                    SwitchSetCanEditOrderWithFiscalizationError(false);
                    break;
                default:
                    throw new System.ComponentModel.InvalidEnumArgumentException("operation", (int) operation,
                                                                          typeof (EmergencyOperation));
            }
        }

        /// <summary>
        /// Runs in order: confirmation, permission check, closing every personal session, then
        /// flipping the flag and locking the UI; a refusal at any step leaves the flag unchanged.
        /// </summary>
        private void SwitchSendAttendancesAccounting(bool enable, string message)
        {
            bool userAccepted = MessageBox.ShowOkCancel(
                message,
                EmergencyOperationsLocalResources.SwitchSendAttendancesInfoToServerFlagMessageTitle);
            if (!userAccepted)
            {
                return;
            }
            // A null result from the permission prompt means denied.
            bool hasRights = MessageBox.ShowCheckPermission(Permission.CAN_KICK_FROM_SESSION, true) != null;
            if (!hasRights)
            {
                return;
            }

            // Materialized once so the dictionary below maps each user to the same closing time,
            // now.
            var userList = Services.Users.GetAllPersonalSessionsUsers().ToList();
            if (userList.Count > 0)
            {
                DateTime now = DateTime.Now;
                try
                {
                    bool cancelled = !Services.Users.ClosePersonalSession(
                        userList.ToDictionary(u => u, u => now),
                        true);
                    // ClosePersonalSession returning false is treated as a cancel, and the flag is
                    // not switched.
                    if (cancelled)
                    {
                        return;
                    }
                }
                catch (BrarovoException ex)
                {
                    // Only BrarovoException is logged and swallowed; other exceptions propagate
                    // out of the operation.
                    Log.Error("Cannot close personal session.", ex);
                    return;
                }
            }

            // With no personal sessions open, the flag is switched right away without closing
            // anything.
            Services.Config.SendAttendancesInfoToServer = enable;
            // LockUI follows every successful switch.
            ViewManager.LockUI();
        }

        /// <summary>
        /// Asks for confirmation, then for an authorization with CAN_AUTHORIZE_EMERGENCY_CANCEL,
        /// and logs the authorizing user's name as a warning before the reset.
        /// </summary>
        private void ResetTerminalSynchronization()
        {
            bool userAccepted = MessageBox.ShowOkCancel(
                EmergencyOperationsLocalResources.ResetTerminalSynchronizationConfirmation,
                EmergencyOperationsLocalResources.ResetTerminalSynchronization);
            if (!userAccepted)
            {
                return;
            }

            var currentUser = MessageBox.ShowCheckPermission(Permission.CAN_AUTHORIZE_EMERGENCY_CANCEL, true);
            if (currentUser == null)
            {
                return;
            }

            Log.WarnFormat("Resetting terminal synchronization, authorized by {0}", currentUser.User.Name);
            Services.Diagnostics.ResetTerminalSynchronization();
        }

        private void SwitchSetCanEditOrderWithFiscalizationError(bool canEditOrder)
        {
            // No confirmation dialog here, only the authorization prompt; a null result aborts.
            var currentUser = MessageBox.ShowCheckPermission(Permission.CAN_AUTHORIZE_EMERGENCY_CANCEL, true);
            if (currentUser == null)
            {
                return;
            }

            // Saved before the event fires, so handlers already see the new value.
            Services.Config.CanEditOrderWithFiscalizationError = canEditOrder;

            if (canEditOrder)
            {
                Services.FrontEvents.FireEnabledEditOrderWithFiscalizationError();
                Log.InfoFormat("Enabled edit orders with fiscalization error, authorized by {0}", currentUser.User.Name);
            }
            else
            {
                Services.FrontEvents.FireDisabledEditOrderWithFiscalizationError();
                Log.InfoFormat("Disabled edit orders with fiscalization error, authorized by {0}", currentUser.User.Name);
            }
        }

        /// <summary>
        /// Cancel has no name and would throw here, which holds because
        /// GetAvailableEmergencyOperations never yields Cancel.
        /// </summary>
        private static string GetEmergencyOperationName(EmergencyOperation emergencyOperation)
        {
            switch (emergencyOperation)
            {
                case EmergencyOperation.CloseCafeSession:
                    return EmergencyOperationsLocalResources.CafeSessionCloseOperationName;
                case EmergencyOperation.ManualResetLocks:
                    return EmergencyOperationsLocalResources.ManualResetLocks;
                case EmergencyOperation.EnableAttendancesAccounting:
                    return EmergencyOperationsLocalResources.SwitchSendAttendancesInfoToServerFlagOnButtonText;
                case EmergencyOperation.DisableAttendancesAccounting:
                    return EmergencyOperationsLocalResources.SwitchSendAttendancesInfoToServerFlagOffButtonText;
                case EmergencyOperation.ResetTerminalSynchronization:
                    return EmergencyOperationsLocalResources.ResetTerminalSynchronization;
                case EmergencyOperation.EnableEditOrderWithFiscalizationError:
                    return EmergencyOperationsLocalResources.EnableEditOrderWithFiscalizationError;
                case EmergencyOperation.DisableEditOrderWithFiscalizationError:
                    return EmergencyOperationsLocalResources.DisableEditOrderWithFiscalizationError;
                default:
                    throw new ArgumentOutOfRangeException("emergencyOperation");
            }
        }

        /// <summary>
        /// A lazy iterator, evaluated when the chooser enumerates it; no current user gives an
        /// empty list. With a user, exactly one attendances item and one fiscalization item are
        /// always yielded, each the opposite of the current flag, and ManualResetLocks and
        /// ResetTerminalSynchronization are mutually exclusive on IsMainCash. Example: on the main
        /// cash, a user with both permissions, one open session and both flags false gets
        /// CloseCafeSession, ManualResetLocks, EnableAttendancesAccounting,
        /// EnableEditOrderWithFiscalizationError.
        /// </summary>
        private IEnumerable<EmergencyOperation> GetAvailableEmergencyOperations()
        {
            var user = CurrentUser;
            if (user == null)
            {
                yield break;
            }

            if (user.Allowed(Permission.CAN_CLOSE_SESSION_IN_EMERGENCY) &&
                Services.CafeSessions.GetNotClosedSessions().Any())
            {
                yield return EmergencyOperation.CloseCafeSession;
            }

            if (user.Allowed(Permission.CAN_AUTHORIZE_EMERGENCY_CANCEL) && Services.MainCash.IsMainCash)
            {
                yield return EmergencyOperation.ManualResetLocks;
            }

            if (user.Allowed(Permission.CAN_AUTHORIZE_EMERGENCY_CANCEL) && !Services.MainCash.IsMainCash)
            {
                yield return EmergencyOperation.ResetTerminalSynchronization;
            }

            yield return Services.Config.SendAttendancesInfoToServer
                             ? EmergencyOperation.DisableAttendancesAccounting
                             : EmergencyOperation.EnableAttendancesAccounting;

            if (Services.Config.CanEditOrderWithFiscalizationError)
            {
                yield return EmergencyOperation.DisableEditOrderWithFiscalizationError;
            }
            else
            {
                yield return EmergencyOperation.EnableEditOrderWithFiscalizationError;
            }
        }
    }
}
