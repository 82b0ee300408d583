/*
 * Forwards point-of-sale operations to a single BraratroCard51Caller and tracks connection state
 * for the front end. Most operations follow the same path: reject a null request, record a metric,
 * log, then pass an operation name and a lambda that wraps the request to caller.Execute,
 * returning its typed result or nothing. Ping works differently: it refreshes the caller's
 * settings, asks for a ConnectionState, turns any exception into an "unavailable" state, and
 * publishes every result into a subject. A DistinctUntilChanged subscription on that subject shows
 * one info, warning or error message only when the state changes. Change notifications for payment
 * types or settings, and ForceSynchronize, ask the caller to refresh its settings. Dispose
 * completes the subject and then disposes it along with all subscriptions.
 */
using System;
using System.Globalization;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Quarimex.Pos.Contracts.Data;
using Quarimex.Pos.Contracts.Data.Guests;
using log4net;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.BraratroCard51;
using Brarovo.CashServer.Services.BraratroCard51.Monitoring;
using Brarovo.Framework.Common;
using Brarovo.Telemetry;
using BindCardToPhoneRequest = Quarimex.Pos.Contracts.Data.Guests.BindCardToPhoneRequest;
using SetGuestFindFaceIdRequest = Quarimex.Pos.Contracts.Data.Guests.SetGuestFindFaceIdRequest;
using Brarovo.CashServer.Control;

namespace Brarovo.CashServer.Services.BraratroCard51
{
    public sealed class BraratroCard51ServiceFacade : IDisposable
    {
        private static readonly ILog Log = LogFactory.Instance.GetLogger(typeof(BraratroCard51ServiceFacade));

        /// <summary>
        /// Every request from this facade goes through this one caller, which is built from the
        /// monitoring service passed to the constructor.
        /// </summary>
        private readonly BraratroCard51Caller caller;
        /// <summary>
        /// Ping pushes every state it computes into this subject, whether the ping succeeded or
        /// failed; the filtering into user messages happens downstream.
        /// </summary>
        private readonly System.Reactive.Subjects.Subject<ConnectionState> connectionStateChanged = new System.Reactive.Subjects.Subject<ConnectionState>();
        /// <summary>
        /// Holds the subject and the three subscriptions made in the constructor, so one Dispose
        /// call releases all of them.
        /// </summary>
        private readonly IDisposable subscriptions;
        /// <summary>
        /// Lets only the first failure in a run of consecutive failed pings reach the log. For
        /// example, pings that fail, fail, succeed, fail log the first and fourth exceptions only,
        /// because a success sets this back to true.
        /// </summary>
        private bool shouldLogErrorOnPing = true;

        #region Basic operations
        #region Construction
        public BraratroCard51ServiceFacade(IBraratroCardMonitoringService monitoringService)
        {
            caller = new BraratroCard51Caller(monitoringService);

            // DistinctUntilChanged with ConnectionState.WithoutTimeComparer means
            // OnConnectionStateChanged runs for the first state and afterwards only when a state
            // differs from the previous one under that comparer, so repeated identical pings do
            // not repeat front messages. Both entity observables ignore the changed value and just
            // trigger SettingsChanged.
            subscriptions = new CompositeDisposable
            {
                connectionStateChanged,
                connectionStateChanged.DistinctUntilChanged(ConnectionState.WithoutTimeComparer).Subscribe(OnConnectionStateChanged),

                BatchServerEntityChanged.GetObservable<IBraratroCard51PaymentType>()
                    .Subscribe(_ => SettingsChanged()),

                BatchServerEntityChanged.GetObservable<IBraratroCard51Settings>()
                    .Subscribe(_ => SettingsChanged())
            };
        }

        /// <summary>
        /// OnCompleted is sent before the composite disposes the subject, so the distinct
        /// subscription is told the sequence ended before its source goes away.
        /// </summary>
        public void Dispose()
        {
            connectionStateChanged.OnCompleted();
            if (subscriptions != null)
            {
                subscriptions.Dispose();
            }
        }
        #endregion

