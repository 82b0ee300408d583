/*
 * Connects cash-server orders, guests, certificates, coupons, combos and wallet payments to a
 * loyalty POS server. Requests are built, sent through one facade object, and the replies are
 * converted back. Init must run before any operation, because it creates that facade and the
 * monitoring service, subscribes to order status changes on the main cash only, and starts a
 * periodic ping whose result is cached in isPosServerAvailable. The extra operations check the
 * enabled and available flags read through the service registry, while the internal order, guest
 * and payment workers check the cached ping state; failures from the facade are wrapped in
 * BraratroCard51Exception and traced through a telemetry activity. Payments flow from
 * GetPaymentsInternal through GetWalletPayments to Pay, which stores the per-wallet spread on the
 * payment item for Refund to log, and Dispose shares one lock with the ping so disposing stops the
 * timer, subscriber and facade together.
 */
using Quarimex.Pos.Contracts.Data;
using Quarimex.Pos.Contracts.Data.Guests;
using Brarovo.CashServer.Configs.Caching;
using Brarovo.CashServer.Configs.ServerConfig;
using Brarovo.CashServer.Data.Orders;
using Brarovo.CashServer.Logic.Licenses;
using Brarovo.CashServer.Logic.Statistics.Actions.Orders;
using Brarovo.CashServer.Logic.Statistics.Actions.Payments;
using Brarovo.CashServer.PaymentSystem.BraratroCard51;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.BraratroCard51;
using Brarovo.CashServer.Services.Data.BraratroCard51.Contracts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.BraratroCard51.Converters;
using Brarovo.CashServer.Services.BraratroCard51.Exceptions;
using Brarovo.CashServer.Services.BraratroCard51.Monitoring;
using Brarovo.CashServer.Services.Orders;
using Brarovo.CashServer.Services.Pos;
using Brarovo.CashServer.Services.Statistics.Extensions;
using Brarovo.Data;
using Brarovo.Data.V3;
using IxteMex.Controllers.Core;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Currency;
using Brarovo.Framework.Common.Ipc;
using Brarovo.Framework.Data;
using Brarovo.Telemetry;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using IxteMex.Localization.Resources;
using Brarovo.Licensing.Core;
using Brarovo.CashServer.Data;
using CardContracts = Brarovo.CashServer.Services.Data.BraratroCard51.Contracts;
using Gender = Brarovo.CashServer.Services.Data.Gender;
using ProgramType = Quarimex.Pos.Contracts.Data.ProgramType;

namespace Brarovo.CashServer.Services.BraratroCard51
{
    internal sealed class BraratroCard51Service : ServiceBase, IBraratroCard51Service, IInitable, IDisposable
    {
        /// <summary>
        /// Kept from the constructor because Init needs it later to create the monitoring service.
        /// </summary>
        private IServiceProvider serviceProvider;

        /// <summary>
        /// Guards the subscriptions container. Dispose and every ping take this lock, so a ping
        /// either finishes before disposal starts or sees the disposed container and returns at
        /// once.
        /// </summary>
        private readonly object lockOnDispose;
        /// <summary>
        /// Owns the facade, the order subscriber when one is created, and the ping timer
        /// subscription. Disposing it releases all of them together, and its IsDisposed flag is
        /// what tells a late ping to stop.
        /// </summary>
        private readonly CompositeDisposable subscriptions;
        /// <summary>
        /// Created in Init and handed to the facade. The ping reports availability changes to it
        /// and asks it whether usage data should be sent.
        /// </summary>
        private IBraratroCardMonitoringService braratroCardMonitoringService;

        /// <summary>
        /// Assigned only in Init, so every call that reaches the loyalty server needs Init to have
        /// run first.
        /// </summary>
        private BraratroCard51ServiceFacade braratroCard51ServiceFacade;

        /// <summary>
        /// Written only by CheckLicenseConnectionOrGetNew and read only by IsActiveForOrder. It
        /// starts false and stays false until a license connection has actually been obtained.
        /// </summary>
        private bool isLicensed;

        /// <summary>
        /// Cached result of the last ping, written only under lockOnDispose in OnPingTimerElapsed.
        /// It starts false, so the server counts as unreachable until a ping reports otherwise.
        /// </summary>
        private bool isPosServerAvailable;
        /// <summary>
        /// Returned as the POS server address when this cash is the main cash and the configured
        /// location is neither manual nor server.
        /// </summary>
        private const string Localhost = "127.0.0.1";
        /// <summary>
        /// License module id used by IsEnabled, by the license connection request, and to name the
        /// module in the license warning.
        /// </summary>
        private const int BraratroCard5LoyaltySupportModuleId = 21011218;

        /// <summary>
        /// Only stores the provider and creates the lock and the container; no server work,
        /// subscriptions or timers start until Init is called.
        /// </summary>
        public BraratroCard51Service(IServiceProvider serviceProvider) : base(serviceProvider)
        {
            this.serviceProvider = serviceProvider;
            lockOnDispose = new object();
            subscriptions = new CompositeDisposable();
        }

        /// <summary>
        /// The argument checks and VerifyAdditionalOperationsAvailable run synchronously, so those
        /// failures throw straight to the caller instead of faulting the returned task.
        /// </summary>
        public Task BindCardToPhone(string cardNumber, string phoneNumber)
        {
            if (cardNumber == null) throw new ArgumentNullException(nameof(cardNumber));
            if (phoneNumber == null) throw new ArgumentNullException(nameof(phoneNumber));
            VerifyAdditionalOperationsAvailable();
            Log.InfoFormat("Request activation code: cardNumber: {0}, phoneNumber: {1}.", cardNumber, phoneNumber);

            // The facade call runs on the thread pool, so a wrapped failure reaches the caller
            // only when the returned task is awaited or inspected.
            return Task.Run(() =>
            {
                using (var activity = BrarovoActivity.TryStartActivity("brarovo.card51.bind_card_to_phone"))
                {
                    activity?.AddMetricEvent("brarovo.bind_card_to_phone_started");

                    // The request is built before the try, so an error while building it faults
                    // the task without being wrapped in BraratroCard51Exception.
                    var request = BraratroCard51RequestGenerator.CreateBindCardToPhoneRequest(cardNumber, phoneNumber);

                    try
                    {
                        braratroCard51ServiceFacade.BindCardToPhone(request);
                        activity?.AddMetricEvent("brarovo.bind_card_to_phone_completed");
                    }
                    catch (BraratroCard51CallerException ex)
                    {
                        Log.WarnFormat("Can't bind card to phone. {0}", ex);
                        // The failure reason is recorded before rethrowing, so the trace keeps the
                        // facade's message even though the caller only sees the wrapped exception.
                        BrarovoActivity.SetFailureReason($"Bind card to phone failed: {ex.Message}");
                        throw new BraratroCard51Exception(ex.Message, ex);
                    }
                }
            });
        }

        /// <summary>
        /// Same shape as the other extra operations: argument and availability checks first, then
        /// the facade call on the thread pool with caller exceptions wrapped.
        /// </summary>
        public Task<UserWalletsInfo> GetWalletsBalances(AuthorizationData authData)
        {
            if (authData == null) throw new ArgumentNullException(nameof(authData));
            VerifyAdditionalOperationsAvailable();
            Log.InfoFormat("Request wallets balances for {0}.", authData.GetPrintableCredential());

            return Task.Run(() =>
            {
                using (var activity = BrarovoActivity.TryStartActivity("brarovo.card51.get_wallets_balances"))
                {
                    activity?.AddMetricEvent("brarovo.get_wallets_balances_started",
                        "brarovo.search_scope", authData.SearchScope.ToString());

                    // Here the generator receives the whole AuthorizationData, whereas several
                    // other operations convert it with ToApi before building the request.
                    var request = BraratroCard51RequestGenerator.CreateUserWalletsRequestRequest(authData);

                    try
                    {
                        // The facade reply is converted to UserWalletsInfo first, and the number
                        // of wallets in the converted result is what goes into the completion
                        // event.
                        var result = BraratroCard51ResponseConverter.FromApi(braratroCard51ServiceFacade.GetUserWallets(request));
                        activity?.AddMetricEvent("brarovo.get_wallets_balances_completed",
                            "brarovo.wallets_count", result.UserWallets.Count);
                        return result;
                    }
                    catch (BraratroCard51CallerException ex)
                    {
                        Log.WarnFormat("Can't get user wallets. {0}", ex);
                        BrarovoActivity.SetFailureReason($"Get wallets balances failed: {ex.Message}");
                        throw new BraratroCard51Exception(ex.Message, ex);
                    }
                }
            });

        }

        /// <summary>
        /// Not finding the certificate is reported as an error, not as a null result.
        /// </summary>
        public Task<CertificateInfo> GetCertificateInfo(string number)
        {
            // Null, empty and whitespace-only numbers are all rejected with ArgumentNullException
            // before the availability check runs.
            if (number.IsNullOrWhiteSpace()) throw new ArgumentNullException(nameof(number));
            VerifyAdditionalOperationsAvailable();
            Log.InfoFormat("Request certificate balance for {0}.", CardUtils.MaskCardTrack(number));

            return Task.Run(() =>
            {
                using (var activity = BrarovoActivity.TryStartActivity("brarovo.card51.get_certificate_info"))
                {
                    activity?.AddMetricEvent("brarovo.get_certificate_info_started");

                    var request = BraratroCard51RequestGenerator.CreateCertificateInfoRequest(number);

                    try
                    {
                        var apiResult = braratroCard51ServiceFacade.GetCertificateInfo(request);
                        // A null reply is treated as not found: instead of returning null, the
                        // task faults with the localized warning, which has the requested number
                        // filled in.
                        if (apiResult == null)
                        {
                            BrarovoActivity.SetFailureReason($"Certificate not found: {number}");
                            throw new BraratroCard51Exception(string.Format(BrarovoCard5LocalResources.CertificateNotFoundWarning, number));
                        }

                        // FromApi converts the reply, and the converted Balance is recorded in the
                        // completion event before the result is returned.
                        var result = apiResult.FromApi();
                        activity?.AddMetricEvent("brarovo.get_certificate_info_completed",
                            "brarovo.balance", result.Balance);
                        return result;
                    }
                    catch (BraratroCard51CallerException ex)
                    {
                        Log.WarnFormat("Can't get certificate info. {0}", ex);
                        BrarovoActivity.SetFailureReason($"Get certificate info failed: {ex.Message}");
                        throw new BraratroCard51Exception(ex.Message, ex);
                    }
                }
            });
        }

        /// <summary>
        /// A failed ping gives an offline state instead of an error, so callers can always show a
        /// status.
        /// </summary>
        public Task<BraratroCard5PosState> GetPosState()
        {
            // This ping's result is only returned to the caller. The cached isPosServerAvailable
            // flag used by VerifyPosServerAvailable and IsAvailable is not updated by it.
            VerifyAdditionalOperationsAvailable();

            return Task.Run(() =>
            {
                using (var activity = BrarovoActivity.TryStartActivity("brarovo.card51.get_pos_state"))
                {
                    activity?.AddMetricEvent("brarovo.get_pos_state_started");

                    try
                    {
                        // Settings are read through the service registry rather than through this
                        // instance's Settings property.
                        var apiResult = braratroCard51ServiceFacade.Ping(ServiceFactory.Instance.BraratroCard51.Settings);
                        var result = apiResult.FromApi();
                        activity?.AddMetricEvent("brarovo.get_pos_state_completed", new Dictionary<string, object>
                        {
                            ["brarovo.is_online"] = result.IsOnline,
                            ["brarovo.is_pos_server_available"] = result.IsPosServerAvailable
                        });
                        return result;
                    }
                    catch (BraratroCard51CallerException ex)
                    {
                        Log.WarnFormat("Can't get pos state. {0}", ex);
                        activity?.AddMetricEvent("brarovo.get_pos_state_failed");
                        // The state is built directly instead of from a reply. The failure is
                        // logged and counted but no failure reason is set, and the task completes
                        // normally with this value.
                        return new BraratroCard5PosState(false, true, null, false, false, false);
                    }
                }
            });
        }

        /// <summary>
        /// Takes no arguments and returns no value: success means the facade call returned, and a
        /// caller exception faults the task as a BraratroCard51Exception.
        /// </summary>
        public Task ForceSynchronize()
        {
            VerifyAdditionalOperationsAvailable();
            Log.Info("Force synchronize requesting.");

            return Task.Run(() =>
            {
                using (var activity = BrarovoActivity.TryStartActivity("brarovo.card51.force_synchronize"))
                {
                    activity?.AddMetricEvent("brarovo.force_synchronize_started");
                    try
                    {
                        braratroCard51ServiceFacade.ForceSynchronize();
                        activity?.AddMetricEvent("brarovo.force_synchronize_completed");
                    }
                    catch (BraratroCard51CallerException ex)
                    {
                        Log.WarnFormat("Can't request force synchronization. {0}", ex);
                        BrarovoActivity.SetFailureReason($"Force synchronize failed: {ex.Message}");
                        throw new BraratroCard51Exception(ex.Message, ex);
                    }
                }
            });
        }

