/*
 * Implements the V9 plugin-facing operation interface as explicit wrappers, each delegating to a
 * same-named member of this class. The wrappers cover provider registrations, a stop-list check, a
 * payment check, order and reserve actions, and a few configuration queries. Each wrapper records
 * a metric tagged with "V9" and the plugin's name and version, traces its start, runs whatever
 * null and state checks it has, then calls the inner member inside the read lock from
 * PreventDisposing and traces its end. Registration wrappers add the inner IDisposable to the
 * plugin's resources and return a RemotableDisposable around it. Some wrappers also map API
 * objects to host entities, or resolve credentials through GetUser.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using Brarovo.Telemetry;
using IxteMexApiV9::IxteMex.Api.V9;

namespace IxteMex.Api.V9 {
    using System;
    
    
    internal sealed partial class OperationServiceInternal : IxteMex.Api.Extensions.DisconnectableMarshalByRefObject, IxteMexApiV9::IxteMex.Api.V9.IOperationServiceInternal {

        /// <summary>
        /// Checks the given product-and-size keys and amounts against stop-list selling
        /// restrictions for the user resolved from credentials. Only credentials is null-checked
        /// here. productsAndAmount is passed to the inner overload unchanged.
        /// </summary>
        IxteMexApiV9::IxteMex.Api.Data.Orders.ProductsSellingRestrictions IOperationServiceInternal.CheckStopListProductsSellingRestrictions(System.Collections.Generic.Dictionary<IxteMexApiV9::IxteMex.Api.Data.Assortment.ProductAndSize, decimal> productsAndAmount, IxteMexApiV9::IxteMex.Api.Data.Security.ICredentials credentials) {
                    // The metric is recorded before any argument check, so calls that later throw
                    // ArgumentNullException are still counted. The tag dictionary is built fresh
                    // on every call.
                    BrarovoMetrics.RecordWithTags("CheckStopListProductsSellingRestrictions", new Dictionary<string, object> { { "ApiVersion", "V9" }, { "Plugin.name", this.plugin.Name }, { "Plugin.version", this.plugin.Version } });
                    // Only productsAndAmount is written to the trace, not credentials. Dictionary
                    // does not override ToString, so the trace shows the dictionary's type name
                    // rather than its entries.
                    ILogExtensions.Trace(Log, string.Format("Start method CheckStopListProductsSellingRestrictions with argument(s) productsAndAmount={0} ", productsAndAmount));
                    if ((credentials == null)) {
                        throw new System.ArgumentNullException("credentials");
                    }
                    // The read lock is held across the inner call. The using block releases it on
                    // return and also when anything inside throws.
                    using (ReaderWriterLockSlimExtensions.ReadLock readLock = this.PreventDisposing()) {
                        // Credentials are resolved to a host IUser while the lock is held. A
                        // failure here therefore leaves through the using block and still releases
                        // the lock.
                        Brarovo.CashServer.Services.Data.IUser authorizationCredentials = this.GetUser(credentials);
                        Log.DebugFormat("Plugin “{0}” is calling CheckStopListProductsSellingRestrictions operation", this.plugin.Name);
                        // The inner overload takes the resolved user first and the product map
                        // second, which is the reverse of the interface's parameter order.
                        IxteMexApiV9::IxteMex.Api.Data.Orders.ProductsSellingRestrictions result = this.CheckStopListProductsSellingRestrictions(authorizationCredentials, productsAndAmount);
                        ILogExtensions.Trace(Log, ("End method CheckStopListProductsSellingRestrictions with " + result));
                        return result;
                    }
                }

        /// <summary>
        /// Registers a payment processor for the plugin. canProcessPaymentReturnWithoutOrder and
        /// fiscalPaymentTypeGroup are not validated and reach the inner overload as given. This is
        /// the only wrapper here with a licence check.
        /// </summary>
        System.IDisposable IOperationServiceInternal.RegisterPaymentSystem(IxteMexApiV9::IxteMex.Api.RemotingHelpers.IRemotablePaymentProcessor paymentProcessor, bool canProcessPaymentReturnWithoutOrder, IxteMexApiV9::IxteMex.Api.Data.Payments.FiscalPaymentTypeGroup fiscalPaymentTypeGroup) {
                    BrarovoMetrics.RecordWithTags("RegisterPaymentSystem", new Dictionary<string, object> { { "ApiVersion", "V9" }, { "Plugin.name", this.plugin.Name }, { "Plugin.version", this.plugin.Version } });
                    // Booleans format as "True" or "False" in this trace. A null argument would
                    // format as an empty string.
                    ILogExtensions.Trace(Log, string.Format("Start method RegisterPaymentSystem with argument(s) paymentProcessor={0} canProcessPaymentReturnWithoutOrder={1} fiscalPaymentTypeGroup={2} ", paymentProcessor, canProcessPaymentReturnWithoutOrder, fiscalPaymentTypeGroup));
                    if ((paymentProcessor == null)) {
                        throw new System.ArgumentNullException("paymentProcessor");
                    }
                    // The masked test gives None only when the PaymentProcessing bit is absent from
                    // AllowedOperations. For example, if AllowedOperations holds PaymentProcessing
                    // together with other bits, the AND leaves just PaymentProcessing and the call
                    // goes on. The licence check runs after the null check but before the lock, so
                    // an unlicensed plugin never reaches the delegate.
                    if (((this.plugin.AllowedOperations & IxteMex.Api.Licensing.LicensableOperations.PaymentProcessing) 
                                == IxteMex.Api.Licensing.LicensableOperations.None)) {
                        // By this point the metric and start trace have already run, so refused
                        // calls still show up in both.
                        throw new IxteMexApiV9::IxteMex.Api.Exceptions.LicenseRestrictionException("Method “RegisterPaymentSystem” isn't licensed.");
                    }
                    // The lock is taken only after both the null check and the licence check have
                    // passed.
                    using (ReaderWriterLockSlimExtensions.ReadLock readLock = this.PreventDisposing()) {
                        Log.DebugFormat("Plugin “{0}” is calling RegisterPaymentSystem operation", this.plugin.Name);
                        // The processor object is passed straight to the inner overload, with no
                        // callback adaptation. It is already a remotable processor interface
                        // rather than an IRemotableFunc.
                        System.IDisposable result = this.RegisterPaymentSystem(paymentProcessor, canProcessPaymentReturnWithoutOrder, fiscalPaymentTypeGroup);
                        // The plugin's resources receive the inner IDisposable itself. The caller
                        // never receives that object.
                        this.plugin.AddResource(result);
                        // The wrapper is built around the same object that was handed to
                        // AddResource. It is created only after AddResource returns.
                        IxteMex.Api.Extensions.RemotableDisposable remotableResult = new IxteMex.Api.Extensions.RemotableDisposable(result);
                        // The end trace prints the wrapper, not the inner registration object.
                        ILogExtensions.Trace(Log, ("End method RegisterPaymentSystem with " + remotableResult));
                        return remotableResult;
                    }
                }

        /// <summary>
        /// Registers a cash register factory. It follows the same check, lock, AddResource and wrap
        /// sequence as RegisterPaymentSystem, but has no licence check.
        /// </summary>
        System.IDisposable IOperationServiceInternal.RegisterCashRegisterFactory(IxteMexApiV9::IxteMex.Api.RemotingHelpers.IRemotableCashRegisterFactory cashRegisterFactory) {
                    BrarovoMetrics.RecordWithTags("RegisterCashRegisterFactory", new Dictionary<string, object> { { "ApiVersion", "V9" }, { "Plugin.name", this.plugin.Name }, { "Plugin.version", this.plugin.Version } });
                    ILogExtensions.Trace(Log, string.Format("Start method RegisterCashRegisterFactory with argument(s) cashRegisterFactory={0} ", cashRegisterFactory));
                    // The factory is the only argument, so this null check is the only validation
                    // before the lock.
                    if ((cashRegisterFactory == null)) {
                        throw new System.ArgumentNullException("cashRegisterFactory");
                    }
                    using (ReaderWriterLockSlimExtensions.ReadLock readLock = this.PreventDisposing()) {
                        Log.DebugFormat("Plugin “{0}” is calling RegisterCashRegisterFactory operation", this.plugin.Name);
                        // The factory goes to the inner overload unchanged. Remotable interfaces
                        // like this one are not passed through RemotableCallbackHelper.
                        System.IDisposable result = this.RegisterCashRegisterFactory(cashRegisterFactory);
                        this.plugin.AddResource(result);
                        IxteMex.Api.Extensions.RemotableDisposable remotableResult = new IxteMex.Api.Extensions.RemotableDisposable(result);
                        ILogExtensions.Trace(Log, ("End method RegisterCashRegisterFactory with " + remotableResult));
                        return remotableResult;
                    }
                }

        /// <summary>
        /// Registers a scale factory with the same sequence as the cash register factory
        /// registration.
        /// </summary>
        System.IDisposable IOperationServiceInternal.RegisterScaleFactory(IxteMexApiV9::IxteMex.Api.RemotingHelpers.IRemotableScaleFactory scaleFactory) {
                    BrarovoMetrics.RecordWithTags("RegisterScaleFactory", new Dictionary<string, object> { { "ApiVersion", "V9" }, { "Plugin.name", this.plugin.Name }, { "Plugin.version", this.plugin.Version } });
                    ILogExtensions.Trace(Log, string.Format("Start method RegisterScaleFactory with argument(s) scaleFactory={0} ", scaleFactory));
                    if ((scaleFactory == null)) {
                        throw new System.ArgumentNullException("scaleFactory");
                    }
                    using (ReaderWriterLockSlimExtensions.ReadLock readLock = this.PreventDisposing()) {
                        Log.DebugFormat("Plugin “{0}” is calling RegisterScaleFactory operation", this.plugin.Name);
                        // The inner registration result is handed to AddResource and wrapped
                        // exactly as in the other registration wrappers.
                        System.IDisposable result = this.RegisterScaleFactory(scaleFactory);
                        this.plugin.AddResource(result);
                        IxteMex.Api.Extensions.RemotableDisposable remotableResult = new IxteMex.Api.Extensions.RemotableDisposable(result);
                        ILogExtensions.Trace(Log, ("End method RegisterScaleFactory with " + remotableResult));
                        return remotableResult;
                    }
                }

        /// <summary>
        /// Registers a cheque task processor. It follows the same pattern, again with no licence
        /// check and no callback adaptation.
        /// </summary>
        System.IDisposable IOperationServiceInternal.RegisterChequeTaskProcessor(IxteMexApiV9::IxteMex.Api.RemotingHelpers.IRemotableChequeTaskProcessor chequeTaskProcessor) {
                    BrarovoMetrics.RecordWithTags("RegisterChequeTaskProcessor", new Dictionary<string, object> { { "ApiVersion", "V9" }, { "Plugin.name", this.plugin.Name }, { "Plugin.version", this.plugin.Version } });
                    ILogExtensions.Trace(Log, string.Format("Start method RegisterChequeTaskProcessor with argument(s) chequeTaskProcessor={0} ", chequeTaskProcessor));
                    if ((chequeTaskProcessor == null)) {
                        throw new System.ArgumentNullException("chequeTaskProcessor");
                    }
                    using (ReaderWriterLockSlimExtensions.ReadLock readLock = this.PreventDisposing()) {
                        Log.DebugFormat("Plugin “{0}” is calling RegisterChequeTaskProcessor operation", this.plugin.Name);
                        // The processor interface is handed over as received. Only IRemotableFunc
                        // callbacks go through InvokeRemotable in this class.
                        System.IDisposable result = this.RegisterChequeTaskProcessor(chequeTaskProcessor);
                        this.plugin.AddResource(result);
                        IxteMex.Api.Extensions.RemotableDisposable remotableResult = new IxteMex.Api.Extensions.RemotableDisposable(result);
                        ILogExtensions.Trace(Log, ("End method RegisterChequeTaskProcessor with " + remotableResult));
                        return remotableResult;
                    }
                }

        /// <summary>
        /// This overload takes a callback that yields an array of (delegateId, name) pairs. The
        /// overload below adds isWebDelivery, icon and additionalInfo to each entry, plus a second
        /// callback for choosing an offer.
        /// </summary>
        System.IDisposable IOperationServiceInternal.RegisterExternalCourierServicesProvider(string providerId, IxteMexApiV9::IxteMex.Api.RemotingHelpers.IRemotableFunc<(System.Guid delegateId, string name)[]> getServicesCallback) {
                    // Both RegisterExternalCourierServicesProvider overloads record under the same
                    // metric name, so metrics cannot tell them apart.
                    BrarovoMetrics.RecordWithTags("RegisterExternalCourierServicesProvider", new Dictionary<string, object> { { "ApiVersion", "V9" }, { "Plugin.name", this.plugin.Name }, { "Plugin.version", this.plugin.Version } });
                    ILogExtensions.Trace(Log, string.Format("Start method RegisterExternalCourierServicesProvider with argument(s) providerId={0} getServicesCallback={1} ", providerId, getServicesCallback));
                    // providerId is checked before the callback, so if both are null the exception
                    // names providerId. An empty providerId passes this check.
                    if ((providerId == null)) {
                        throw new System.ArgumentNullException("providerId");
                    }
                    if ((getServicesCallback == null)) {
                        throw new System.ArgumentNullException("getServicesCallback");
                    }
                    using (ReaderWriterLockSlimExtensions.ReadLock readLock = this.PreventDisposing()) {
                        Log.DebugFormat("Plugin “{0}” is calling RegisterExternalCourierServicesProvider operation", this.plugin.Name);
                        // The callback is adapted by InvokeRemotable with the same tuple-array
                        // type argument. The inner overload receives that adapted value, not the
                        // IRemotableFunc itself.
                        System.IDisposable result = this.RegisterExternalCourierServicesProvider(providerId, IxteMex.Api.V9.Helpers.RemotableCallbackHelper.InvokeRemotable<(System.Guid delegateId, string name)[]>(getServicesCallback));
                        // Like every registration here, the provider registration is tracked on
                        // the plugin before the wrapper goes back to the caller.
                        this.plugin.AddResource(result);
                        IxteMex.Api.Extensions.RemotableDisposable remotableResult = new IxteMex.Api.Extensions.RemotableDisposable(result);
                        ILogExtensions.Trace(Log, ("End method RegisterExternalCourierServicesProvider with " + remotableResult));
                        return remotableResult;
                    }
                }

        /// <summary>
        /// This extended overload needs both callbacks. getServicesCallback returns richer service
        /// entries, and getOfferCallback maps a delivery point, provider id and view manager to a
        /// dialog result.
        /// </summary>
        System.IDisposable IOperationServiceInternal.RegisterExternalCourierServicesProvider(string providerId, IxteMexApiV9::IxteMex.Api.RemotingHelpers.IRemotableFunc<(System.Guid delegateId, string name, bool isWebDelivery, byte[] icon, string additionalInfo)[]> getServicesCallback, IxteMexApiV9::IxteMex.Api.RemotingHelpers.IRemotableFunc<(IxteMexApiV9::IxteMex.Api.Data.Brd.DeliveryPoint deliveryPoint, System.Guid providerId, IxteMexApiV9::IxteMex.Api.UI.IViewManager viewManager), IxteMexApiV9::IxteMex.Api.Data.Brd.DeliveryOfferChooserDialogResult> getOfferCallback) {
                    BrarovoMetrics.RecordWithTags("RegisterExternalCourierServicesProvider", new Dictionary<string, object> { { "ApiVersion", "V9" }, { "Plugin.name", this.plugin.Name }, { "Plugin.version", this.plugin.Version } });
                    // The trace prints both callback objects through their ToString.
                    ILogExtensions.Trace(Log, string.Format("Start method RegisterExternalCourierServicesProvider with argument(s) providerId={0} getServicesCallback={1} getOfferCallback={2} ", providerId, getServicesCallback, getOfferCallback));
                    // Null checks run in parameter order: providerId, then getServicesCallback,
                    // then getOfferCallback. The first null one found names the exception.
                    if ((providerId == null)) {
                        throw new System.ArgumentNullException("providerId");
                    }
                    if ((getServicesCallback == null)) {
                        throw new System.ArgumentNullException("getServicesCallback");
                    }
                    if ((getOfferCallback == null)) {
                        throw new System.ArgumentNullException("getOfferCallback");
                    }
                    using (ReaderWriterLockSlimExtensions.ReadLock readLock = this.PreventDisposing()) {
                        Log.DebugFormat("Plugin “{0}” is calling RegisterExternalCourierServicesProvider operation", this.plugin.Name);
                        // Each callback is adapted on its own through InvokeRemotable, with type
                        // arguments that repeat the interface signature exactly. A change to
                        // either tuple shape must be made in both places.
                        System.IDisposable result = this.RegisterExternalCourierServicesProvider(providerId, IxteMex.Api.V9.Helpers.RemotableCallbackHelper.InvokeRemotable<(System.Guid delegateId, string name, bool isWebDelivery, byte[] icon, string additionalInfo)[]>(getServicesCallback), IxteMex.Api.V9.Helpers.RemotableCallbackHelper.InvokeRemotable<(IxteMexApiV9::IxteMex.Api.Data.Brd.DeliveryPoint deliveryPoint, System.Guid providerId, IxteMexApiV9::IxteMex.Api.UI.IViewManager viewManager), IxteMexApiV9::IxteMex.Api.Data.Brd.DeliveryOfferChooserDialogResult>(getOfferCallback));
                        this.plugin.AddResource(result);
                        IxteMex.Api.Extensions.RemotableDisposable remotableResult = new IxteMex.Api.Extensions.RemotableDisposable(result);
                        ILogExtensions.Trace(Log, ("End method RegisterExternalCourierServicesProvider with " + remotableResult));
                        return remotableResult;
                    }
                }

        /// <summary>
        /// Registers a callback that takes a search string and returns address tuples. Each tuple
        /// holds street, house, block, housing, latitude, longitude, id and a nested tuple with
        /// area, city, district, place and an optional post code.
        /// </summary>
        System.IDisposable IOperationServiceInternal.RegisterExternalAddressSearchProvider(IxteMexApiV9::IxteMex.Api.RemotingHelpers.IRemotableFunc<string, (string Street, string House, string Block, string Housing, decimal latitude, decimal longitude, string id, (string Area, string AreaType, string City, string District, string DistrictType, string Place, Nullable<int> PostCode))[]> getAddressesCallback) {
                    BrarovoMetrics.RecordWithTags("RegisterExternalAddressSearchProvider", new Dictionary<string, object> { { "ApiVersion", "V9" }, { "Plugin.name", this.plugin.Name }, { "Plugin.version", this.plugin.Version } });
                    ILogExtensions.Trace(Log, string.Format("Start method RegisterExternalAddressSearchProvider with argument(s) getAddressesCallback={0} ", getAddressesCallback));
                    // Only the callback is checked. The search strings it will later receive are
                    // not validated here.
                    if ((getAddressesCallback == null)) {
                        throw new System.ArgumentNullException("getAddressesCallback");
                    }
                    using (ReaderWriterLockSlimExtensions.ReadLock readLock = this.PreventDisposing()) {
                        Log.DebugFormat("Plugin “{0}” is calling RegisterExternalAddressSearchProvider operation", this.plugin.Name);
                        // The type arguments to InvokeRemotable must match the interface's
                        // callback type element for element, nested tuple included, or the call
                        // will not compile.
                        System.IDisposable result = this.RegisterExternalAddressSearchProvider(IxteMex.Api.V9.Helpers.RemotableCallbackHelper.InvokeRemotable<string, (string Street, string House, string Block, string Housing, decimal latitude, decimal longitude, string id, (string Area, string AreaType, string City, string District, string DistrictType, string Place, Nullable<int> PostCode))[]>(getAddressesCallback));
                        // Registering the adapted provider result with the plugin follows the same
                        // ordering as the other registrations: AddResource first, then the
                        // wrapper.
                        this.plugin.AddResource(result);
                        IxteMex.Api.Extensions.RemotableDisposable remotableResult = new IxteMex.Api.Extensions.RemotableDisposable(result);
                        ILogExtensions.Trace(Log, ("End method RegisterExternalAddressSearchProvider with " + remotableResult));
                        return remotableResult;
                    }
                }

        /// <summary>
        /// Registers a callback that maps a string query to an ExternalCompanyInfo.
        /// </summary>
        System.IDisposable IOperationServiceInternal.RegisterExternalCompanyInfoSearchProvider(IxteMexApiV9::IxteMex.Api.RemotingHelpers.IRemotableFunc<string, IxteMexApiV9::IxteMex.Api.Data.Brd.ExternalCompanyInfo> getCompanyInfoCallback) {
                    BrarovoMetrics.RecordWithTags("RegisterExternalCompanyInfoSearchProvider", new Dictionary<string, object> { { "ApiVersion", "V9" }, { "Plugin.name", this.plugin.Name }, { "Plugin.version", this.plugin.Version } });
                    ILogExtensions.Trace(Log, string.Format("Start method RegisterExternalCompanyInfoSearchProvider with argument(s) getCompanyInfoCallback={0} ", getCompanyInfoCallback));
                    if ((getCompanyInfoCallback == null)) {
                        throw new System.ArgumentNullException("getCompanyInfoCallback");
                    }
                    using (ReaderWriterLockSlimExtensions.ReadLock readLock = this.PreventDisposing()) {
                        Log.DebugFormat("Plugin “{0}” is calling RegisterExternalCompanyInfoSearchProvider operation", this.plugin.Name);
                        // InvokeRemotable is given the string input type and the
                        // ExternalCompanyInfo result type, matching the interface signature.
                        System.IDisposable result = this.RegisterExternalCompanyInfoSearchProvider(IxteMex.Api.V9.Helpers.RemotableCallbackHelper.InvokeRemotable<string, IxteMexApiV9::IxteMex.Api.Data.Brd.ExternalCompanyInfo>(getCompanyInfoCallback));
                        this.plugin.AddResource(result);
                        IxteMex.Api.Extensions.RemotableDisposable remotableResult = new IxteMex.Api.Extensions.RemotableDisposable(result);
                        ILogExtensions.Trace(Log, ("End method RegisterExternalCompanyInfoSearchProvider with " + remotableResult));
                        return remotableResult;
                    }
                }

        /// <summary>
        /// Registers a handler that maps a delivery order to a CheckConditionResult for web
        /// delivery restrictions.
        /// </summary>
        System.IDisposable IOperationServiceInternal.RegisterWebDeliveryRestrictionsProvider(IxteMexApiV9::IxteMex.Api.RemotingHelpers.IRemotableFunc<IxteMexApiV9::IxteMex.Api.Data.Orders.IDeliveryOrder, IxteMexApiV9::IxteMex.Api.Data.Brd.WebDeliveryRestrictions.CheckConditionResult> handler) {
                    BrarovoMetrics.RecordWithTags("RegisterWebDeliveryRestrictionsProvider", new Dictionary<string, object> { { "ApiVersion", "V9" }, { "Plugin.name", this.plugin.Name }, { "Plugin.version", this.plugin.Version } });
                    ILogExtensions.Trace(Log, string.Format("Start method RegisterWebDeliveryRestrictionsProvider with argument(s) handler={0} ", handler));
                    if ((handler == null)) {
                        throw new System.ArgumentNullException("handler");
                    }
                    using (ReaderWriterLockSlimExtensions.ReadLock readLock = this.PreventDisposing()) {
                        Log.DebugFormat("Plugin “{0}” is calling RegisterWebDeliveryRestrictionsProvider operation", this.plugin.Name);
                        // The handler is adapted with IDeliveryOrder as input and
                        // CheckConditionResult as output before it reaches the inner overload.
                        System.IDisposable result = this.RegisterWebDeliveryRestrictionsProvider(IxteMex.Api.V9.Helpers.RemotableCallbackHelper.InvokeRemotable<IxteMexApiV9::IxteMex.Api.Data.Orders.IDeliveryOrder, IxteMexApiV9::IxteMex.Api.Data.Brd.WebDeliveryRestrictions.CheckConditionResult>(handler));
                        this.plugin.AddResource(result);
                        IxteMex.Api.Extensions.RemotableDisposable remotableResult = new IxteMex.Api.Extensions.RemotableDisposable(result);
                        ILogExtensions.Trace(Log, ("End method RegisterWebDeliveryRestrictionsProvider with " + remotableResult));
                        return remotableResult;
                    }
                }

        /// <summary>
        /// Registers an identifier code handler. It is a remotable handler interface, so it is
        /// passed on directly, like the payment and device registrations.
        /// </summary>
        System.IDisposable IOperationServiceInternal.RegisterIdentifierCodeHandler(IxteMexApiV9::IxteMex.Api.RemotingHelpers.IRemotableIdentifierCodeHandler handler) {
                    BrarovoMetrics.RecordWithTags("RegisterIdentifierCodeHandler", new Dictionary<string, object> { { "ApiVersion", "V9" }, { "Plugin.name", this.plugin.Name }, { "Plugin.version", this.plugin.Version } });
                    ILogExtensions.Trace(Log, string.Format("Start method RegisterIdentifierCodeHandler with argument(s) handler={0} ", handler));
                    if ((handler == null)) {
                        throw new System.ArgumentNullException("handler");
                    }
                    using (ReaderWriterLockSlimExtensions.ReadLock readLock = this.PreventDisposing()) {
                        Log.DebugFormat("Plugin “{0}” is calling RegisterIdentifierCodeHandler operation", this.plugin.Name);
                        // No InvokeRemotable step here. The handler object reaches the inner
                        // overload unchanged.
                        System.IDisposable result = this.RegisterIdentifierCodeHandler(handler);
                        this.plugin.AddResource(result);
                        IxteMex.Api.Extensions.RemotableDisposable remotableResult = new IxteMex.Api.Extensions.RemotableDisposable(result);
                        ILogExtensions.Trace(Log, ("End method RegisterIdentifierCodeHandler with " + remotableResult));
                        return remotableResult;
                    }
                }

        /// <summary>
        /// Answers whether the product may be paid with the payment type. Unlike the registrations,
        /// it returns a plain bool and adds nothing to the plugin's resources.
        /// </summary>
        bool IOperationServiceInternal.CanProductBePaidWithPaymentType(IxteMexApiV9::IxteMex.Api.Data.Assortment.IProduct product, IxteMexApiV9::IxteMex.Api.Data.Payments.IPaymentType paymentType) {
                    BrarovoMetrics.RecordWithTags("CanProductBePaidWithPaymentType", new Dictionary<string, object> { { "ApiVersion", "V9" }, { "Plugin.name", this.plugin.Name }, { "Plugin.version", this.plugin.Version } });
                    ILogExtensions.Trace(Log, string.Format("Start method CanProductBePaidWithPaymentType with argument(s) product={0} paymentType={1} ", product, paymentType));
                    if ((product == null)) {
                        throw new System.ArgumentNullException("product");
                    }
                    if ((paymentType == null)) {
                        throw new System.ArgumentNullException("paymentType");
                    }
                    // Both API objects are mapped to host entities before the lock is taken. The
                    // product is mapped first, so if its lookup throws, the payment type lookup
                    // never runs.
                    Brarovo.CashServer.Services.Data.IProduct productSource = this.GetProductSource(product);
                    Brarovo.CashServer.Services.Data.IPaymentType paymentTypeSource = this.GetPaymentTypeSource(paymentType);
                    using (ReaderWriterLockSlimExtensions.ReadLock readLock = this.PreventDisposing()) {
                        Log.DebugFormat("Plugin “{0}” is calling CanProductBePaidWithPaymentType operation", this.plugin.Name);
                        // Explicit interface members cannot be called by simple name, so this call
                        // binds to the class's overload taking host entities and does not recurse.
                        bool result = CanProductBePaidWithPaymentType(productSource, paymentTypeSource);
                        // A bool formats as "True" or "False" in the end trace.
                        ILogExtensions.Trace(Log, string.Format("End method CanProductBePaidWithPaymentType with {0}", result));
                        return result;
                    }
                }

        /// <summary>
        /// Deletes an order on behalf of the user behind credentials. It is refused when this
        /// service instance belongs to a notification handler's extension point.
        /// </summary>
        void IOperationServiceInternal.DeleteOrder(IxteMexApiV9::IxteMex.Api.Data.Orders.IOrder order, IxteMexApiV9::IxteMex.Api.Data.Security.ICredentials credentials) {
                    BrarovoMetrics.RecordWithTags("DeleteOrder", new Dictionary<string, object> { { "ApiVersion", "V9" }, { "Plugin.name", this.plugin.Name }, { "Plugin.version", this.plugin.Version } });
                    // Credentials are left out of the start trace; only the order is printed.
                    ILogExtensions.Trace(Log, string.Format("Start method DeleteOrder with argument(s) order={0} ", order));
                    // Credentials are checked before order, the reverse of parameter order. If
                    // both are null, the exception names credentials.
                    if ((credentials == null)) {
                        throw new System.ArgumentNullException("credentials");
                    }
                    if ((order == null)) {
                        throw new System.ArgumentNullException("order");
                    }
                    // The extension point check comes after the null checks, so null arguments are
                    // reported even on a notification handler's service. It also runs before any
                    // source lookup or locking.
                    if ((this.extensionPoint != ExtensionPoints.None)) {
                        throw new System.InvalidOperationException("Method “DeleteOrder” cannot be called using operation service of notification event handler, use default operation service.");
                    }
                    // The order is mapped to a host entity outside the lock. The user is resolved
                    // inside it.
                    Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity orderSource = this.GetOrderSource(order);
                    using (ReaderWriterLockSlimExtensions.ReadLock readLock = this.PreventDisposing()) {
                        Brarovo.CashServer.Services.Data.IUser authorizationCredentials = this.GetUser(credentials);
                        Log.DebugFormat("Plugin “{0}” is calling DeleteOrder operation", this.plugin.Name);
                        // The inner overload takes the user first and the order second.
                        this.DeleteOrder(authorizationCredentials, orderSource);
                        ILogExtensions.Trace(Log, "End method DeleteOrder");
                    }
                }

        /// <summary>
        /// Cancels a reserve with the given reason for the user behind credentials. It uses the
        /// same guard order as DeleteOrder: credentials, then reserve, then the extension point.
        /// </summary>
        void IOperationServiceInternal.CancelReserve(IxteMexApiV9::IxteMex.Api.Data.Brd.IReserve reserve, IxteMexApiV9::IxteMex.Api.Data.Brd.ReserveCancelReason reason, IxteMexApiV9::IxteMex.Api.Data.Security.ICredentials credentials) {
                    BrarovoMetrics.RecordWithTags("CancelReserve", new Dictionary<string, object> { { "ApiVersion", "V9" }, { "Plugin.name", this.plugin.Name }, { "Plugin.version", this.plugin.Version } });
                    // The reason is traced but not validated. It is passed to the inner call as
                    // given.
                    ILogExtensions.Trace(Log, string.Format("Start method CancelReserve with argument(s) reserve={0} reason={1} ", reserve, reason));
                    if ((credentials == null)) {
                        throw new System.ArgumentNullException("credentials");
                    }
                    if ((reserve == null)) {
                        throw new System.ArgumentNullException("reserve");
                    }
                    if ((this.extensionPoint != ExtensionPoints.None)) {
                        throw new System.InvalidOperationException("Method “CancelReserve” cannot be called using operation service of notification event handler, use default operation service.");
                    }
                    // The reserve is mapped to a host entity before the lock, mirroring how
                    // DeleteOrder maps its order.
                    Brarovo.CashServer.Services.Data.IReserveEntity reserveSource = this.GetReserveSource(reserve);
                    using (ReaderWriterLockSlimExtensions.ReadLock readLock = this.PreventDisposing()) {
                        Brarovo.CashServer.Services.Data.IUser authorizationCredentials = this.GetUser(credentials);
                        Log.DebugFormat("Plugin “{0}” is calling CancelReserve operation", this.plugin.Name);
                        // The inner overload takes the user, then the reserve, then the reason.
                        this.CancelReserve(authorizationCredentials, reserveSource, reason);
                        ILogExtensions.Trace(Log, "End method CancelReserve");
                    }
                }

        /// <summary>
        /// Looks up a reserve by external id. A Guid cannot be null, so the extension point check
        /// is the only guard, and Guid.Empty reaches the inner lookup.
        /// </summary>
        IxteMexApiV9::IxteMex.Api.Data.Brd.IReserve IOperationServiceInternal.TryGetReserveByExternalId(System.Guid externalId) {
                    BrarovoMetrics.RecordWithTags("TryGetReserveByExternalId", new Dictionary<string, object> { { "ApiVersion", "V9" }, { "Plugin.name", this.plugin.Name }, { "Plugin.version", this.plugin.Version } });
                    ILogExtensions.Trace(Log, string.Format("Start method TryGetReserveByExternalId with argument(s) externalId={0} ", externalId));
                    if ((this.extensionPoint != ExtensionPoints.None)) {
                        throw new System.InvalidOperationException("Method “TryGetReserveByExternalId” cannot be called using operation service of notification event handler, use default operation service.");
                    }
                    using (ReaderWriterLockSlimExtensions.ReadLock readLock = this.PreventDisposing()) {
                        Log.DebugFormat("Plugin “{0}” is calling TryGetReserveByExternalId operation", this.plugin.Name);
                        // A new Projector is created on each call to turn the inner lookup's
                        // result into the V9 IReserve returned to the plugin.
                        IxteMexApiV9::IxteMex.Api.Data.Brd.IReserve result = new IxteMex.Api.V9.Data.Projector().CreateFrom(this.TryGetReserveByExternalId(externalId));
                        ILogExtensions.Trace(Log, ("End method TryGetReserveByExternalId with " + result));
                        return result;
                    }
                }

        /// <summary>
        /// Takes no arguments, so it has no validation and no extension point check. It goes
        /// straight from metric and trace into the lock.
        /// </summary>
        bool IOperationServiceInternal.IsAllCafeSessionsOpen() {
                    BrarovoMetrics.RecordWithTags("IsAllCafeSessionsOpen", new Dictionary<string, object> { { "ApiVersion", "V9" }, { "Plugin.name", this.plugin.Name }, { "Plugin.version", this.plugin.Version } });
                    ILogExtensions.Trace(Log, "Start method IsAllCafeSessionsOpen");
                    using (ReaderWriterLockSlimExtensions.ReadLock readLock = this.PreventDisposing()) {
                        Log.DebugFormat("Plugin “{0}” is calling IsAllCafeSessionsOpen operation", this.plugin.Name);
                        // The simple-name call binds to the class's own parameterless member, not
                        // to this explicit implementation.
                        bool result = IsAllCafeSessionsOpen();
                        // Concatenating a bool into the trace yields "True" or "False".
                        ILogExtensions.Trace(Log, ("End method IsAllCafeSessionsOpen with " + result));
                        return result;
                    }
                }

        /// <summary>
        /// This is a separate inner query. The wrapper does not derive its answer from
        /// IsAllCafeSessionsOpen.
        /// </summary>
        bool IOperationServiceInternal.IsAllCafeSessionsClosed() {
                    BrarovoMetrics.RecordWithTags("IsAllCafeSessionsClosed", new Dictionary<string, object> { { "ApiVersion", "V9" }, { "Plugin.name", this.plugin.Name }, { "Plugin.version", this.plugin.Version } });
                    ILogExtensions.Trace(Log, "Start method IsAllCafeSessionsClosed");
                    using (ReaderWriterLockSlimExtensions.ReadLock readLock = this.PreventDisposing()) {
                        Log.DebugFormat("Plugin “{0}” is calling IsAllCafeSessionsClosed operation", this.plugin.Name);
                        // As with the open check, the simple-name call resolves to the class
                        // member rather than recursing.
                        bool result = IsAllCafeSessionsClosed();
                        ILogExtensions.Trace(Log, ("End method IsAllCafeSessionsClosed with " + result));
                        return result;
                    }
                }

        /// <summary>
        /// Reports the inner configuration query's result with the same metric, trace and lock
        /// sequence as the session checks.
        /// </summary>
        bool IOperationServiceInternal.IsMultiCashRegisterConfiguration() {
                    BrarovoMetrics.RecordWithTags("IsMultiCashRegisterConfiguration", new Dictionary<string, object> { { "ApiVersion", "V9" }, { "Plugin.name", this.plugin.Name }, { "Plugin.version", this.plugin.Version } });
                    ILogExtensions.Trace(Log, "Start method IsMultiCashRegisterConfiguration");
                    using (ReaderWriterLockSlimExtensions.ReadLock readLock = this.PreventDisposing()) {
                        Log.DebugFormat("Plugin “{0}” is calling IsMultiCashRegisterConfiguration operation", this.plugin.Name);
                        bool result = IsMultiCashRegisterConfiguration();
                        ILogExtensions.Trace(Log, ("End method IsMultiCashRegisterConfiguration with " + result));
                        return result;
                    }
                }

        /// <summary>
        /// Returns the order's cooking items grouped into lists. The order is mapped to a host
        /// entity before the lock; there is no extension point check.
        /// </summary>
        System.Collections.Generic.IReadOnlyList<System.Collections.Generic.IReadOnlyList<IxteMexApiV9::IxteMex.Api.Data.Orders.IOrderCookingItem>> IOperationServiceInternal.GetOrderItemProductGroups(IxteMexApiV9::IxteMex.Api.Data.Orders.IOrder order) {
                    BrarovoMetrics.RecordWithTags("GetOrderItemProductGroups", new Dictionary<string, object> { { "ApiVersion", "V9" }, { "Plugin.name", this.plugin.Name }, { "Plugin.version", this.plugin.Version } });
                    ILogExtensions.Trace(Log, string.Format("Start method GetOrderItemProductGroups with argument(s) order={0} ", order));
                    if ((order == null)) {
                        throw new System.ArgumentNullException("order");
                    }
                    Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity orderSource = this.GetOrderSource(order);
                    using (ReaderWriterLockSlimExtensions.ReadLock readLock = this.PreventDisposing()) {
                        Log.DebugFormat("Plugin “{0}” is calling GetOrderItemProductGroups operation", this.plugin.Name);
                        // The inner member returns nested List objects. IReadOnlyList is covariant
                        // and List implements it, so the same lists are returned as IReadOnlyList
                        // of IReadOnlyList without copying.
                        System.Collections.Generic.List<System.Collections.Generic.List<IxteMexApiV9::IxteMex.Api.Data.Orders.IOrderCookingItem>> result = GetOrderItemProductGroups(orderSource);
                        // List does not override ToString, so this trace shows the list's type
                        // name, not the groups it holds.
                        ILogExtensions.Trace(Log, ("End method GetOrderItemProductGroups with " + result));
                        return result;
                    }
                }
    }
}