        /// <summary>
        /// Runs on every change notification for either payment types or settings. It logs the main
        /// server address read through ServiceFactory, not from the notification, and then asks the
        /// caller to refresh its settings.
        /// </summary>
        private void SettingsChanged()
        {
            Log.InfoFormat("Settings used: MainServerAddress [{0}]", ServiceFactory.Instance.BraratroCard51.Settings.MainServerAddress);
            caller.RequestSettingsUpdate();
        }

        /// <summary>
        /// The settings are handed to the caller before each ping so that it pings with current
        /// values. The returned state is also published to connectionStateChanged, so callers and
        /// the front-message logic see the same object.
        /// </summary>
        public ConnectionState Ping(IBraratroCard51Settings settings)
        {
            if (settings == null)
            {
                throw new ArgumentNullException("settings");
            }

            ConnectionState connectionState;

            try
            {
                caller.UpdatePosSettingsIfNeeded(settings);
                connectionState = caller.Ping();
                shouldLogErrorOnPing = true;
            }
            catch (Exception ex)
            {
                // A failed ping still reports the caller's current DataExchangeEnabled flag, so
                // the message logic can tell "server unreachable" apart from "exchange disabled".
                connectionState = ConnectionState.CreatePosServerUnavailable(caller.DataExchangeEnabled);
                if (shouldLogErrorOnPing)
                {
                    shouldLogErrorOnPing = false;
                    Log.Error(ex);
                }
            }
            // The state is published after the try/catch so that failures, which become an
            // unavailable state, also reach the subscribers.
            connectionStateChanged.OnNext(connectionState);
            return connectionState;
        }

        /// <summary>
        /// Picks one message per distinct state. If the server is unavailable, or available with
        /// data exchange disabled, it sends an error. Otherwise IsOfflineNotSupported is checked
        /// before IsOffline, so a state with both flags set gets the not-supported warning. Only an
        /// online state produces the info message.
        /// </summary>
        private static void OnConnectionStateChanged(ConnectionState connectionState)
        {
            Log.InfoFormat("Connection state changed: {0}.", connectionState);

            if (!connectionState.IsPosServerAvailable)
            {
                OperationsHelper.SendErrorToFront(IxteMex.Localization.Resources.BrarovoCard5LocalResources.BraratroCard5PosServerIsNotAvailable);
            }
            else
            {
                if (!connectionState.IsDataExchangeEnabled)
                {
                    OperationsHelper.SendErrorToFront(IxteMex.Localization.Resources.BrarovoCard5LocalResources.DataExchangeWithPosDisabled);
                }
                else
                {
                    // These two values fill the two placeholders of the offline format strings.
                    // The date uses the current culture, with a fallback text when it is unknown.
                    // The error part is an empty string unless IsProblemProcessingRequest is set,
                    // so a plain offline state gets a warning with no error text.
                    string exchangeDate = connectionState.LastExchangeDate.HasValue ? connectionState.LastExchangeDate.Value.ToString(CultureInfo.CurrentCulture) : IxteMex.Localization.Resources.BrarovoCard5LocalResources.LastExchangedDateUnknown;
                    string errorMessage = connectionState.IsProblemProcessingRequest ? IxteMex.Localization.Resources.BrarovoCard5LocalResources.ExchangeWithBraratroBizError : string.Empty;

                    if (connectionState.IsOfflineNotSupported)
                    {
                        OperationsHelper.SendWarningToFront(String.Format(IxteMex.Localization.Resources.BrarovoCard5LocalResources.BraratroCard5PosServerIsOfflineNotSupportedFormat, exchangeDate, errorMessage));
                    }
                    else if (connectionState.IsOffline)
                    {
                        OperationsHelper.SendWarningToFront(String.Format(IxteMex.Localization.Resources.BrarovoCard5LocalResources.BraratroCard5PosServerIsOfflineFormat, exchangeDate, errorMessage));
                    }
                    else
                    {
                        OperationsHelper.SendInfoToFront(IxteMex.Localization.Resources.BrarovoCard5LocalResources.BraratroCard5PosServerIsOnline);
                    }
                }
            }
        }
        #endregion