        /// <summary>
        /// Uses Execute rather than Task.Run, so the task is started under lockOnExecute. With
        /// silent left at false, failures still fault the task.
        /// </summary>
        public Task SetGuestFindFaceId(string findFaceId, AuthorizationData authData)
        {
            if (findFaceId == null) throw new ArgumentNullException(nameof(findFaceId));
            if (authData == null) throw new ArgumentNullException(nameof(authData));
            
            VerifyAdditionalOperationsAvailable();
            
            return Execute(() =>
            { 
                using (var activity = BrarovoActivity.TryStartActivity("brarovo.card51.set_guest_find_face_id"))
                {
                    activity?.AddMetricEvent("brarovo.set_guest_find_face_id_started");

                    // The authorization data is converted with ToApi before it is put into the
                    // request.
                    var request = BraratroCard51RequestGenerator.CreateSetGuestFindFaceIdRequest(findFaceId, authData.ToApi());
                    
                    try
                    {
                        braratroCard51ServiceFacade.SetGuestFindFaceId(request);
                        activity?.AddMetricEvent("brarovo.set_guest_find_face_id_completed");
                    }
                    catch (BraratroCard51CallerException ex)
                    {
                        Log.WarnFormat("Can't set findFaceId to phone. {0}", ex);
                        BrarovoActivity.SetFailureReason($"Set guest find face ID failed: {ex.Message}");
                        throw new BraratroCard51Exception(ex.Message, ex);
                    }
                }
            });
            
        }
        
        /// <summary>
        /// A null referrer collection is accepted: it is counted as zero in the start event and
        /// passed on to the generator as a null array.
        /// </summary>
        public Task<CustomerReferrerInfo> SetCustomerReferrer(AuthorizationData guestAuthData,
            ICollection<AuthorizationData> referrerAuthData)
        {
            if (guestAuthData == null) throw new ArgumentNullException(nameof(guestAuthData));

            VerifyAdditionalOperationsAvailable();

            return Task.Run(() =>
            {
                using (var activity = BrarovoActivity.TryStartActivity("brarovo.card51.set_customer_referrer"))
                {
                    activity?.AddMetricEvent("brarovo.set_customer_referrer_started",
                        "brarovo.referrers_count", referrerAuthData?.Count ?? 0);

                    var guestAuthDataApi = guestAuthData.ToApi();
                    // Each referrer is converted with ToApi and collected into a new array, so the
                    // request does not depend on the caller's collection after this point.
                    var referrerAuthDataApi = referrerAuthData?.Select(r => r.ToApi()).ToArray();
                    var request = BraratroCard51RequestGenerator.CreateSetGuestCustomerReferrerRequest(guestAuthDataApi, referrerAuthDataApi);

                    try
                    {
                        var result = BraratroCard51ResponseConverter.FromApi(braratroCard51ServiceFacade.SetGuestCustomerReferrer(request));
                        activity?.AddMetricEvent("brarovo.set_customer_referrer_completed");
                        return result;
                    }
                    catch (BraratroCard51CallerException ex)
                    {
                        Log.WarnFormat("Can't set referrer to guest. {0}", ex);
                        BrarovoActivity.SetFailureReason($"Set customer referrer failed: {ex.Message}");
                        throw new BraratroCard51Exception(ex.Message, ex);
                    }
                }
            });
        }

        /// <summary>
        /// Here the request is built inside the try, unlike the collection overload, but only
        /// caller exceptions are converted.
        /// </summary>
        public Task<CustomerReferrerInfo> SetCustomerReferrer(AuthorizationData guestAuthData, Guid referrerId)
        {
            if (guestAuthData == null) throw new ArgumentNullException(nameof(guestAuthData));

            VerifyAdditionalOperationsAvailable();

            return Task.Run(() =>
            {
                using (var activity = BrarovoActivity.TryStartActivity("brarovo.card51.set_customer_referrer_by_id"))
                {
                    activity?.AddMetricEvent("brarovo.set_customer_referrer_by_id_started",
                        "brarovo.referrer_id", referrerId);

                    try
                    {
                        var request = BraratroCard51RequestGenerator.CreateSetGuestCustomerReferrerRequest(guestAuthData.ToApi(), referrerId);
                        var result = BraratroCard51ResponseConverter.FromApi(braratroCard51ServiceFacade.SetGuestCustomerReferrer(request));
                        activity?.AddMetricEvent("brarovo.set_customer_referrer_by_id_completed");
                        return result;
                    }
                    catch (BraratroCard51CallerException ex)
                    {
                        Log.WarnFormat("Can't set referrer to guest. {0}", ex);
                        BrarovoActivity.SetFailureReason($"Set customer referrer by ID failed: {ex.Message}");
                        throw new BraratroCard51Exception(ex.Message, ex);
                    }
                }
            });
        }

        /// <summary>
        /// A failure gives null, the same as a guest without a referrer.
        /// </summary>
        public Task<CustomerReferrerInfo> GetCustomerReferrerInfo(AuthorizationData guestAuthData)
        {
            if (guestAuthData == null) throw new ArgumentNullException(nameof(guestAuthData));

            VerifyAdditionalOperationsAvailable();

            return Task.Run(() =>
            {
                using (var activity = BrarovoActivity.TryStartActivity("brarovo.card51.get_customer_referrer_info"))
                {
                    activity?.AddMetricEvent("brarovo.get_customer_referrer_info_started");

                    try
                    {
                        // ToApi runs inside the try, but only caller exceptions are turned into a
                        // null result; any other error still faults the task.
                        var result = BraratroCard51ResponseConverter.FromApi(braratroCard51ServiceFacade.GetCustomerReferrerInfo(guestAuthData.ToApi()));
                        activity?.AddMetricEvent("brarovo.get_customer_referrer_info_completed",
                            "brarovo.has_referrer", result != null);
                        return result;
                    }
                    catch (BraratroCard51CallerException ex)
                    {
                        Log.WarnFormat("Can't get referrer info. {0}", ex);
                        activity?.AddMetricEvent("brarovo.get_customer_referrer_info_failed");
                        return null;
                    }
                }
            });
        }

        public Task<bool> CheckGuestHasFindFaceId(AuthorizationData authData)
        {
            VerifyAdditionalOperationsAvailable();
            
            // Runs through Execute with silent false, so a failed check faults the task rather
            // than returning false.
            return Execute(() =>
            {
                using (var activity = BrarovoActivity.TryStartActivity("brarovo.card51.check_guest_has_find_face_id"))
                {
                    activity?.AddMetricEvent("brarovo.check_guest_has_find_face_id_started");

                    try
                    {
                        // The boolean comes straight from the facade and is also recorded in the
                        // completion event.
                        var result = braratroCard51ServiceFacade.CheckGuestHasFindFaceId(authData.ToApi());
                        activity?.AddMetricEvent("brarovo.check_guest_has_find_face_id_completed",
                            "brarovo.has_find_face_id", result);
                        return result;
                    }
                    catch (BraratroCard51CallerException ex)
                    {
                        Log.WarnFormat("Can't set findFaceId to phone. {0}", ex);
                        BrarovoActivity.SetFailureReason($"Check guest has find face ID failed: {ex.Message}");
                        throw new BraratroCard51Exception(ex.Message, ex);
                    }
                }
            });
         
        }
        
        /// <summary>
        /// authData and orderId may both be absent. A null authData becomes a null API credential
        /// in the request, and the start event records which of the two were given.
        /// </summary>
        public Task ActivateCertificate(string certificateNumber, AuthorizationData authData, Guid? orderId)
        {
            if (certificateNumber == null) throw new ArgumentNullException(nameof(certificateNumber));
            VerifyAdditionalOperationsAvailable();
            Log.InfoFormat("Try activate ceritificate {0} with auth data {1}.", certificateNumber, authData);

            return Task.Run(() =>
            {
                using (var activity = BrarovoActivity.TryStartActivity("brarovo.card51.activate_certificate"))
                {
                    activity?.AddMetricEvent("brarovo.activate_certificate_started", new Dictionary<string, object>
                    {
                        ["brarovo.has_auth_data"] = authData != null,
                        ["brarovo.has_order_id"] = orderId.HasValue
                    });

                    // The request is built directly with its constructor rather than through
                    // BraratroCard51RequestGenerator.
                    var request =
                        new ActivateCertificateRequest(certificateNumber, authData?.ToApi(), orderId);

                    try
                    {
                        braratroCard51ServiceFacade.ActivateCertificate(request);
                        activity?.AddMetricEvent("brarovo.activate_certificate_completed");
                    }
                    catch (BraratroCard51CallerException ex)
                    {
                        Log.WarnFormat("Can't activate ceritificate. {0}", ex);
                        BrarovoActivity.SetFailureReason($"Activate certificate failed: {ex.Message}");
                        throw new BraratroCard51Exception(ex.Message, ex);
                    }
                }
            });
        }

        /// <summary>
        /// Runs through Execute without silent, so a failed bind faults the returned task.
        /// </summary>
        public Task BindCertificate(string certificateNumber, Guid orderId)
        {
            if (certificateNumber == null) throw new ArgumentNullException(nameof(certificateNumber));
            VerifyAdditionalOperationsAvailable();
            Log.InfoFormat("Try bind certificate for order {0}, certificate {1}", certificateNumber, orderId);
            
            return Execute(() =>
            {
                using (var activity = BrarovoActivity.TryStartActivity("brarovo.card51.bind_certificate"))
                {
                    activity?.AddMetricEvent("brarovo.bind_certificate_started",
                        "brarovo.order_id", orderId);

                    var request = new BindCertificateRequest(orderId, certificateNumber);

                    try
                    {
                        braratroCard51ServiceFacade.BindCertificate(request);
                        activity?.AddMetricEvent("brarovo.bind_certificate_completed");
                    }
                    catch (BraratroCard51CallerException e)
                    {
                        Log.WarnFormat("Can't bind ceritificate. {0}", e);
                        BrarovoActivity.SetFailureReason($"Bind certificate failed: {e.Message}");
                        throw new BraratroCard51Exception(e.Message, e);
                    }
                }
            });
           
        }

        /// <summary>
        /// The code is generated here and returned to the caller only after the SMS is reported as
        /// sent. The caller compares it with what the guest enters.
        /// </summary>
        public Task<string> GenerateAndSendVerificationCode(string phoneNumber, Guid? orderId = null)
        {
            // Null, empty and whitespace-only phone numbers are all rejected before the RMS check
            // and before a code is drawn.
            if (phoneNumber.IsNullOrWhiteSpace()) throw new ArgumentException(nameof(phoneNumber));
            // RMS availability is checked before the task starts, so the caller fails at once
            // without spending a code.
            if (ServiceBase.Services.RmsConnection.ConnectionStatus != ConnectionStatus.Connected)
                throw new BraratroCard51Exception(BrarovoCard5LocalResources.CanNotSendGuestVerificationSmsBecauseRmsIsNotAvailable);
            
            // A fresh code is drawn on every call, before the task starts. A failed send discards
            // it, and a retry gets a different code.
            var verificationCode = GenerateVerificationCode();
            
            // Only a masked form of the code is written to the log.
            Log.InfoFormat("Try send verification code to customer with phone = {0}, code = {1}", phoneNumber, CardUtils.MaskCardTrack(verificationCode));

            return Task.Run(() =>
            {
                using (var activity = BrarovoActivity.TryStartActivity("brarovo.card51.send_verification_code"))
                {
                    activity?.AddMetricEvent("brarovo.send_verification_code_started",
                        "brarovo.has_order_id", orderId.HasValue);

                    // The SMS text is the localized verification message with the code filled in,
                    // and the optional order id is passed along with the request.
                    var request = new Brarovo.Data.SmsSendingRequest(string.Format(BrarovoCard5LocalResources.VerificationGuestMessage, verificationCode), phoneNumber, null, null, orderId, null, null, null, null, null, true);
                    Brarovo.Data.SmsSendingResultDto result;
                    try
                    {
                        // The RMS call is made synchronously on the pool thread, with
                        // SendGuestVerificationCodeTimeout from the configuration as its time
                        // limit.
                        result = ServiceClientFactory.SmsSendingService.SendSms(request)
                            .CallSync(ServiceFactory.Instance.BraratroCard51Config.SendGuestVerificationCodeTimeout);
                    }
                    catch (Brarovo.Data.BrarovoServiceConnectionException ex)
                    {
                        // Connection failures map to the same localized message as the up-front
                        // RMS check, so the caller sees one message for an unreachable RMS.
                        Log.Info("Error while sending verification code: " + ex.Message);
                        BrarovoActivity.SetFailureReason("RMS connection error while sending SMS");
                        throw new BraratroCard51Exception(
                            BrarovoCard5LocalResources.CanNotSendGuestVerificationSmsBecauseRmsIsNotAvailable);
                    }
                    catch (Brarovo.Data.BrarovoServiceException ex)
                    {
                        // Any other RMS service failure maps to the general RMS error message; the
                        // original exception is logged but not attached.
                        Log.Info("Error while sending verification code: " + ex.Message);
                        BrarovoActivity.SetFailureReason($"RMS service error: {ex.Message}");
                        throw new BraratroCard51Exception(
                            BrarovoCard5LocalResources.CanNotSendGuestVerificationSmsBecauseOfRmsError);
                    }

                    // A zero SMS balance gets its own message. Any other error in the result is
                    // reported as a general RMS error.
                    if (result.IsError)
                    {
                        Log.Info("Error in result of sent verification code: " + result.ErrorText);

                        // The zero-balance case is tested first because it gets its own localized
                        // message.
                        if (result.ZeroSmsBalance)
                        {
                            BrarovoActivity.SetFailureReason("Zero SMS balance");
                            throw new BraratroCard51Exception(
                                BrarovoCard5LocalResources.CanNotSendGuestVerificationSmsBecauseOfZeroSmsBalance);
                        }
                        
                        BrarovoActivity.SetFailureReason($"SMS sending error: {result.ErrorText}");
                        throw new BraratroCard51Exception(
                            BrarovoCard5LocalResources.CanNotSendGuestVerificationSmsBecauseOfRmsError);
                    }
                    
                    activity?.AddMetricEvent("brarovo.send_verification_code_completed");
                    // The code is returned only when the result carries no error, so the caller
                    // never holds a code that was not reported as sent.
                    return verificationCode;
                }
            });
        }

