using Brarovo.Data;
using IxteMex.Controllers.Core;
using IxteMex.Localization.Resources;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;

namespace IxteMex.Controllers.Scenarios
{
    internal sealed class OpenCafeSessionOnAuthScenario : Controller
    {
        /// <summary>
        /// When user was authorized (user logged in random order payment, opened backoffice or turned on cashless)
        /// this stage checks if there is opened cafe session is cafeSession opening is enabled
        /// </summary>
        public static void OnUserAuth()
        {
            // Each early return leaves login untouched: the feature is off, several cash registers
            // are configured, no register is attached, or every session is already open.
            if (Services.Config.CafeSetup.Instance.CafeSessionSettings.OpenOnAuth == CafeSessionOpenOnAuthSetup.NONE) return;
            if (Services.Config.Group.Current.AllowFiscalGroupOverride.MultiCashRegisterConfiguration) return;
            if (Services.LocalDevices.CashRegisters.Count == 0) return;
            if (Services.CafeSessions.IsAllCafeSessionsOpen) return;

            var user = ModelFactory.ActiveSession.CurrentUser;
            if (user == null) return;


            var allowCafeSessionOpening = user.Allowed(Permission.CAN_OPEN_CAFE_SESSION);
            var allowOpenNonCash = user.Allowed(Permission.CAN_AUTH_PAYMENT);
            var isAdmin = user.MainRole.IsAdmin;
            // A user with neither permission is never prompted.
            if (!allowCafeSessionOpening && !allowOpenNonCash) return;

            // Users who may only authorise payments and are not admins can open a session only by
            // confirming and passing a permission check; under OFFER they are not asked at all.
            if (!isAdmin && !allowCafeSessionOpening)
            {
                if (Services.Config.CafeSetup.Instance.CafeSessionSettings.OpenOnAuth == CafeSessionOpenOnAuthSetup.OFFER) return;

                if (!MessageBox.ShowYesNo(
                        OrderScreenLocalResources.CafeSessionClosedNeedOpenSessionQuestion,
                        OrderScreenLocalResources.CafeSessionClosedTitle) ||
                    MessageBox.ShowCheckPermission(Permission.CAN_OPEN_CAFE_SESSION) == null)
                {
                    // Declining or failing the permission check locks the UI rather than letting
                    // work go on with no open session.
                    ViewManager.LockUI();
                    return;
                }
            }

            // Admins and users holding the open permission go straight to the session opening
            // screen for the default cash register.
            ViewManager.TryToNavigateToCafeSessionOpen(Services.LocalDevices.DefaultCashRegister, true);
        }

        /// <summary>
        /// Check if it is enabled to leave creaeCafeSession screen(from cafesession authorization stage) even
        /// if no cafeSession is opened
        /// </summary>
        public static bool CanLeaveCafeSessionOpenScreen()
        {
            // Leaving is allowed unless the mode is REQUIRE and the user holds one of the two
            // permissions; then only admins may leave.
            if (Services.Config.NeedSplitOrderBetweenCashRegisters) return true;
            if (Services.Config.CafeSetup.Instance.CafeSessionSettings.OpenOnAuth != CafeSessionOpenOnAuthSetup.REQUIRE) return true;
            if (!CurrentUser.Allowed(Permission.CAN_OPEN_CAFE_SESSION) && !CurrentUser.Allowed(Permission.CAN_AUTH_PAYMENT)) return true;

            return CurrentUser.MainRole.IsAdmin;
        }
    }
}