        #region Authorize
        /// <summary>
        /// Authorizes guest by card
        /// </summary>
        /// <param name="request">Authorize request containing card track, institutionGroupId, etc.</param>
        /// <returns>Authorize result containing result of guest authorization by card</returns>
        public AuthorizeResult Authorize(AuthorizeRequest request)
        {
            // Argument checks come before the metric and the log, so a null request is neither
            // counted nor logged.
            if (request == null)
            {
                throw new ArgumentNullException("request");
            }

            // The metric is recorded before the call, so it counts attempts, including ones where
            // Execute later throws.
            BrarovoMetrics.Record("brarovo.card51.authorize");
            Log.Info("Authorize");

            // The request is wrapped inside a lambda rather than passed directly. The caller
            // decides when to build the parameters, and Execute<T> returns the result typed as T.
            return caller.Execute<AuthorizeResult>(
                "authorize",
                () => new RequestParams<AuthorizeRequest>(request));
        }
        #endregion

        #region Unbind guest from order
        /// <summary>
        /// Unbinds guest from order
        /// </summary>
        /// <param name="request">Unbind guest from order request</param>
        public void UnbindGuestFromOrder(UnbindGuestFromOrderRequest request)
        {
            if (request == null)
            {
                throw new ArgumentNullException("request");
            }

            BrarovoMetrics.Record("brarovo.card51.unbind_guest_from_order");
            Log.InfoFormat("UnbindGuestFromOrder (Order={0})", request.OrderId);

            // The non-generic Execute overload is used where the operation returns nothing to the
            // caller of this method.
            caller.Execute(
                "unbindGuestFromOrder",
                () => new RequestParams<UnbindGuestFromOrderRequest>(request));
        }
        #endregion

        #region TryFindGuest
        /// <summary>
        /// Try to lookup a guest by card, phone etc.
        /// </summary>
        /// <param name="authData">Credentials for guest lookup</param>
        /// <returns>Returns null if guest not found and authorize result otherwise</returns>
        public AuthorizeResult TryFindGuest(AuthData authData)
        {
            // authData is not null-checked here, unlike the other request methods, so a null value
            // goes on to the caller.
            BrarovoMetrics.Record("brarovo.card51.try_find_guest");
            Log.Info("TryFindGuest");

            // Guest lookups by AuthData use AuthDataRequestParams rather than the RequestParams
            // wrapper used by most other operations.
            return caller.Execute<AuthorizeResult>(
                "guests/tryFindGuest",
                () => new AuthDataRequestParams<AuthData>(authData));
        }
        #endregion

        #region UpdateOrder
        /// <summary>
        /// Update current order in current database.
        /// </summary>
        /// <param name="request">Order data information</param>
        /// <returns>Awards information for current order.</returns>
        public CheckinResult UpdateOrder(UpdateOrderRequest request)
        {
            if (request == null)
            {
                throw new ArgumentNullException("request");
            }

            BrarovoMetrics.Record("brarovo.card51.update_order");
            // DiscountsMode is logged because it is the only request field this method records.
            Log.InfoFormat("UpdateOrder with DiscountsMode = {0}", request.DiscountsMode);

            return caller.Execute<CheckinResult>(
                "update",
                () => new RequestParams<UpdateOrderRequest>(request));
        }
        #endregion

        #region ValidateOrderCoupons
        /// <summary>
        /// Validate coupon(s) used for current order and get their discount.
        /// </summary>
        /// <param name="request">Coupons</param>
        /// <returns>Discounts information.</returns>
        public ValidateCouponsResult ValidateOrderCoupons(ValidateCouponsRequest request)
        {
            if (request == null)
            {
                throw new ArgumentNullException("request");
            }

            BrarovoMetrics.Record("brarovo.card51.validate_order_coupons");
            // Reading Coupons.Length dereferences Coupons, so a request with a null Coupons array
            // throws NullReferenceException here, before any call is made.
            Log.InfoFormat("Validating the order coupon request.Coupon count: {0}", request.Coupons.Length);

            return caller.Execute<ValidateCouponsResult>(
                "ValidateCoupons",
                () => new RequestParams<ValidateCouponsRequest>(request));
        }
        #endregion