        /// <summary>
        /// Static lock shared by every instance of this class, guarding the single generator below.
        /// </summary>
        private static readonly object RandLock = new object();
        /// <summary>
        /// Created once for the class and reused for every code.
        /// </summary>
        private static readonly RandomNumberGenerator Random = RandomNumberGenerator.Create();

        /// <summary>
        /// The shared generator is used under a lock. The result lies in 0..9998 and is zero-padded
        /// to four digits, for example 7 becomes "0007".
        /// </summary>
        private static string GenerateVerificationCode()
        {
            lock (RandLock)
            {
                // Four random bytes form an unsigned 32-bit value, and the remainder by 9999 maps
                // it into range. Example: a value of 20005 gives 20005 - 19998 = 7, printed as
                // 0007.
                var bytes = new byte[4];
                Random.GetBytes(bytes);
                var code = (int)(BitConverter.ToUInt32(bytes, 0) % 9999);
                return code.ToString("D4");
            }
        }

        /// <summary>
        /// Used by the extra operations. It tells "disabled" apart from "server unreachable" with
        /// separate messages.
        /// </summary>
        private static void VerifyAdditionalOperationsAvailable()
        {
            // Both flags are read from the registered service in ServiceBase.Services, not from
            // this instance; being static, this method cannot reach instance state.
            if (!ServiceBase.Services.BraratroCard51.IsEnabled)
            {
                throw new BraratroCard51Exception(BrarovoCard5LocalResources.AdditionalOperationsNotAvailable);
            }

            // For this class IsAvailable is IsEnabled combined with the cached ping result, so
            // past the first check this fails only when the last ping found the server
            // unreachable.
            if (!ServiceBase.Services.BraratroCard51.IsAvailable)
            {
                throw new BraratroCard51Exception(BrarovoCard5LocalResources.BraratroCard5PosServerIsNotAvailable);
            }
        }

        public ChequeExtensions OnBillChequePrinted(IBaseOrder order)
        {
            // The activity starts before the null check, so a call with a null order is still
            // traced under this activity name.
            using (var activity = BrarovoActivity.TryStartActivity("brarovo.card51.on_bill_cheque_printed"))
            {
                if (order == null) throw new ArgumentNullException(nameof(order));

                Log.InfoFormat("Request bill cheque for order {0} ({1}).", order.Number, order.Id);
                activity?.AddMetricEvent("brarovo.bill_cheque_requested", new Dictionary<string, object>
                {
                    ["brarovo.order_id"] = order.Id,
                    ["brarovo.order_number"] = order.Number
                });

                // GetChequeFooter returns null on any failure, so printing receives an extension
                // with no footer instead of an exception.
                var chequeFooter = GetChequeFooter(ChequeGenerationMode.BillCheque, order);
                activity?.AddMetricEvent("brarovo.bill_cheque_generated",
                    "brarovo.has_cheque", chequeFooter != null);

                // Only the third constructor argument carries data here; the others are passed as
                // null.
                return new ChequeExtensions(null, null, chequeFooter, null);
            }
        }

        public ChequeExtensions OnDeliveryBillChequePrinted(IDeliveryOrder order)
        {
            using (var activity = BrarovoActivity.TryStartActivity("brarovo.card51.on_delivery_bill_cheque_printed"))
            {
                if (order == null) throw new ArgumentNullException(nameof(order));

                Log.InfoFormat("Request delivery bill cheque for order {0} ({1}).", order.Number, order.Id);
                activity?.AddMetricEvent("brarovo.delivery_bill_cheque_requested", new Dictionary<string, object>
                {
                    ["brarovo.order_id"] = order.Id,
                    ["brarovo.order_number"] = order.Number
                });

                // Same path as the bill cheque, except that the delivery mode is passed into the
                // update request as the cheque generation mode.
                var chequeFooter = GetChequeFooter(ChequeGenerationMode.DeliveryBillCheque, order);
                activity?.AddMetricEvent("brarovo.delivery_bill_cheque_generated",
                    "brarovo.has_cheque", chequeFooter != null);

                return new ChequeExtensions(null, null, chequeFooter, null);
            }
        }

        /// <summary>
        /// Unlike the two bill hooks, the footer element is returned bare, possibly null, without
        /// being wrapped in ChequeExtensions.
        /// </summary>
        public XElement OnCashRegisterChequePrinted(IBaseOrder order)
        {
            using (var activity = BrarovoActivity.TryStartActivity("brarovo.card51.on_cash_register_cheque_printed"))
            {
                if (order == null) throw new ArgumentNullException(nameof(order));

                Log.InfoFormat("Request cash register cheque for order {0} ({1}).", order.Number, order.Id);
                activity?.AddMetricEvent("brarovo.cash_register_cheque_requested", new Dictionary<string, object>
                {
                    ["brarovo.order_id"] = order.Id,
                    ["brarovo.order_number"] = order.Number
                });

                var chequeFooter = GetChequeFooter(ChequeGenerationMode.CashRegisterCheque, order);
                activity?.AddMetricEvent("brarovo.cash_register_cheque_generated",
                    "brarovo.has_cheque", chequeFooter != null);

                // Null here means either the service is unavailable, the server gave no footer, or
                // building the footer failed.
                return chequeFooter;
            }
        }

        /// <summary>
        /// Builds an update request without changing the order. Checkin runs only while the order
        /// is still NotPrinted. When includeNotProcessedPayments is true, each wallet item's spread
        /// is recomputed and sent along.
        /// </summary>
        public Quarimex.Pos.Contracts.Data.CheckinResult GetCheckinResultWithoutOrderChanges(
            IBaseOrder order,
            ChequeGenerationMode chequeGenerationMode = ChequeGenerationMode.Unknown,
            bool includeNotProcessedPayments = false)
        {
            // order must not be null; it is read for the start event before anything else. This
            // method does no availability check of its own, only GetPaymentsInternal checks the
            // cached ping state.
            using (var activity = BrarovoActivity.TryStartActivity("brarovo.card51.get_checkin_result_without_order_changes"))
            {
                activity?.AddMetricEvent("brarovo.get_checkin_result_started", new Dictionary<string, object>
                {
                    ["brarovo.order_id"] = order.Id,
                    ["brarovo.cheque_generation_mode"] = chequeGenerationMode.ToString(),
                    ["brarovo.include_not_processed_payments"] = includeNotProcessedPayments
                });

                // Campaign ids from all wallet payment items are gathered into one list; the same
                // id appears more than once if two items share a payment type.
                var applicableMarketingCampaignIds = new List<Guid>();
                var notProcessedPayments = new Dictionary<Guid, decimal>();

                // Only payment items of the loyalty payment item class take part; every other
                // payment on the order is ignored.
                var braratroCardPaymentItems =
                    order.GetPaymentItems().OfType<BraratroCard51PaymentItem>().ToArray();
                
                foreach (var paymentItem in braratroCardPaymentItems)
                {
                    // BaseType is cast directly, so each such item must carry a loyalty payment
                    // type or the cast throws.
                    var braratroPaymentType = (IBraratroCard51PaymentType)paymentItem.BaseType;
                    var mcs = GetApplicableMarketingCampaignIds(braratroPaymentType);

                    applicableMarketingCampaignIds.AddRange(mcs.Select(mc => mc.Id));

                    if (includeNotProcessedPayments)
                    {
                        // One GetPayments round trip is made per payment item, each restricted to
                        // that item's own campaigns.
                        var checkinResult = GetPaymentsInternal(order,
                            mcs.Select(mc => mc.Id).ToArray());

                        // The item's whole sum is spread as if it were being paid now.
                        // GetWalletPayments throws when the limits cannot cover it, which ends
                        // this method; GetChequeFooter turns that into a missing footer.
                        var notProcessedWalletPayments =
                            GetWalletPayments(paymentItem.Sum, checkinResult, mcs, braratroPaymentType);

                        foreach (var notProcessedWalletPayment in notProcessedWalletPayments)
                        {
                            // Dictionary.Add throws if two payment items produce the same wallet
                            // id.
                            notProcessedPayments.Add(
                                notProcessedWalletPayment.WalletId,
                                notProcessedWalletPayment.Sum);
                        }
                    }
                }

                // The discounts mode depends on status: only an order whose status is NEW gets
                // ExecuteCheckinIfGuestAttached, and any other status sends DoNotExecuteCheckin.
                var request = BraratroCard51RequestGenerator.CreateUpdateOrderRequest(
                    order,
                    applicableMarketingCampaignIds.ToArray(),
                    chequeGenerationMode,
                    order.Status == OrderStatus.NEW
                        ? DiscountsMode.ExecuteCheckinIfGuestAttached
                        : DiscountsMode.DoNotExecuteCheckin,
                    notProcessedPayments);

                // The facade reply is returned unconverted; callers read ChequeFooter and
                // LoyaltyResult from it. Caller exceptions are not wrapped here, and
                // GetActualCouponsInfo catches BraratroCard51CallerException from this call.
                var result = braratroCard51ServiceFacade.UpdateOrder(request);
                activity?.AddMetricEvent("brarovo.get_checkin_result_completed", new Dictionary<string, object>
                {
                    ["brarovo.marketing_campaigns_count"] = applicableMarketingCampaignIds.Count,
                    ["brarovo.wallet_payments_count"] = notProcessedPayments.Count,
                    ["brarovo.has_cheque_footer"] = !result.ChequeFooter.IsNullOrWhiteSpace()
                });

                return result;
            }
        }

        /// <summary>
        /// Any error, including unparsable footer XML, gives null so receipt printing goes on
        /// without the loyalty footer.
        /// </summary>
        XElement GetChequeFooter(ChequeGenerationMode chequeGenerationMode, IBaseOrder order)
        {
            // Skips the server entirely when it is off or unreachable.
            if (!IsAvailable) return null;
            // The catch below takes every exception, including a wallet spread that cannot be
            // placed, a facade failure and footer text that fails to parse.
            try
            {
                var checkinResult = GetCheckinResultWithoutOrderChanges(order, chequeGenerationMode, true);

                if (!checkinResult.ChequeFooter.IsNullOrWhiteSpace())
                {
                    // The raw footer text is logged at debug level before parsing, so a footer
                    // that fails to parse can still be inspected.
                    Log.Debug(checkinResult.ChequeFooter);
                    // XElement.Parse needs well-formed XML with a single root element; anything
                    // else throws and is caught below.
                    return XElement.Parse(checkinResult.ChequeFooter);
                }

                return null;
            }
            catch (Exception e)
            {
                Log.Warn(e);
                return null;
            }
        }

        /// <summary>
        /// The facade is added to subscriptions, so Dispose releases it together with the timer and
        /// the order subscriber.
        /// </summary>
        public void Init()
        {
            // The monitoring service is created first because the facade's constructor takes it.
            braratroCardMonitoringService = new BraratroCardMonitoringService(serviceProvider);
            // The assignment inside Add both stores the facade in its field and registers it for
            // disposal with the other subscriptions.
            subscriptions.Add(braratroCard51ServiceFacade = new BraratroCard51ServiceFacade(braratroCardMonitoringService));

            // Only the main cash listens for order status changes. This keeps the same change from
            // being reported by every cash.
            if (ServiceBase.Services.MainCash.IsMainCash)
            {
                Log.Info("Main cash. Subscribe on order status changing notifications.");
                // The subscriber gets the same facade instance and is released when the
                // subscriptions are disposed.
                subscriptions.Add(new OrderChangedSubscriber(braratroCard51ServiceFacade));
            }
            else
            {
                Log.Info("Not a main cash. Skip subscribe on order status changing notifications.");
            }
            
            // A zero due time fires the first ping at once on a timer thread. The explicit call
            // below also marks the first run as init.
            subscriptions.Add(Observable
                .Timer(TimeSpan.Zero, ServiceFactory.Instance.BraratroCard51Config.PingTimerInterval)
                .Subscribe(_ => OnPingTimerElapsed()));
            
            // Both this call and the timer's first tick take lockOnDispose, so they run one after
            // the other rather than pinging at the same time.
            OnPingTimerElapsed(true);

            // The address from GetBraratroCardPosServiceAddress is passed through
            // BraratroCard51Caller, and the result is logged only when it is not blank.
            var braratroCardServiceUri =
                BraratroCard51Caller.GetBraratroCardPosServiceAddress(GetBraratroCardPosServiceAddress());
            if (!braratroCardServiceUri.IsNullOrWhiteSpace())
            {
                Log.Info($"POS server address: {braratroCardServiceUri}");
            }

            Log.Info("braratroCard (old) service initialized.");
        }

        /// <summary>
        /// Enabled needs the license module, a settings entity, and the Enabled flag all together.
        /// </summary>
        public bool IsEnabled => ServiceBase.Services.License.IsModulePresent(BraratroCard5LoyaltySupportModuleId) && Settings != null && Settings.Enabled;

        /// <summary>
        /// Availability uses the cached result of the last ping, not a live check.
        /// </summary>
        public bool IsAvailable => IsEnabled && isPosServerAvailable;

        /// <summary>
        /// Each of these four flags needs the service enabled and department-specific settings
        /// present, and the flag itself must equal true; any other case gives false. Settings is
        /// queried afresh on every read.
        /// </summary>
        public bool IsAuthByPhotoEnabled =>
            IsEnabled
            && Settings?.CurrentDepartmentSpecificSettings != null
            && Settings.CurrentDepartmentSpecificSettings.AuthByPhotoEnabled == true;

        /// <summary>
        /// Same rule as IsAuthByPhotoEnabled, applied to the guest verification requirement.
        /// </summary>
        public bool IsRequireGuestVerification =>
            IsEnabled
            && Settings?.CurrentDepartmentSpecificSettings != null
            && Settings.CurrentDepartmentSpecificSettings.RequireGuestVerification == true;

        /// <summary>
        /// Same rule, applied to verification when a guest is created.
        /// </summary>
        public bool IsRequireCreateGuestVerification =>
            IsEnabled
            && Settings?.CurrentDepartmentSpecificSettings != null
            && Settings.CurrentDepartmentSpecificSettings.RequireCreateGuestVerification == true;

        /// <summary>
        /// Same rule, applied to denying authorization after a failed verification.
        /// </summary>
        public bool IsDenyAuthorizationOnVerificationFail =>
            IsEnabled
            && Settings?.CurrentDepartmentSpecificSettings != null
            && Settings.CurrentDepartmentSpecificSettings.DenyAuthorizationOnVerificationFail == true;

        /// <summary>
        /// SingleOrDefault throws if more than one non-deleted settings entity exists.
        /// </summary>
        public IBraratroCard51Settings Settings =>
            ServiceBase.Services.ServerEntities.GetAllNotDeleted<IBraratroCard51Settings>().SingleOrDefault();

        /// <summary>
        /// The address is chosen in this order: a manual address, then the cash server's host on
        /// port 7001, then localhost on the main cash, then the main cash agent's address. Returns
        /// null when the service is off or there are no department settings.
        /// </summary>
        public string GetBraratroCardPosServiceAddress()
        {
            // IsEnabled already requires Settings to be non-null, so the next line can read it
            // without a null check.
            if (!IsEnabled) return null;

            var departmentSettings = Settings.CurrentDepartmentSpecificSettings;
            if (departmentSettings == null)
            {
                return null;
            }

            // A manual address is returned exactly as configured, without any normalisation.
            if (departmentSettings.PosServerLocation == BraratroCard51PosServerLocation.MANUAL)
            {
                return departmentSettings.PosServerAddress;
            }

            if (departmentSettings.PosServerLocation == BraratroCard51PosServerLocation.SERVER)
            {
                // Only the scheme and host of the cash server URL are kept; its port and path are
                // dropped and ":7001/" is appended. Example: a server URL on port 8080 with a path
                // becomes the same scheme and host on port 7001 with a trailing slash.
                return $"{ServiceBase.Services.Config.CashServerConfig.ServerUrl.GetComponents(UriComponents.Scheme | UriComponents.Host, UriFormat.UriEscaped)}:7001/";
            }

            // Any other location is resolved from the cash layout, starting with the main cash,
            // which uses the loopback address.
            if (ServiceFactory.Instance.MainCash.IsMainCash)
            {
                return Localhost;
            }

            var mainCashAgent = ServiceFactory.Instance.MainCash.MainCashAgent;
            if (mainCashAgent == null)
            {
                // A non-main cash cannot resolve the address without knowing the main cash.
                throw new InvalidOperationException("MainCashAgent null, but expected not null.");
            }

            // The networking service's address for the agent is preferred. If that is null, the
            // first of the agent's listed addresses is used, which is null when the list is empty.
            return
                ServiceFactory.Instance.Networking.GetAgentAddress(mainCashAgent) ??
                mainCashAgent.Addresses.FirstOrDefault();
        }

        /// <summary>
        /// Returns the campaign objects configured for the payment type's id, not ids; callers take
        /// Id from each. A null payment type, missing settings or no entry for the type gives an
        /// empty array, never null.
        /// </summary>
        public IBraratroCard51MarketingCampaign[] GetApplicableMarketingCampaignIds(
            IBraratroCard51PaymentType paymentType)
        {
            if (paymentType == null || Settings == null)
            {
                return Array.Empty<IBraratroCard51MarketingCampaign>();
            }

            // ToArray builds a new array from the configured list before it is returned.
            return Settings.MarketingCampaigns.GetOrDefault(paymentType.Id)?.ToArray() 
                   ?? Array.Empty<IBraratroCard51MarketingCampaign>();
        }

        private IBraratroCard51PaymentType GetPaymentTypeFromItem(
            IBraratroCard51PaymentItem item)
        {
            if (item == null) return null;

            // A null item gives null. Otherwise BaseType is cast directly: a null BaseType gives
            // null, and a base type of another kind throws InvalidCastException.
            return (IBraratroCard51PaymentType)item.BaseType;
        }

        /// <summary>
        /// Read from the configuration on every access rather than cached.
        /// </summary>
        public TimeSpan InstantOperationTimeout => ServiceFactory.Instance.BraratroCard51Config.InstantOperationTimeout;

        /// <summary>
        /// Returns null when the service is off or no license connection is available. In the
        /// second case a warning is also shown.
        /// </summary>
        public IDisposable CheckLicenseConnectionOrGetNew()
        {
            // When disabled, the method returns before touching isLicensed, so a value set by an
            // earlier call stays as it was.
            if (!IsEnabled)
            {
                return null;
            }

            // The connection is handed to the caller, which owns and disposes it; this class keeps
            // only the fact that one was obtained.
            var licenseConnection = Controller.ViewManager.TryGetLicenseConnection(false, BraratroCard5LoyaltySupportModuleId);
            isLicensed = licenseConnection != null;
            if (licenseConnection == null)
            {
                // The warning names the module through ModuleId.GetName and is tagged with a fixed
                // source label.
                ServiceBase.Services.Messages.AddWarningMessage(
                    string.Format(Brarovo.Licensing.Core.Properties.Resources.RestrictionCannotGetConnection, ModuleId.GetName(BraratroCard5LoyaltySupportModuleId)),
                    "braratroCard (old)");
            }
            return licenseConnection;
        }

        /// <summary>
        /// Runs from the timer and once from Init. It holds the same lock as Dispose, so no ping
        /// runs on a disposed facade.
        /// </summary>
        private void OnPingTimerElapsed(bool isInit = false)
        {
            lock (lockOnDispose)
            {
                // A tick may still arrive after Dispose; this check makes such a late tick do
                // nothing.
                if (subscriptions.IsDisposed)
                {
                    return;
                }

                // While disabled no ping is sent and the cached flag keeps its last value;
                // IsAvailable still reads false because it also needs IsEnabled.
                if (!IsEnabled)
                {
                    return;
                }

                // Without a main server address no ping is sent either, so the cached flag keeps
                // its previous value, which is false if no ping has ever run.
                if (Settings.MainServerAddress.IsNullOrEmpty())
                {
                    return;
                }

                // The ping runs while holding lockOnDispose, so Dispose waits for a ping in
                // progress to finish before it releases the facade.
                var pingResult = braratroCard51ServiceFacade.Ping(Settings);

                // When isInit is true, the state is logged and reported to monitoring even if it
                // has not changed. The first known availability is then always recorded.
                if (isPosServerAvailable != pingResult.IsPosServerAvailable || isInit)
                {
                    // Example: the cached value is false and the ping reports true, so the flag
                    // becomes true, an info line is logged and monitoring is told. On the next
                    // tick with true again, nothing is logged.
                    isPosServerAvailable = pingResult.IsPosServerAvailable;
                    if (isPosServerAvailable)
                    {
                        Log.Info($"POS server availability changed to {true}.");
                    }
                    else
                    {
                        Log.Warn($"POS server availability changed to {false}.");
                    }

                    braratroCardMonitoringService.AddPosAvailabilityChanged(isPosServerAvailable);
                }

                // Usage data is sent only while the server is reachable, data exchange is on, and
                // monitoring asks for it.
                if (isPosServerAvailable && pingResult.IsDataExchangeEnabled &&
                    braratroCardMonitoringService.IsNeedToSendPosEvents())
                {
                    // Usage data is sent under the same lock and after the availability update, so
                    // it is based on the freshly cached state.
                    braratroCard51ServiceFacade.SendUsageData();
                }
            }
        }

        public void Dispose()
        {
            // Taking lockOnDispose waits for any running ping. Disposing the composite releases
            // the timer, the order subscriber and the facade, and a second Dispose call has no
            // further effect.
            lock (lockOnDispose)
            {
                subscriptions.Dispose();
            }
        }

        /// <summary>
        /// Used only by Execute, around starting a task.
        /// </summary>
        private readonly object lockOnExecute = new object();

        /// <summary>
        /// The lock covers only starting the task, not running it. Calls are not serialized by it.
        /// When silent is true, a fault is logged and the task completes with default(T) instead of
        /// faulting, so callers get null or false in place of an exception.
        /// </summary>
        private Task<T> Execute<T>(Func<T> execute, bool silent = false)
        {
            lock (lockOnExecute)
            {
                // Task.Run starts the function on the thread pool; the lock is released as soon as
                // the task, or its continuation below, has been created.
                var task = Task.Run(execute);

                if (!silent)
                {
                    return task;
                }

                // The continuation takes the place of the original task. Only a fault is turned
                // into default(T); for a cancelled task, reading t.Result throws, so the
                // continuation faults.
                return task.ContinueWith(
                    t =>
                    {
                        if (t.IsFaulted)
                        {
                            Log.ErrorFormat("Exception occurred while execute action:");
                            // Flatten merges nested aggregate exceptions so that the log shows
                            // every inner error.
                            Log.Error(t.Exception.Flatten());
                            return default(T);
                        }

                        return t.Result;
                    },
                    TaskContinuationOptions.None);
            }
        }

        /// <summary>
        /// Wraps an action as a Unit-returning function so both overloads share the same silent
        /// handling.
        /// </summary>
        private Task Execute(Action execute, bool silent = false)
        {
            // The resulting Task of Unit is returned as a plain Task. With silent true, a failed
            // action completes normally instead of faulting.
            return Execute(() =>
            {
                execute();
                return Unit.Default;
            }, silent);
        }