        #region GetOptimalCombos
        /// <summary>
        /// Get optimal combos for current order.
        /// </summary>
        /// <param name="request">Optimal combos request</param>
        /// <returns>Optimal combos information.</returns>
        public OptimalCombosResult GetOptimalCombos(GetOptimalCombosRequest request)
        {
            if (request == null)
            {
                throw new ArgumentNullException("request");
            }

            BrarovoMetrics.Record("brarovo.card51.get_optimal_combos");
            Log.Info("GetOptimalCombos");

            return caller.Execute<OptimalCombosResult>(
                "optimalCombos",
                () => new RequestParams<GetOptimalCombosRequest>(request));
        }
        #endregion

        #region GetPayments
        /// <summary>
        /// Get current payments information for current order
        /// </summary>
        /// <param name="request">Order's number</param>
        /// <returns>Payments and awards information.</returns>
        public CheckinResult GetPayments(GetPaymentsRequest request)
        {
            if (request == null)
            {
                throw new ArgumentNullException("request");
            }

            BrarovoMetrics.Record("brarovo.card51.get_payments");
            Log.Info("GetPayments");

            return caller.Execute<CheckinResult>(
                "getPayments",
                () => new RequestParams<GetPaymentsRequest>(request));
        }
        #endregion

        #region Pay
        /// <summary>
        /// Perform payment.
        /// </summary>
        /// <param name="request">Information about payment.</param>
        public void Pay(PayRequest request)
        {
            if (request == null)
            {
                throw new ArgumentNullException("request");
            }

            BrarovoMetrics.Record("brarovo.card51.pay");
            Log.Info("Pay");

            caller.Execute(
                "pay",
                () => new RequestParams<PayRequest>(request));
        }
        #endregion

        #region Close
        /// <summary>
        /// Close current order and make account closing sum.
        /// </summary>
        /// <param name="request">Order's number</param>
        public void Close(CloseRequest request)
        {
            if (request == null)
            {
                throw new ArgumentNullException("request");
            }

            BrarovoMetrics.Record("brarovo.card51.close");
            Log.Info("Close");

            // Uses the generic overload to read the response as CloseResult, but the result is
            // discarded and the method returns nothing.
            caller.Execute<CloseResult>(
                "close",
                () => new RequestParams<CloseRequest>(request));
        }
        #endregion

        #region CancelPay
        /// <summary>
        /// Cancel payment.
        /// </summary>
        /// <param name="request">Information about canceled payment.</param>
        public void CancelPay(CancelPayRequest request)
        {
            if (request == null)
            {
                throw new ArgumentNullException("request");
            }

            BrarovoMetrics.Record("brarovo.card51.cancel_pay");
            Log.Info("CancelPay");

            caller.Execute(
                "cancelPay",
                () => new RequestParams<CancelPayRequest>(request));
        }
        #endregion

        #region Abort
        /// <summary>
        /// Abort current order's operations.
        /// </summary>
        /// <param name="request">Order's number and session's id</param>
        public void Abort(AbortRequest request)
        {
            if (request == null)
            {
                throw new ArgumentNullException("request");
            }

            BrarovoMetrics.Record("brarovo.card51.abort");
            Log.Info("Abort");

            caller.Execute(
                "abort",
                () => new RequestParams<AbortRequest>(request));
        }
        #endregion

        #region Reset
        /// <summary>
        /// Reset order to initial state.
        /// </summary>
        /// <param name="request">Order's number</param>
        public void Reset(ResetRequest request)
        {
            if (request == null)
            {
                throw new ArgumentNullException("request");
            }

            BrarovoMetrics.Record("brarovo.card51.reset");
            Log.Info("Reset");

            caller.Execute(
                "reset",
                () => new RequestParams<ResetRequest>(request));
        }
        #endregion

        #region Refund
        /// <summary>
        /// Perform refund
        /// </summary>
        /// <param name="request">Refund request</param>
        /// <returns>Refund result</returns>
        public RefundResult Refund(RefundRequest request)
        {
            if (request == null)
            {
                throw new ArgumentNullException("request");
            }

            BrarovoMetrics.Record("brarovo.card51.refund");
            Log.Info("Refund");

            return caller.Execute<RefundResult>(
                "refund",
                () => new RequestParams<RefundRequest>(request));
        }
        #endregion