        /// <summary>
        /// Checks only the cached ping result, not whether the service is enabled.
        /// </summary>
        private void VerifyPosServerAvailable()
        {
            // Reads the cached flag without taking lockOnDispose, so the answer reflects the last
            // completed ping and may lag behind the server by up to one ping interval.
            if (isPosServerAvailable)
            {
                return;
            }
            throw new BraratroCard51Exception(BrarovoCard5LocalResources.BraratroCard5PosServerIsNotAvailable);
        }

        /// <summary>
        /// Discounts or payments from this service keep the order active even when the license was
        /// not obtained.
        /// </summary>
        public bool IsActiveForOrder(IBaseOrder order)
        {
            if (order == null) throw new ArgumentNullException(nameof(order));
            // A disabled service is never active for any order, whatever the order holds.
            if (!IsEnabled) return false;

            // Discounts are checked before payment items; either match returns true without
            // consulting isLicensed.
            if (order.Discounts.Items.Any(d => d.Type.IsBraratroCard51())) return true;
            if (order.GetPaymentItems().Any(pi => pi.Type.IsBraratroCard51())) return true;

            // isLicensed is set only by CheckLicenseConnectionOrGetNew. It stays false until that
            // has run.
            return isLicensed;
        }

        public CardContracts.LoyaltyResult UpdateOrder(IBaseOrder order)
        {
            if (order == null) throw new ArgumentNullException(nameof(order));

            // Runs synchronously on the caller's thread and allows checkin when a guest is
            // attached. UpdateFixedOrder is the asynchronous variant that sends
            // DoNotExecuteCheckin.
            return UpdateOrderInternal(order, DiscountsMode.ExecuteCheckinIfGuestAttached);
        }

        public CardContracts.OptimalCombosResult GetOptimalCombos(IBaseOrder order)
        {
            if (order == null) throw new ArgumentNullException(nameof(order));

            // Synchronous like UpdateOrder and with the same discounts mode.
            return GetOptimalCombosInternal(order, DiscountsMode.ExecuteCheckinIfGuestAttached);
        }

        public Task UpdateFixedOrder(IBaseOrder order, bool silent = false)
        {
            if (order == null) throw new ArgumentNullException(nameof(order));

            // The loyalty result is computed, but the caller gets a plain Task and learns only
            // success or failure. With silent true, failure is logged and the task completes
            // normally.
            return Execute(
                () => UpdateOrderInternal(order, DiscountsMode.DoNotExecuteCheckin),
                silent);
        }

        /// <summary>
        /// A guest can only be registered with at least a phone or a card number.
        /// </summary>
        public Task RegisterGuest(string name, string surname, string phoneNumber, string cardNumber, string email, string comment, DateTime? birthday, Gender? gender, bool silent = false)
        {
            if (name == null) throw new ArgumentNullException(nameof(name));
            // name may be empty but not null. At least one of phone or card must be non-blank; for
            // example, a blank phone with a card number set passes.
            if (phoneNumber.IsNullOrWhiteSpace() && cardNumber.IsNullOrWhiteSpace())
                throw new InvalidOperationException("Phone or CardNumber must be set.");
            // The gender is converted with ToSex before the task starts; the worker repeats the
            // null name check inside the task.
            return Execute(() => RegisterGuestInternal(name, surname, phoneNumber, cardNumber, email, comment, birthday, gender.ToSex()), silent);
        }

        /// <summary>
        /// Calls to instance of server in order to authorize.
        /// </summary>
        /// <param name="authorizationData">authorization credentials</param>
        /// <param name="order">order to be authorized</param>
        /// <returns>result of authorization</returns>
        /// <exception cref="BraratroCard51Exception">Failed request. Cannot authorize </exception>
        public Task<CardContracts.AuthorizeResult> Authorize(AuthorizationData authorizationData, IBaseOrder order, bool silent = false)
        {
            if (authorizationData == null) throw new ArgumentNullException(nameof(authorizationData));
            if (order == null) throw new ArgumentNullException(nameof(order));

            // With silent true, a failed authorization completes with a null result instead of
            // faulting the task.
            return Execute(
                () => AuthorizeInternal(authorizationData, order), 
                silent);
        }

        public Task UnbindGuestFromOrder(IBaseOrder order)
        {
            if (order == null) throw new ArgumentNullException(nameof(order));

            // Never silent, so any failure faults the returned task.
            return Execute(
                () => UnbindGuestFromOrderInternal(order));
        }

        /// <summary>
        /// Always silent, so a failed search shows up as a null result and not an exception.
        /// </summary>
        public Task<CardContracts.AuthorizeResult> TryFindGuest(AuthorizationData authorizationData)
        {
            // authorizationData is not checked here. A null value reaches TryFindGuestInternal,
            // and the exception it throws there is turned into a null result by the silent mode.
            return Execute(
                () => TryFindGuestInternal(authorizationData),
                true);
        }

        private CardContracts.LoyaltyResult UpdateOrderInternal(
            IBaseOrder order, 
            DiscountsMode discountsMode)
        {
            using (var activity = BrarovoActivity.TryStartActivity("brarovo.card51.update_order"))
            {
                // The cached ping check runs inside the activity, so an unreachable server is
                // traced under this activity and stops the call before anything is logged or sent.
                VerifyPosServerAvailable();
                Log.InfoFormat("Update order {0} ({1}).", order.Number, order.Id);
                activity?.AddMetricEvent("brarovo.update_order_started", new Dictionary<string, object>
                {
                    ["brarovo.order_id"] = order.Id,
                    ["brarovo.order_number"] = order.Number,
                    ["brarovo.discounts_mode"] = discountsMode.ToString()
                });

                // Unlike the cheque path, no campaign ids and the Unknown cheque mode are sent,
                // and this overload passes no wallet payments.
                var request = BraratroCard51RequestGenerator.CreateUpdateOrderRequest(
                    order,
                    Array.Empty<Guid>(),
                    ChequeGenerationMode.Unknown,
                    discountsMode);

                try
                {
                    // Only the LoyaltyResult part of the reply is converted, with the order
                    // supplied to the conversion; Programs is then enumerated twice for the
                    // completion event.
                    var result = braratroCard51ServiceFacade.UpdateOrder(request).LoyaltyResult.FromApi(order);
                    activity?.AddMetricEvent("brarovo.update_order_completed", new Dictionary<string, object>
                    {
                        ["brarovo.programs_count"] = result.Programs.Count(),
                        ["brarovo.discounts_applied"] = result.Programs.Any()
                    });
                    return result;
                }
                catch (BraratroCard51CallerException ex)
                {
                    Log.Warn(ex);
                    BrarovoActivity.SetFailureReason($"Update order failed: {ex.Message}");
                    throw new BraratroCard51Exception(ex.Message, ex);   
                }
            }
        }

        private CardContracts.OptimalCombosResult GetOptimalCombosInternal(
            IBaseOrder order,
            DiscountsMode discountsMode)
        {
            using (var activity = BrarovoActivity.TryStartActivity("brarovo.card51.get_optimal_combos"))
            {
                VerifyPosServerAvailable();
                Log.InfoFormat("Get optimal combos for order {0} ({1}).", order.Number, order.Id);
                activity?.AddMetricEvent("brarovo.get_optimal_combos_started", new Dictionary<string, object>
                {
                    ["brarovo.order_id"] = order.Id,
                    ["brarovo.order_number"] = order.Number,
                    ["brarovo.discounts_mode"] = discountsMode.ToString()
                });

                // Built like the update request, with no campaigns and the Unknown cheque mode,
                // but with the caller's discounts mode.
                var request = BraratroCard51RequestGenerator.CreateGetOptimalCombosRequest(
                    order,
                    Array.Empty<Guid>(),
                    ChequeGenerationMode.Unknown,
                    discountsMode);

                try
                {
                    // The converted reply is returned directly, without a completion event.
                    return braratroCard51ServiceFacade.GetOptimalCombos(request).FromApi();
                }
                catch (BraratroCard51CallerException ex)
                {
                    Log.Warn(ex);
                    BrarovoActivity.SetFailureReason($"Get optimal combos failed: {ex.Message}");
                    throw new BraratroCard51Exception(ex.Message, ex);
                }
            }
        }
        
        private void RegisterGuestInternal(string name, string surname, string phoneNumber, string cardNumber, string email, string comment, DateTime? birthday, Sex? sex)
        {
            using (var activity = BrarovoActivity.TryStartActivity("brarovo.card51.register_guest"))
            {
                // The ping check comes before the null check, so an unreachable server is reported
                // even when the name is null.
                VerifyPosServerAvailable();
                
                if (name == null) throw new ArgumentNullException(nameof(name));
                // Every field is written to the log in full, while the start event records only
                // which optional fields were present.
                Log.InfoFormat("Register guest: name: {0}, surname: {1}, phone: {2}, cardNumber: {3}, email: {4}, comment: {5}, birthday: {6}, sex: {7}.",
                        name, surname, phoneNumber, cardNumber, email, comment, birthday.ToString(), sex.ToString());
                
                activity?.AddMetricEvent("brarovo.register_guest_started", new Dictionary<string, object>
                {
                    ["brarovo.has_phone"] = !phoneNumber.IsNullOrWhiteSpace(),
                    ["brarovo.has_card"] = !cardNumber.IsNullOrWhiteSpace(),
                    ["brarovo.has_email"] = !email.IsNullOrWhiteSpace(),
                    ["brarovo.has_birthday"] = birthday.HasValue
                });

                var request = BraratroCard51RequestGenerator.CreateRegisterGuestRequest(name, surname, phoneNumber, cardNumber, email, comment, birthday, sex);

                try
                {
                    braratroCard51ServiceFacade.RegisterGuest(request);
                    activity?.AddMetricEvent("brarovo.register_guest_completed");
                }
                catch (BraratroCard51CallerException ex)
                {
                    Log.Warn(ex.Message, ex);
                    BrarovoActivity.SetFailureReason($"Register guest failed: {ex.Message}");
                    // Here the new exception carries only the message, without the caller
                    // exception as its inner exception.
                    throw new BraratroCard51Exception(ex.Message);
                }
            }
        }

        public Task<CalculateComboPriceInfo> CheckAndGetComboPrice(Guid comboSourceActionId, ICollection<ComboGroupPricingInfo> comboGroups, IBaseOrder order, bool silent, string size)
        {
            // silent is required here. With it true, a failed lookup completes with the default
            // value of the result type instead of faulting.
            return Execute(() => GetComboPriceInternal(comboSourceActionId, comboGroups, order, size), silent);
        }

        private CalculateComboPriceInfo GetComboPriceInternal(Guid comboSourceActionId, ICollection<ComboGroupPricingInfo> comboGroups, IBaseOrder order, string size = null)
        {
            using (var activity = BrarovoActivity.TryStartActivity("brarovo.card51.get_combo_price"))
            {
                VerifyPosServerAvailable();
                Log.InfoFormat("Get combo price for comboSourceActionId {0}.", comboSourceActionId);
                // comboGroups and order must be non-null, because their Count and Id are read for
                // the start event before the request is built.
                activity?.AddMetricEvent("brarovo.get_combo_price_started", new Dictionary<string, object>
                {
                    ["brarovo.combo_source_action_id"] = comboSourceActionId,
                    ["brarovo.order_id"] = order.Id,
                    ["brarovo.groups_count"] = comboGroups.Count,
                    ["brarovo.has_size"] = !size.IsNullOrWhiteSpace()
                });
                
                var request =
                    BraratroCard51RequestGenerator.CreateGetComboPriceRequest(comboSourceActionId, comboGroups, order, size);

                try
                {
                    // The converted price is recorded in the completion event before it is
                    // returned.
                    var result = braratroCard51ServiceFacade.CheckAndGetComboPrice(request).FromApi();
                    activity?.AddMetricEvent("brarovo.get_combo_price_completed", new Dictionary<string, object>
                    {
                        ["brarovo.price"] = result.Price
                    });
                    return result;
                }
                catch (BraratroCard51CallerException ex)
                {
                    Log.Warn(ex);
                    BrarovoActivity.SetFailureReason($"Get combo price failed: {ex.Message}");
                    throw new BraratroCard51Exception(ex.Message, ex);
                }
            }
        }

        /// <summary>
        /// Coupons the server reports as activated take priority and are marked as activated.
        /// Otherwise the order's own coupons are returned, marked as not activated.
        /// </summary>
        public IReadOnlyCollection<ICard51CouponInfo> GetActualCouponsInfo(IBaseOrder order)
        {
            Quarimex.Pos.Contracts.Data.CheckinResult checkinResult;
            try
            {
                // Only caller exceptions lead to an empty list; every other exception type
                // propagates to the caller.
                checkinResult = GetCheckinResultWithoutOrderChanges(order, includeNotProcessedPayments: false);
            }
            catch (BraratroCard51CallerException)
            {
                return Array.Empty<Card51CouponInfo>();
            }

            // Server-activated coupons win even when the order holds other coupons; the two lists
            // are never merged.
            if (checkinResult.LoyaltyResult.ActivatedCoupons.Any())
            {
                return checkinResult.LoyaltyResult.ActivatedCoupons
                    .Select(c => new Card51CouponInfo(c.SeriesName, c.Number, true))
                    .ToArray();
            }

            // Order coupons supply Series where server coupons supply SeriesName; both fill the
            // same position of Card51CouponInfo.
            if (order.BraratroCard51Info.Coupons.Any())
            {
                return order.BraratroCard51Info.Coupons
                    .Select(c => new Card51CouponInfo(c.Series, c.Number, false))
                    .ToArray();
            }

            return Array.Empty<Card51CouponInfo>();
        }

        public Task<IReadOnlyCollection<CouponValidationStatusResult>> GetCouponsValidationStatusResults(IBaseOrder order)
        {
            if (order == null) throw new ArgumentNullException(nameof(order));
            // Never silent, so a failure faults the task instead of returning an empty list, which
            // would read as every coupon being valid.
            return Execute(() => GetCouponsValidationStatusResultsIntrenal(order));
        }
        
        /// <summary>
        /// The server returns only the coupons that failed. An empty result means every coupon is
        /// valid.
        /// </summary>
        private IReadOnlyCollection<CouponValidationStatusResult> GetCouponsValidationStatusResultsIntrenal(IBaseOrder order)
        {
            using (var activity = BrarovoActivity.TryStartActivity("brarovo.card51.validate_coupons"))
            {
                VerifyPosServerAvailable();
                Log.InfoFormat("Get coupons validation status result for order: {0} ({1}).", order.Number, order.Id);

                // Only coupon numbers are sent together with the order id; the coupon series are
                // not part of the request.
                var couponsNumbers = order.BraratroCard51Info.Coupons.Select(c => c.Number).ToArray();
                activity?.AddMetricEvent("brarovo.validate_coupons_started", new Dictionary<string, object>
                {
                    ["brarovo.order_id"] = order.Id,
                    ["brarovo.order_number"] = order.Number,
                    ["brarovo.coupons_count"] = couponsNumbers.Length
                });
                
                var request = BraratroCard51RequestGenerator.CreateValidateCouponsRequest(order.Id, couponsNumbers);

                try
                {
                    var result = braratroCard51ServiceFacade.ValidateOrderCoupons(request).FromApi();
                    if (result.Count > 0)
                    {
                        // Each failed coupon is logged as its number and fault separated by a
                        // dash, and the entries are joined with commas.
                        var resultString = string.Join(", ", result.Select(c => string.Format("{0} - {1}", c.CouponNumber, c.FaultResult)));
                        Log.InfoFormat("Coupons validation error:{0}", resultString);
                        activity?.AddMetricEvent("brarovo.coupons_validation_failed", new Dictionary<string, object>
                        {
                            ["brarovo.invalid_coupons_count"] = result.Count
                        });
                    }
                    else
                    {
                        activity?.AddMetricEvent("brarovo.coupons_validation_completed",
                            "brarovo.valid_coupons_count", couponsNumbers.Length);
                    }

                    return result;
                }
                catch (BraratroCard51CallerException ex)
                {
                    Log.Warn(ex);
                    BrarovoActivity.SetFailureReason($"Validate coupons failed: {ex.Message}");
                    throw new BraratroCard51Exception(ex.Message, ex);
                }
            }
        }

        private CardContracts.AuthorizeResult AuthorizeInternal(AuthorizationData authorizationData, IBaseOrder order)
        {
            using (var activity = BrarovoActivity.TryStartActivity("brarovo.card51.authorize"))
            {
                VerifyPosServerAvailable();

                if (authorizationData == null) throw new ArgumentNullException(nameof(authorizationData));
                if (order == null) throw new ArgumentNullException(nameof(order));

                Log.InfoFormat("Authorize: order {0} ({1}).", order.Number, order.Id);
                Log.Info(authorizationData);
                activity?.AddMetricEvent("brarovo.authorize_started", new Dictionary<string, object>
                {
                    ["brarovo.order_id"] = order.Id,
                    ["brarovo.order_number"] = order.Number,
                    ["brarovo.search_scope"] = authorizationData.SearchScope.ToString(),
                    ["brarovo.phone_verified"] = authorizationData.PhoneNumberVerified
                });

                // The request pairs the converted credential with the order id only; no other
                // order data is sent.
                var request = new AuthorizeRequest(authorizationData.ToApi(), order.Id);

                try
                {
                    // The raw reply is logged before conversion, so the server's answer is visible
                    // even if converting it fails.
                    var result = braratroCard51ServiceFacade.Authorize(request);
                    Log.InfoFormat("Authorize result: {0}", result);

                    var authorizeResult = BraratroCard51ResponseConverter.FromApi(result);
                    activity?.AddMetricEvent("brarovo.authorize_completed", new Dictionary<string, object>
                    {
                        ["brarovo.has_user_data"] = authorizeResult.UserData != null,
                        ["brarovo.has_card_number"] = !authorizeResult.CardNumber.IsNullOrWhiteSpace()
                    });
                    return authorizeResult;
                }
                catch (BraratroCard51CallerException ex)
                {
                    Log.Warn(ex);
                    BrarovoActivity.SetFailureReason($"Authorize failed: {ex.Message}");
                    throw new BraratroCard51Exception(ex.Message, ex);   
                }
            }
        }
        
        public Task UnbindAllCouponsFromOrder(IBaseOrder order)
        {
            if (order == null) throw new ArgumentNullException(nameof(order));
            
            return Execute(() => UnbindAllCouponsFromOrderInternal(order));
        }

        public CardContracts.ComboSpecification GetComboSpecification(Guid comboSourceActionId)
        {
            using (var activity = BrarovoActivity.TryStartActivity("brarovo.card51.get_combo_specification"))
            {
                // Runs synchronously on the caller's thread, unlike the combo price lookup, so
                // failures throw straight to the caller.
                VerifyPosServerAvailable();
                Log.InfoFormat("Get combo specification for comboSourceActionId {0}.", comboSourceActionId);
                activity?.AddMetricEvent("brarovo.get_combo_specification_started",
                    "brarovo.combo_source_action_id", comboSourceActionId);
                
                var request = new GetComboSpecificationRequest { SourceActionId = comboSourceActionId };

                try
                {
                    // The converted specification may be null; the completion event records that
                    // case and counts its groups as zero.
                    var result = braratroCard51ServiceFacade.GetComboSpecification(request).FromApi();
                    activity?.AddMetricEvent("brarovo.get_combo_specification_completed", new Dictionary<string, object>
                    {
                        ["brarovo.has_specification"] = result != null,
                        ["brarovo.groups_count"] = result?.Groups?.Count ?? 0
                    });
                    return result;
                }
                catch (BraratroCard51CallerException ex)
                {
                    Log.Warn(ex);
                    BrarovoActivity.SetFailureReason($"Get combo specification failed: {ex.Message}");
                    throw new BraratroCard51Exception(ex.Message, ex);
                }
            }
        }

        private void UnbindAllCouponsFromOrderInternal(IBaseOrder order)
        {
            using (var activity = BrarovoActivity.TryStartActivity("brarovo.card51.unbind_all_coupons"))
            {
                // In this worker the null check comes before the ping check, the reverse of the
                // other workers.
                if (order == null) throw new ArgumentNullException(nameof(order));
                VerifyPosServerAvailable();
                Log.InfoFormat("Unbind all coupons from order {0}.", order.ToLogString());
                // The coupon count is read from the order before the call, so the event shows how
                // many coupons the order held when the unbind was requested.
                activity?.AddMetricEvent("brarovo.unbind_all_coupons_started", new Dictionary<string, object>
                {
                    ["brarovo.order_id"] = order.Id,
                    ["brarovo.coupons_count"] = order.BraratroCard51Info.Coupons.Count
                });
                
                // Only the order id goes into the request.
                var request = BraratroCard51RequestGenerator.CreateUnbindAllCouponsFromOrderRequest(order.Id);

                try
                {
                    braratroCard51ServiceFacade.UnbindAllCouponsFromOrder(request);
                    activity?.AddMetricEvent("brarovo.unbind_all_coupons_completed");
                }
                catch (BraratroCard51CallerException ex)
                {
                    Log.Warn(ex);
                    BrarovoActivity.SetFailureReason($"Unbind all coupons failed: {ex.Message}");
                    throw new BraratroCard51Exception(ex.Message, ex);
                }
            }
        }

        private void UnbindGuestFromOrderInternal(IBaseOrder order)
        {
            using (var activity = BrarovoActivity.TryStartActivity("brarovo.card51.unbind_guest"))
            {
                VerifyPosServerAvailable();
                
                if (order == null) throw new ArgumentNullException(nameof(order));

                Log.InfoFormat("Unbind guest from order (Order={0})", order.Id);
                activity?.AddMetricEvent("brarovo.unbind_guest_started",
                    "brarovo.order_id", order.Id);

                try
                {
                    // The request is built inline and carries only the order id.
                    braratroCard51ServiceFacade.UnbindGuestFromOrder(
                        new UnbindGuestFromOrderRequest { OrderId = order.Id });
                    activity?.AddMetricEvent("brarovo.unbind_guest_completed");
                }
                catch (BraratroCard51CallerException ex)
                {
                    Log.Warn(ex);
                    BrarovoActivity.SetFailureReason($"Unbind guest failed: {ex.Message}");
                    throw new BraratroCard51Exception(ex.Message, ex);
                }
            }
        }
        
        private CardContracts.AuthorizeResult TryFindGuestInternal(AuthorizationData authorizationData)
        {
            using (var activity = BrarovoActivity.TryStartActivity("brarovo.card51.try_find_guest"))
            {
                VerifyPosServerAvailable();
                
                if (authorizationData == null)
                    throw new ArgumentNullException(nameof(authorizationData));

                Log.InfoFormat("Try find guest by credential={0}", authorizationData);
                activity?.AddMetricEvent("brarovo.try_find_guest_started", new Dictionary<string, object>
                {
                    ["brarovo.search_scope"] = authorizationData.SearchScope.ToString(),
                    ["brarovo.phone_verified"] = authorizationData.PhoneNumberVerified
                });

                var authDataApi = authorizationData.ToApi();

                try
                {
                    // A null reply means no guest was found; it is returned as null without
                    // conversion.
                    var apiResult = braratroCard51ServiceFacade.TryFindGuest(authDataApi);
                    var result = apiResult != null ? BraratroCard51ResponseConverter.FromApi(apiResult) : null;
                    activity?.AddMetricEvent("brarovo.try_find_guest_completed", new Dictionary<string, object>
                    {
                        ["brarovo.guest_found"] = result != null,
                        ["brarovo.has_user_data"] = result?.UserData != null
                    });
                    return result;
                }
                catch (BraratroCard51CallerException ex)
                {
                    Log.Warn(ex);
                    BrarovoActivity.SetFailureReason($"Try find guest failed: {ex.Message}");
                    throw new BraratroCard51Exception(ex.Message, ex);
                }
            }
        }

        public Task<bool> SetLimitInPaymentItem(
            IBraratroCard51PaymentItem braratroCard51PaymentItem,
            AuthorizationData authorizationData, 
            IBaseOrder order, 
            bool silent = false)
        {
            // Only order is checked here. A null payment item is allowed and handled inside the
            // worker.
            if (order == null) throw new ArgumentNullException(nameof(order));

            return Execute(
                () => SetLimitInPaymentItemInternal(braratroCard51PaymentItem, authorizationData, order), 
                silent);
        }