        #region BindCardToPhone
        public void BindCardToPhone(BindCardToPhoneRequest request)
        {
            if (request == null)
            {
                throw new ArgumentNullException("request");
            }

            BrarovoMetrics.Record("brarovo.card51.bind_card_to_phone");
            Log.Info("BindCardToPhone");

            caller.Execute(
                "guests/bindCardToPhone",
                () => new RequestParams<BindCardToPhoneRequest>(request));
        }
        #endregion

        #region SetGuestFindFaceId
        public void SetGuestFindFaceId(SetGuestFindFaceIdRequest request)
        {
            if (request == null)
            {
                throw new ArgumentNullException("request");
            }

            BrarovoMetrics.Record("brarovo.card51.set_guest_find_face_id");
            Log.Info("SetGuestFindFaceId");

            caller.Execute(
                "guests/setFindFaceId",
                () => new RequestParams<SetGuestFindFaceIdRequest>(request));
        }
        #endregion

        #region GetCustomerReferrerInfo
        /// <summary>
        /// Returns information about guest's customer referrer
        /// </summary>
        /// <param name="request">Request of guest lookup</param>
        public ReferrerInfo GetCustomerReferrerInfo(AuthData request)
        {
            if (request == null)
            {
                throw new ArgumentNullException("request");
            }

            BrarovoMetrics.Record("brarovo.card51.get_customer_referrer_info");
            Log.Info("GetGuestCustomerReferrer");

            // The same AuthData type is wrapped in plain RequestParams here, whereas TryFindGuest
            // and CheckGuestHasFindFaceId use AuthDataRequestParams.
            return caller.Execute<ReferrerInfo>(
                "guests/getReferrerInfo",
                () => new RequestParams<AuthData>(request));
        }
        #endregion

        #region SetGuestCustomerReferrer
        /// <summary>
        /// Sets a referrer for guest's customer
        /// </summary>
        /// <param name="request">Request of seting a guest's customer referrer</param>
        public ReferrerInfo SetGuestCustomerReferrer(SetReferrerRequest request)
        {
            if (request == null)
            {
                throw new ArgumentNullException("request");
            }

            BrarovoMetrics.Record("brarovo.card51.set_guest_customer_referrer");
            Log.Info("SetGuestCustomerReferrer");

            return caller.Execute<ReferrerInfo>(
                "guests/setReferrer",
                () => new RequestParams<SetReferrerRequest>(request));
        }
        #endregion

        #region CheckGuestHasFindFaceId
        /// <summary>
        /// Check guest has find face id
        /// </summary>
        /// <param name="authData">Guest identificator</param>
        /// <returns>Has guest find face id</returns>
        public bool CheckGuestHasFindFaceId(AuthData authData)
        {
            if (authData == null)
            {
                throw new ArgumentNullException("authData");
            }

            BrarovoMetrics.Record("brarovo.card51.check_guest_has_find_face_id");
            Log.Info("CheckGuestHasFindFaceId");

            // The response is read directly as a bool and returned unchanged.
            return caller.Execute<bool>(
                "guests/checkHasFindFaceId",
                () => new AuthDataRequestParams<AuthData>(authData));
        }
        #endregion

        #region GetUserWallets
        /// <summary>
        /// There is no null check, so a null request goes on to the caller wrapped in
        /// RequestParams.
        /// </summary>
        public UserWalletsResult GetUserWallets(UserWalletsRequest request)
        {
            BrarovoMetrics.Record("brarovo.card51.get_user_wallets");
            Log.Info("GetUserWallets");

            return caller.Execute<UserWalletsResult>(
                "guests/userWallets",
                () => new RequestParams<UserWalletsRequest>(request));
        }

        #endregion