        /// <summary>
        /// Asks the server for payments first, then fills MaxSum and BonusesSum on the item. The
        /// result says whether any applicable campaign needs the guest verified. If the item is
        /// null, the server call still happens and false is returned.
        /// </summary>
        private bool SetLimitInPaymentItemInternal(
            IBraratroCard51PaymentItem braratroCard51PaymentItem,
            AuthorizationData authorizationData,
            IBaseOrder order)
        {
            using (var activity = BrarovoActivity.TryStartActivity("brarovo.card51.set_limit_in_payment_item"))
            {
                VerifyPosServerAvailable();
                
                if (order == null) throw new ArgumentNullException(nameof(order));

                activity?.AddMetricEvent("brarovo.initialize_payment_limit", new Dictionary<string, object>
                {
                    ["brarovo.order_id"] = order.Id,
                    ["brarovo.order_number"] = order.Number,
                    ["brarovo.has_auth_data"] = authorizationData != null,
                    ["brarovo.has_payment_item"] = braratroCard51PaymentItem != null
                });

                Log.InfoFormat("Get payments.");
                
                // With a null item, GetPaymentTypeFromItem yields null and the campaign list is
                // empty, so the request carries no campaign ids.
                var applicableMarketingCampaignIds = GetApplicableMarketingCampaignIds(GetPaymentTypeFromItem(braratroCard51PaymentItem));
                var request = BraratroCard51RequestGenerator.CreateGetPaymentsRequest(
                    order,
                    applicableMarketingCampaignIds.Select(i => i.Id).ToArray());
                activity?.AddMetricEvent("brarovo.marketing_campaigns_resolved",
                    "brarovo.count", applicableMarketingCampaignIds.Length);

                Quarimex.Pos.Contracts.Data.CheckinResult result;
                try
                {
                    // This calls the facade directly instead of GetPaymentsInternal, so it records
                    // a failure reason of its own.
                    result = braratroCard51ServiceFacade.GetPayments(request);
                    activity?.AddMetricEvent("brarovo.payments_received");
                }
                catch (BraratroCard51CallerException ex)
                {
                    Log.Warn(ex);
                    BrarovoActivity.SetFailureReason($"Failed to get payments from braratroCard: {ex.Message}");
                    throw new BraratroCard51Exception(ex.Message, ex);
                }

                if (braratroCard51PaymentItem == null)
                {
                    activity?.AddMetricEvent("brarovo.no_payment_item");
                    return false;
                }

                // The authorization data is stored on the item before the campaign check. It
                // therefore stays on the item even when the check below throws.
                braratroCard51PaymentItem.AuthorizationData = authorizationData;
                // A guest with no applicable campaign cannot pay from a wallet, so this is an
                // error and not a zero limit.
                if (result.ApplicableMarketingCampaignInfos.IsEmpty())
                {
                    BrarovoActivity.SetFailureReason("Guest does not belong to any program");
                    throw new Brarovo.Framework.Common.BrarovoException(
                        BrarovoCard5LocalResources.GuestDoesNotBelongToAnyProgram);
                }

                // The payment service decides how much of the order this payment type may still
                // cover; that amount caps the wallet limits below.
                var availablePaymentSum = ServiceBase.Services.Payment.GetAvailableMaxPaymentSum(order, braratroCard51PaymentItem.Type);
                // Both amounts are floored to the currency's precision, so the cashier is never
                // offered more than the wallets allow.
                braratroCard51PaymentItem.MaxSum =
                    CurrencyHelper.CurrencySpecificMoneyFloor(
                        GetMaxPaymentSum(result, order, availablePaymentSum));
                // BonusesSum stays null when no bonus wallet qualifies; only an actual number is
                // floored.
                braratroCard51PaymentItem.BonusesSum =
                    TryGetMaxBonusesSum(result, order, availablePaymentSum)
                        ?.Pipe(s => CurrencyHelper.CurrencySpecificMoneyFloor(s));

                // Computed after the limits are set, so the item is updated even when the guest
                // still has to be verified.
                var need = result.ApplicableMarketingCampaignInfos.Any(i => i.NeedVerifyGuest);

                activity?.AddMetricEvent("brarovo.payment_limit_set", new Dictionary<string, object>
                {
                    ["brarovo.max_sum"] = braratroCard51PaymentItem.MaxSum,
                    ["brarovo.bonuses_sum"] = braratroCard51PaymentItem.BonusesSum ?? 0,
                    ["brarovo.available_payment_sum"] = availablePaymentSum,
                    ["brarovo.need_verify_guest"] = need,
                    ["brarovo.campaigns_count"] = result.ApplicableMarketingCampaignInfos.Length
                });

                return need;
            }
        }

        /// <summary>
        /// The payable limit is the sum of every wallet's MaxSum, capped by what the order still
        /// lets this payment type cover. Example: wallet limits 200 + 100 with 250 available gives
        /// 250.
        /// </summary>
        private static decimal GetMaxPaymentSum(
            Quarimex.Pos.Contracts.Data.CheckinResult checkinResult, 
            IBaseOrder order,
            decimal availablePaymentSum)
        {
            using (var activity = BrarovoActivity.TryStartActivity("brarovo.card51.get_max_payment_sum"))
            {
                // Example: when no wallet has a payment limit the sum is 0, and Math.Min with any
                // non-negative available amount keeps 0.
                if (checkinResult == null) throw new ArgumentNullException(nameof(checkinResult));
                if (order == null) throw new ArgumentNullException(nameof(order));
                
                activity?.AddMetricEvent("brarovo.calculate_max_payment_sum", new Dictionary<string, object>
                {
                    ["brarovo.order_id"] = order.Id,
                    ["brarovo.available_payment_sum"] = availablePaymentSum,
                    ["brarovo.campaigns_count"] = checkinResult.ApplicableMarketingCampaignInfos.Length
                });

                // Wallets without a PaymentLimit add nothing to the limit.
                var maxPaymentSum = checkinResult.ApplicableMarketingCampaignInfos
                    .SelectMany(info => info.WalletInfos)
                    .Where(wallet => wallet.PaymentLimit != null)
                    .Sum(wallet => wallet.PaymentLimit.MaxSum);

                // The smaller of the two wins. Example: wallet limits totalling 80 with 250
                // available gives 80.
                var result = Math.Min(maxPaymentSum, availablePaymentSum);
                // The wallet count walks the campaign infos again with the same filter as the sum.
                activity?.AddMetricEvent("brarovo.max_payment_sum_calculated", new Dictionary<string, object>
                {
                    ["brarovo.max_payment_sum"] = maxPaymentSum,
                    ["brarovo.result_sum"] = result,
                    ["brarovo.wallets_count"] = checkinResult.ApplicableMarketingCampaignInfos.SelectMany(info => info.WalletInfos).Count(wallet => wallet.PaymentLimit != null)
                });

                return result;
            }
        }

        /// <summary>
        /// Returns null when no bonus campaign has both a payment limit and a wallet id. In that
        /// case the payment item gets no BonusesSum at all, which differs from a sum of zero.
        /// </summary>
        private static decimal? TryGetMaxBonusesSum(Quarimex.Pos.Contracts.Data.CheckinResult checkinResult, IBaseOrder order, decimal availablePaymentSum)
        {
            using (var activity = BrarovoActivity.TryStartActivity("brarovo.card51.try_get_max_bonuses_sum"))
            {
                if (checkinResult == null) throw new ArgumentNullException(nameof(checkinResult));
                if (order == null) throw new ArgumentNullException(nameof(order));
         
                activity?.AddMetricEvent("brarovo.calculate_bonuses_sum", new Dictionary<string, object>
                {
                    ["brarovo.order_id"] = order.Id,
                    ["brarovo.available_payment_sum"] = availablePaymentSum,
                    ["brarovo.campaigns_count"] = checkinResult.ApplicableMarketingCampaignInfos.Length
                });
                
                // This gate checks the campaign-level info. The sum below is taken from the
                // wallet-level infos of every campaign.
                if (!checkinResult.ApplicableMarketingCampaignInfos.Any(info => info.ProgramType == ProgramType.Bonus
                                                                                && info.PaymentLimit != null
                                                                                && info.WalletId != Guid.Empty))
                {
                    // For decimal? the default is null, not zero, which is what lets callers tell
                    // "no bonus wallet" apart from a zero sum.
                    activity?.AddMetricEvent("brarovo.no_bonus_wallets");
                    return default;
                }

                // Bonus wallets with MaxSum of zero or below are skipped, so a gate that passes
                // can still give 0 rather than null. Example: a single bonus wallet with MaxSum 0
                // gives 0.
                var bonusesWallets = checkinResult.ApplicableMarketingCampaignInfos
                    .SelectMany(info => info.WalletInfos)
                    .Where(wallet => wallet.ProgramType == ProgramType.Bonus
                                    && wallet.PaymentLimit != null
                                    && wallet.PaymentLimit.MaxSum > 0);

                // availablePaymentSum appears only in the events; the bonus total is not capped by
                // it.
                var bonusesSum = bonusesWallets.Sum(info =>
                {
                    var maxSum = info.PaymentLimit.MaxSum;
                    // Exchange rates at or below 1 count as 1, so bonuses are never worth less
                    // than face value here. Example: MaxSum 50 with rate 2.5 gives 125; MaxSum 50
                    // with rate 0.5 gives 50.
                    var exchangeRate = info.ExchangeRate > 1 ? info.ExchangeRate : 1;
                    return maxSum * exchangeRate;
                });

                // bonusesWallets is a deferred query, so Count walks the campaign infos again.
                activity?.AddMetricEvent("brarovo.bonuses_sum_calculated", new Dictionary<string, object>
                {
                    ["brarovo.bonuses_sum"] = bonusesSum,
                    ["brarovo.bonus_wallets_count"] = bonusesWallets.Count()
                });
                
                return bonusesSum;
            }
        }

        /// <summary>
        /// Spreads the item's sum over the wallets, sends one Pay call under transactionId, and
        /// records the spread on the item only after that call succeeds.
        /// </summary>
        public void Pay(
            IBraratroCard51PaymentItem braratroCard51PaymentItem,
            IBaseOrder order,
            Guid transactionId)
        {
            using (var activity = BrarovoActivity.TryStartActivity("brarovo.card51.pay"))
            {
                // The cached ping check runs before the argument checks.
                VerifyPosServerAvailable();
                
                if (braratroCard51PaymentItem == null) throw new ArgumentNullException(nameof(braratroCard51PaymentItem));
                if (order == null) throw new ArgumentNullException(nameof(order));

                activity?.AddMetricEvent("brarovo.payment_started", new Dictionary<string, object>
                {
                    ["brarovo.order_id"] = order.Id,
                    ["brarovo.order_number"] = order.Number,
                    ["brarovo.amount"] = braratroCard51PaymentItem.Sum,
                    ["brarovo.transaction_id"] = transactionId,
                    ["brarovo.payment_type_name"] = braratroCard51PaymentItem.BaseType?.Name ?? "Unknown"
                });

                // BaseType is cast directly, so the item must carry a loyalty payment type.
                var paymentType = (IBraratroCard51PaymentType)braratroCard51PaymentItem.BaseType;
                var applicableMarketingCampaignIds = GetApplicableMarketingCampaignIds(paymentType);

                activity?.AddMetricEvent("brarovo.get_payments_info");
                // GetPaymentsInternal wraps caller exceptions, so a failed lookup ends Pay before
                // any money moves and before the cancel logic below is reached.
                var getPaymentsResult = GetPaymentsInternal(order,
                    applicableMarketingCampaignIds.Select(i => i.Id).ToArray());
                activity?.AddMetricEvent("brarovo.payments_info_received");

                Log.InfoFormat("Pay: order {0} ({1}).", order.Number, order.Id);
                // The spread throws BrarovoException itself when the limits fall short; the empty
                // check below covers the cases where nothing was placed.
                var walletPayments = GetWalletPayments(
                    braratroCard51PaymentItem.Sum,
                    getPaymentsResult,
                    applicableMarketingCampaignIds,
                    paymentType);

                // Also reached when no campaigns apply, because GetWalletPayments then returns an
                // empty list.
                if (walletPayments.Count == 0)
                {
                    BrarovoActivity.SetFailureReason($"Cannot spread payment with given limits for payment type {paymentType.Name}");
                    throw new Brarovo.Framework.Common.BrarovoException(
                        string.Format(BrarovoCard5LocalResources.PayOperationFailedCanNotSpreadPaymentWithGivenLimits,
                            paymentType.Name));
                }

                activity?.AddMetricEvent("brarovo.wallets_calculated", new Dictionary<string, object>
                {
                    ["brarovo.wallets_count"] = walletPayments.Count,
                    ["brarovo.total_amount"] = walletPayments.Sum(p => p.Sum)
                });

                // All wallet sums go into one request under the caller's transactionId, which the
                // cancel request reuses.
                var createPayRequest = BraratroCard51RequestGenerator.CreatePayRequest(
                    order.Id,
                    transactionId,
                    walletPayments.ToArray());

                activity?.AddMetricEvent("brarovo.call_pay_api");
                // This catch takes every exception, not only caller exceptions, so any failure of
                // the pay call triggers the cancel.
                try
                {
                    braratroCard51ServiceFacade.Pay(createPayRequest);
                    activity?.AddMetricEvent("brarovo.pay_api_completed");
                }
                catch (Exception ex)
                {
                    BrarovoActivity.SetFailureReason($"Payment API call failed: {ex.Message}");
                    Log.Error(ex);
                    Log.InfoFormat("Error on pay, cancel pay on order {0} ({1}).", order.Number, order.Id);
                    activity?.AddMetricEvent("brarovo.cancel_payment_started");

                    var cancelPayRequest = BraratroCard51RequestGenerator.CreateCancelPayRequest(order.Id, transactionId);

                    try
                    {
                        // A failed cancel is logged and counted but swallowed, so the caller sees
                        // the original pay error rather than the cancel error.
                        braratroCard51ServiceFacade.CancelPay(cancelPayRequest);
                        activity?.AddMetricEvent("brarovo.cancel_payment_completed");
                    }
                    catch (Exception braratroEx)
                    {
                        Log.Warn(braratroEx.Message, braratroEx);
                        activity?.AddMetricEvent("brarovo.cancel_payment_failed",
                            "brarovo.error", braratroEx.Message);
                    }

                    // The pay exception, not the cancel exception, becomes the inner exception.
                    throw new BraratroCard51Exception(ex.Message, ex);
                }

                Log.InfoFormat("Saving wallet payments for order {0} ({1}.", order.Number, order.Id);
                // The stored spread is replaced, not merged, so a repeated Pay leaves only the
                // latest wallet sums. Refund later reads these sums for its log and metrics.
                braratroCard51PaymentItem.WalletPayments.Clear();
                foreach (var walletPayment in walletPayments)
                {
                    // Add cannot meet a duplicate key here, because the dictionary was just
                    // cleared and GetWalletPayments returns one entry per wallet id.
                    braratroCard51PaymentItem.WalletPayments.Add(walletPayment.WalletId, walletPayment.Sum);
                }
                
                activity?.AddMetricEvent("brarovo.payment_completed", new Dictionary<string, object>
                {
                    ["brarovo.saved_wallets_count"] = walletPayments.Count,
                    ["brarovo.final_amount"] = braratroCard51PaymentItem.Sum
                });
            }
        }

        /// <summary>
        /// Spreads a payment sum over the guest's wallets in the order of the campaigns' Order
        /// value. Each wallet with a payment limit takes as much as its MaxSum allows until nothing
        /// is left. A wallet that appears under several campaigns is merged into one entry.
        /// Example: sum 100, wallet A limit 60, wallet B limit 70 gives A = 60 and B = 40. If no
        /// campaigns apply, the list comes back empty; callers such as Pay treat that as a failure.
        /// </summary>
        private static List<Quarimex.Pos.Contracts.Data.WalletPayment> GetWalletPayments(
            decimal sum,
            Quarimex.Pos.Contracts.Data.CheckinResult checkinResult,
            IBraratroCard51MarketingCampaign[] applicableMarketingCampaignIds,
            IBraratroCard51PaymentType paymentType)
        {
            using (var activity = BrarovoActivity.TryStartActivity("brarovo.card51.get_wallet_payments"))
            {
                activity?.AddMetricEvent("brarovo.distribute_payment_to_wallets", new Dictionary<string, object>
                {
                    ["brarovo.total_sum"] = sum,
                    ["brarovo.marketing_campaigns_count"] = applicableMarketingCampaignIds.Length,
                    ["brarovo.payment_type_name"] = paymentType.Name
                });
                
                var result = new List<Quarimex.Pos.Contracts.Data.WalletPayment>();

                // Campaign infos with an empty MarketingCampaignId are dropped. The campaigns
                // passed in are not used as a filter; only their count is checked below.
                var items = checkinResult.ApplicableMarketingCampaignInfos
                    .Where(info => info.MarketingCampaignId != Guid.Empty);

                if (applicableMarketingCampaignIds.Length > 0)
                {
                    var allQuarimexPayments = new Dictionary<Guid, decimal>();
                    // sumT holds what is still left to place, and walletsProcessed counts only
                    // wallets that received a positive share.
                    var sumT = sum;
                    int walletsProcessed = 0;
                    
                    // Campaigns are sorted before their wallets are flattened. The order of the
                    // payment therefore follows campaign priority, not the order the server
                    // returned them in.
                    foreach (var wallet in items
                        .OrderBy(info => info.Order)
                        .SelectMany(info => info.WalletInfos))
                    {
                        // Stops as soon as the sum is fully placed, so later wallets get no
                        // zero-sum entries.
                        if (sumT == 0) break;

                        // Wallets without a payment limit are skipped entirely and take nothing.
                        if (wallet.PaymentLimit != null)
                        {
                            // A wallet never takes more than its own limit or more than is still
                            // left to place.
                            var sumInWallet = Math.Min(sumT, wallet.PaymentLimit.MaxSum);

                            // A zero or negative limit gives a non-positive share and is skipped.
                            // A starting sum of zero or below places nothing and fails no check,
                            // so the list comes back empty and Pay refuses it.
                            if (sumInWallet > 0)
                            {
                                decimal alreadySpentSum;
                                // Sums for the same wallet id are added together, because a single
                                // WalletPayment per wallet is sent.
                                if (!allQuarimexPayments.TryGetValue(wallet.Id, out alreadySpentSum))
                                {
                                    // Example of merging: wallet W under two campaigns with limits
                                    // 30 and 50 and a sum of 70 takes 30 first, then min(40, 50) =
                                    // 40, ending as a single entry W = 70.
                                    allQuarimexPayments.Add(wallet.Id, sumInWallet);
                                }
                                else
                                {
                                    allQuarimexPayments[wallet.Id] = alreadySpentSum + sumInWallet;
                                }

                                sumT = sumT - sumInWallet;
                                walletsProcessed++;
                            }
                        }
                    }

                    // If anything is left once every wallet has been tried, the limits cannot
                    // cover the sum. The whole payment is refused, with no partial spread.
                    if (sumT > 0)
                    {
                        BrarovoActivity.SetFailureReason($"Cannot spread payment: sum remaining {sumT}, payment type {paymentType.Name}");
                        activity?.AddMetricEvent("brarovo.payment_distribution_failed", new Dictionary<string, object>
                        {
                            ["brarovo.sum_remaining"] = sumT,
                            ["brarovo.wallets_processed"] = walletsProcessed
                        });
                        throw new Brarovo.Framework.Common.BrarovoException(
                            string.Format(BrarovoCard5LocalResources.PayOperationFailedCanNotSpreadPaymentWithGivenLimits, paymentType.Name));
                    }

                    // One WalletPayment is built per distinct wallet id from the merged totals.
                    result.AddRange(allQuarimexPayments.Select(quarimexPayment =>
                        new Quarimex.Pos.Contracts.Data.WalletPayment(quarimexPayment.Key, quarimexPayment.Value)));
                    
                    activity?.AddMetricEvent("brarovo.payment_distributed", new Dictionary<string, object>
                    {
                        ["brarovo.wallets_used"] = result.Count,
                        ["brarovo.total_distributed"] = result.Sum(p => p.Sum),
                        ["brarovo.wallets_processed"] = walletsProcessed
                    });
                }
                else
                {
                    // With no campaigns the result is empty and the server's campaign infos are
                    // not examined.
                    activity?.AddMetricEvent("brarovo.no_marketing_campaigns");
                }

                return result;
            }
        }

        /// <summary>
        /// Turns the server's campaign infos into payments and refills. Loyalty programs are left
        /// empty because only coupons are carried over.
        /// </summary>
        public Task<CardContracts.CheckinResult> GetPayments(IBaseOrder order, Guid[] applicableMarketingCampaignIds)
        {
            if (order == null) throw new ArgumentNullException(nameof(order));
            if (applicableMarketingCampaignIds == null) throw new ArgumentNullException(nameof(applicableMarketingCampaignIds));

            return Execute(() =>
            {
                using (var activity = BrarovoActivity.TryStartActivity("brarovo.card51.get_payments"))
                {
                    activity?.AddMetricEvent("brarovo.get_payments_started", new Dictionary<string, object>
                    {
                        ["brarovo.order_id"] = order.Id,
                        ["brarovo.order_number"] = order.Number,
                        ["brarovo.campaigns_count"] = applicableMarketingCampaignIds.Length
                    });
                    
                    // The raw result is the same one Pay and the cheque path use; here it is
                    // converted for callers outside the class.
                    var result = GetPaymentsInternal(order, applicableMarketingCampaignIds);

                    // Payments and refills each get one entry per campaign info, in the order the
                    // server returned them.
                    var payments = result.ApplicableMarketingCampaignInfos.Select(BraratroCard51ResponseConverter.PaymentFromApi).ToArray();
                    var refills = result.ApplicableMarketingCampaignInfos.Select(BraratroCard51ResponseConverter.RefillFromApi).ToArray();
                    // Coupons come from the activated coupons of the raw loyalty result.
                    var coupons = BraratroCard51ResponseConverter.CouponsFromApi(result.LoyaltyResult.ActivatedCoupons);
                    
                    activity?.AddMetricEvent("brarovo.get_payments_completed", new Dictionary<string, object>
                    {
                        ["brarovo.payments_count"] = payments.Length,
                        ["brarovo.refills_count"] = refills.Length,
                        ["brarovo.coupons_count"] = coupons.Count()
                    });
                    
                    return new CardContracts.CheckinResult(new CardContracts.LoyaltyResult(Enumerable.Empty<CardContracts.LoyaltyProgram>(), coupons), payments, refills);
                }
            });
        }

        /// <summary>
        /// Shared by Pay, the check-in builder and GetPayments. It converts caller exceptions but
        /// records no failure reason of its own.
        /// </summary>
        private Quarimex.Pos.Contracts.Data.CheckinResult GetPaymentsInternal(
            IBaseOrder order,
            Guid[] applicableMarketingCampaignIds)
        {
            VerifyPosServerAvailable();
            
            Log.InfoFormat("GetPayments: order {0} ({1}), marketing campaigns: {2}.", order.Number, order.Id, applicableMarketingCampaignIds);
            // The request is built outside the try, so errors while building it are not wrapped.
            var request = BraratroCard51RequestGenerator.CreateGetPaymentsRequest(order, applicableMarketingCampaignIds);

            try
            {
                return braratroCard51ServiceFacade.GetPayments(request);
            }
            catch (BraratroCard51CallerException ex)
            {
                Log.Warn(ex);
                throw new BraratroCard51Exception(ex.Message, ex);
            }
        }

        /// <summary>
        /// The refund request carries only the order and transaction id. The wallet sums stored on
        /// the item are used for logging and metrics.
        /// </summary>
        public void Refund(
            IBraratroCard51PaymentItem braratroCard51PaymentItem, 
            IBaseOrder order, 
            Guid transactionId)
        {
            using (var activity = BrarovoActivity.TryStartActivity("brarovo.card51.refund"))
            {
                VerifyPosServerAvailable();
                
                if (braratroCard51PaymentItem == null) throw new ArgumentNullException(nameof(braratroCard51PaymentItem));
                if (order == null) throw new ArgumentNullException(nameof(order));

                Log.InfoFormat("Return: order {0} ({1}).", order.Number, order.Id);

                // WalletPayments holds what the last successful Pay stored. If Pay never succeeded
                // the list is empty, and the refund request is still sent.
                var walletRefunds = braratroCard51PaymentItem.WalletPayments
                    .Select(wp => new Quarimex.Pos.Contracts.Data.WalletRefund { WalletId = wp.Key, Sum = wp.Value })
                    .ToArray();
                
                activity?.AddMetricEvent("brarovo.refund_started", new Dictionary<string, object>
                {
                    ["brarovo.order_id"] = order.Id,
                    ["brarovo.order_number"] = order.Number,
                    ["brarovo.transaction_id"] = transactionId,
                    ["brarovo.wallets_count"] = walletRefunds.Length,
                    ["brarovo.total_amount"] = walletRefunds.Sum(w => w.Sum)
                });
                
                Log.InfoFormat("Returning order {0} ({1}); payments {2}.", order.Number, order.Id,
                    string.Join(", ", walletRefunds.Select(p => $"walletId '{p.WalletId}' sum {p.Sum}")));

                try
                {
                    // The request is built inside the try, but only caller exceptions are caught.
                    var request = BraratroCard51RequestGenerator.CreateRefundRequest(order.Id, transactionId);
                    braratroCard51ServiceFacade.Refund(request);
                    activity?.AddMetricEvent("brarovo.refund_completed", new Dictionary<string, object>
                    {
                        ["brarovo.refunded_wallets_count"] = walletRefunds.Length,
                        ["brarovo.refunded_amount"] = walletRefunds.Sum(w => w.Sum)
                    });
                }
                catch (BraratroCard51CallerException ex)
                {
                    Log.Warn(ex);
                    BrarovoActivity.SetFailureReason($"Refund API call failed: {ex.Message}");
                    // The rethrown exception carries only the message, without the caller
                    // exception as its inner exception.
                    throw new BraratroCard51Exception(ex.Message);
                }
            }
        }
    }
}