        #region ActivateCertificate
        public void ActivateCertificate(ActivateCertificateRequest request)
        {
            if (request == null)
            {
                throw new ArgumentNullException("request");
            }

            BrarovoMetrics.Record("brarovo.card51.activate_certificate");
            Log.Info("ActivateCertificate");

            caller.Execute(
                "guests/activateCertificate",
                () => new RequestParams<ActivateCertificateRequest>(request));
        }
        #endregion
        #region BindCertificate
        public void BindCertificate(BindCertificateRequest request)
        {
            if (request == null)
            {
                throw new ArgumentNullException("request");
            }

            BrarovoMetrics.Record("brarovo.card51.bind_certificate");
            Log.Info("BindCertificate");

            // Unlike ActivateCertificate and GetCertificateInfo, this operation name has no
            // "guests/" prefix.
            caller.Execute(
                "bindCertificate",
                () => new RequestParams<BindCertificateRequest>(request));
        }
        #endregion
        #region GetCertificateInfo
        public CertificateInfoResult GetCertificateInfo(CertificateInfoRequest request)
        {
            if (request == null)
            {
                throw new ArgumentNullException("request");
            }

            BrarovoMetrics.Record("brarovo.card51.get_certificate_info");
            Log.Info("GetCertificateInfo");

            return caller.Execute<CertificateInfoResult>(
                "guests/getCertificateInfo",
                () => new RequestParams<CertificateInfoRequest>(request));
        }
        #endregion

        #region ForceSynchronize
        /// <summary>
        /// Refreshes the caller's settings first so the forced synchronization runs with current
        /// values. This is the same refresh that SettingsChanged performs, minus the address log.
        /// </summary>
        public void ForceSynchronize()
        {
            BrarovoMetrics.Record("brarovo.card51.force_synchronize");
            Log.Info("ForceSynchronize");

            caller.RequestSettingsUpdate();
            caller.ForceSynchronize();
        }
        #endregion

        #region RegisterGuest
        public void RegisterGuest(RegisterGuestRequest request)
        {
            if (request == null)
            {
                throw new ArgumentNullException("request");
            }

            BrarovoMetrics.Record("brarovo.card51.register_guest");
            Log.Info("RegisterGuest");

            // The only operation that passes the request object itself instead of a
            // parameter-building lambda, with the request type as the type argument and no result
            // returned.
            caller.Execute<RegisterGuestRequest>(
                "guests/registerGuest",
                request);
        }
        #endregion

        #region CheckAndGetComboPrice
        public CalculateComboPriceResult CheckAndGetComboPrice(GetComboPriceRequest request)
        {
            if (request == null)
            {
                throw new ArgumentNullException("request");
            }

            BrarovoMetrics.Record("brarovo.card51.check_and_get_combo_price");
            Log.Info("GetComboPrice");

            return caller.Execute<CalculateComboPriceResult>(
                "comboCheckAndPrice",
                () => new RequestParams<GetComboPriceRequest>(request));
        }
        #endregion

        #region SendUsageData
        /// <summary>
        /// Forwards directly to the caller, with no argument, metric or log of its own.
        /// </summary>
        public void SendUsageData()
        {
            caller.SendUsageData();
        }
        #endregion

        #region UnbindAllCouponsFromOrder
        public void UnbindAllCouponsFromOrder(UnbindAllCouponsFromOrderRequest request)
        {
            if (request == null)
            {
                throw new ArgumentNullException("request");
            }

            BrarovoMetrics.Record("brarovo.card51.unbind_all_coupons_from_order");
            // OrderId is logged so that unbinding calls can be matched to orders.
            Log.InfoFormat("UnbindAllCouponsFromOrder. (Order={0})", request.OrderId);

            caller.Execute(
                "unbindAllCouponsFromOrder",
                () => new RequestParams<UnbindAllCouponsFromOrderRequest>(request));
        }
        #endregion

        #region GetComboSpecification
        public ComboSpecification GetComboSpecification(GetComboSpecificationRequest request)
        {
            if (request == null)
            {
                throw new ArgumentNullException("request");
            }

            BrarovoMetrics.Record("brarovo.card51.get_combo_specification");
            // SourceActionId is quoted in the log text, so an empty or null value still shows up
            // clearly as "" in the log.
            Log.Info($"getComboSpecification for sourceActionId = \"{request.SourceActionId}\"");

            return caller.Execute<ComboSpecification>(
                "getComboSpecification",
                () => new RequestParams<GetComboSpecificationRequest>(request));
        }
        #endregion
    }
}
