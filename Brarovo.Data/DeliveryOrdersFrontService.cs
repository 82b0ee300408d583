/*
 * Client proxy for the remote "frontDeliveryOrders" service, which has seven operations. Each
 * operation comes in three forms: one returns the IServiceMethodCall built by CreateCall, one
 * reports through separate error and result handlers via CallAsync, and one returns a Task via
 * Call with an async state and an optional timeout. All three forms of one operation share a
 * single RemoteMethodCaller built in the constructor. That caller fixes the remote method name
 * and, for operations with parameters, the argument names and types in order. The internal factory
 * creates the proxy lazily on first access and returns the same instance afterwards.
 */
namespace Brarovo.Data
{
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.IO.Compression;
using System.Threading.Tasks;
using NodaTime;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.DependencyInjection;
using Brarovo.Framework.Data;

/** @pseudonym frontDeliveryOrders */
public interface IDeliveryOrdersFrontService
{
	/// <summary>
	/// Each overload with no handler or state argument hands back the call object from CreateCall.
	/// The handler overloads below return void and deliver the outcome to their callbacks, and the
	/// Task overloads take a state object and a timeout that defaults to null.
	/// </summary>
	IServiceMethodCall<bool> AllowExchange();
	IServiceMethodCall<int> GetConnectToServerDelaySec();
	IServiceMethodCall<bool> IsCallCenterModuleLicensed();
	/// <summary>
	/// knownRevision and frontUpdate are the remote method's two arguments in this order. The
	/// result is a collection of DeliveryOrderDto.
	/// </summary>
	IServiceMethodCall<System.Collections.Generic.ICollection<DeliveryOrderDto>> LoadDeliveryOrders(int knownRevision, FrontDeliveryUpdate frontUpdate);
	/// <summary>
	/// The result is typed as plain object, and the matching handler overload below takes a
	/// parameterless Action, so no typed value reaches the caller.
	/// </summary>
	IServiceMethodCall<object> RegisterDeliveryTerminal(System.Nullable<Guid> departmentEntityId, DeliveryTerminalSettingsDto terminalSettings);
	/// <summary>
	/// Same two arguments as RegisterDeliveryTerminal. The result is a nullable Guid, so callers
	/// must handle an answer without a value.
	/// </summary>
	IServiceMethodCall<System.Nullable<Guid>> RegisterDeliveryTerminalIfNeeded(System.Nullable<Guid> departmentEntityId, DeliveryTerminalSettingsDto terminalSettings);
	IServiceMethodCall<DeliveryTerminalRegistrationResult> RegisterDeliveryTerminalWithTimeZoneCheck(System.Nullable<Guid> departmentEntityId, DeliveryTerminalSettingsDto terminalSettings);
	void AllowExchange(AsyncErrorHandler errorHandler, Action<bool> resultHandler);
	void GetConnectToServerDelaySec(AsyncErrorHandler errorHandler, Action<int> resultHandler);
	void IsCallCenterModuleLicensed(AsyncErrorHandler errorHandler, Action<bool> resultHandler);
	void LoadDeliveryOrders(int knownRevision, FrontDeliveryUpdate frontUpdate, AsyncErrorHandler errorHandler, Action<System.Collections.Generic.ICollection<DeliveryOrderDto>> resultHandler);
	void RegisterDeliveryTerminal(System.Nullable<Guid> departmentEntityId, DeliveryTerminalSettingsDto terminalSettings, AsyncErrorHandler errorHandler, Action resultHandler);
	void RegisterDeliveryTerminalIfNeeded(System.Nullable<Guid> departmentEntityId, DeliveryTerminalSettingsDto terminalSettings, AsyncErrorHandler errorHandler, Action<System.Nullable<Guid>> resultHandler);
	void RegisterDeliveryTerminalWithTimeZoneCheck(System.Nullable<Guid> departmentEntityId, DeliveryTerminalSettingsDto terminalSettings, AsyncErrorHandler errorHandler, Action<DeliveryTerminalRegistrationResult> resultHandler);
	Task<bool> AllowExchange(object asyncState, System.Nullable<System.TimeSpan> requestTimeout = default(System.Nullable<System.TimeSpan>));
	Task<int> GetConnectToServerDelaySec(object asyncState, System.Nullable<System.TimeSpan> requestTimeout = default(System.Nullable<System.TimeSpan>));
	Task<bool> IsCallCenterModuleLicensed(object asyncState, System.Nullable<System.TimeSpan> requestTimeout = default(System.Nullable<System.TimeSpan>));
	Task<System.Collections.Generic.ICollection<DeliveryOrderDto>> LoadDeliveryOrders(int knownRevision, FrontDeliveryUpdate frontUpdate, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = default(System.Nullable<System.TimeSpan>));
	Task<object> RegisterDeliveryTerminal(System.Nullable<Guid> departmentEntityId, DeliveryTerminalSettingsDto terminalSettings, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = default(System.Nullable<System.TimeSpan>));
	Task<System.Nullable<Guid>> RegisterDeliveryTerminalIfNeeded(System.Nullable<Guid> departmentEntityId, DeliveryTerminalSettingsDto terminalSettings, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = default(System.Nullable<System.TimeSpan>));
	Task<DeliveryTerminalRegistrationResult> RegisterDeliveryTerminalWithTimeZoneCheck(System.Nullable<Guid> departmentEntityId, DeliveryTerminalSettingsDto terminalSettings, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = default(System.Nullable<System.TimeSpan>));
}

/// <summary>
/// The implementation that FrontDeliveryServiceClientFactory resolves through the DI container. It
/// owns exactly one proxy instance.
/// </summary>
internal class FrontDeliveryServiceClientFactoryInternal : IFrontDeliveryServiceClientFactory
{
	public IDeliveryOrdersFrontService DeliveryOrdersFrontService
	{
		get { return deliveryOrdersFrontService.Value; }
	}
	/// <summary>
	/// Lazy&lt;T&gt; built from a factory delegate uses its default thread-safety mode, so the
	/// proxy constructor runs at most once even when several threads read
	/// DeliveryOrdersFrontService together. Every later read returns that same instance.
	/// </summary>
	private readonly Lazy<IDeliveryOrdersFrontService> deliveryOrdersFrontService = new Lazy<IDeliveryOrdersFrontService>(() => new DeliveryOrdersFrontService());

}

/** @pseudonym frontDeliveryOrders */
class DeliveryOrdersFrontService : IDeliveryOrdersFrontService
{
	/// <summary>
	/// There is one caller per remote method, and the three overloads of an operation share it.
	/// Being readonly, the callers cannot be replaced after construction.
	/// </summary>
	private readonly RemoteMethodCaller allowExchangeCaller;
	private readonly RemoteMethodCaller getConnectToServerDelaySecCaller;
	private readonly RemoteMethodCaller isCallCenterModuleLicensedCaller;
	private readonly RemoteMethodCaller loadDeliveryOrdersCaller;
	private readonly RemoteMethodCaller registerDeliveryTerminalCaller;
	private readonly RemoteMethodCaller registerDeliveryTerminalIfNeededCaller;
	private readonly RemoteMethodCaller registerDeliveryTerminalWithTimeZoneCheckCaller;

	/// <summary>
	/// The class carries no access modifier and the constructor is internal, so code in other
	/// assemblies reaches the proxy only through the factory interface.
	/// </summary>
	internal DeliveryOrdersFrontService()
	{
		// Every caller targets the service "frontDeliveryOrders". The second argument is the
		// remote method name, written in lower camel case, unlike the C# method names.
		allowExchangeCaller = new RemoteMethodCaller("frontDeliveryOrders", "allowExchange");
		getConnectToServerDelaySecCaller = new RemoteMethodCaller("frontDeliveryOrders", "getConnectToServerDelaySec");
		isCallCenterModuleLicensedCaller = new RemoteMethodCaller("frontDeliveryOrders", "isCallCenterModuleLicensed");
		// AddArg declares parameters by name and type. The argument arrays in the methods below
		// are positional, so their order must match the order of these AddArg calls. For example,
		// LoadDeliveryOrders(5, update) sends { 5, update }, which pairs 5 with knownRevision and
		// update with frontUpdate. Swapping either the AddArg calls or the array entries would
		// pair each value with the wrong name.
		loadDeliveryOrdersCaller = new RemoteMethodCaller("frontDeliveryOrders", "loadDeliveryOrders");
		loadDeliveryOrdersCaller.AddArg("knownRevision", typeof(int));
		loadDeliveryOrdersCaller.AddArg("frontUpdate", typeof(FrontDeliveryUpdate));
		registerDeliveryTerminalCaller = new RemoteMethodCaller("frontDeliveryOrders", "registerDeliveryTerminal");
		// typeof(Guid?) declares the department id as nullable, matching the parameter type, so a
		// null id is a declared possibility rather than a type mismatch.
		registerDeliveryTerminalCaller.AddArg("departmentEntityId", typeof(Guid?));
		registerDeliveryTerminalCaller.AddArg("terminalSettings", typeof(DeliveryTerminalSettingsDto));
		registerDeliveryTerminalIfNeededCaller = new RemoteMethodCaller("frontDeliveryOrders", "registerDeliveryTerminalIfNeeded");
		registerDeliveryTerminalIfNeededCaller.AddArg("departmentEntityId", typeof(Guid?));
		registerDeliveryTerminalIfNeededCaller.AddArg("terminalSettings", typeof(DeliveryTerminalSettingsDto));
		registerDeliveryTerminalWithTimeZoneCheckCaller = new RemoteMethodCaller("frontDeliveryOrders", "registerDeliveryTerminalWithTimeZoneCheck");
		registerDeliveryTerminalWithTimeZoneCheckCaller.AddArg("departmentEntityId", typeof(Guid?));
		registerDeliveryTerminalWithTimeZoneCheckCaller.AddArg("terminalSettings", typeof(DeliveryTerminalSettingsDto));
	}

	/// <summary>
	/// Parameterless operations pass an empty array, matching callers that have no AddArg
	/// declarations.
	/// </summary>
	public IServiceMethodCall<bool> AllowExchange()
	{
		return allowExchangeCaller.CreateCall<bool>(new object[0]);
	}
	public IServiceMethodCall<int> GetConnectToServerDelaySec()
	{
		return getConnectToServerDelaySecCaller.CreateCall<int>(new object[0]);
	}
	public IServiceMethodCall<bool> IsCallCenterModuleLicensed()
	{
		return isCallCenterModuleLicensedCaller.CreateCall<bool>(new object[0]);
	}

	/// <summary>
	/// knownRevision is boxed into the array as an int, and frontUpdate is placed there unchanged.
	/// </summary>
	public IServiceMethodCall<System.Collections.Generic.ICollection<DeliveryOrderDto>> LoadDeliveryOrders(int knownRevision, FrontDeliveryUpdate frontUpdate)
	{
		return loadDeliveryOrdersCaller.CreateCall<System.Collections.Generic.ICollection<DeliveryOrderDto>>(new object[] { knownRevision, frontUpdate });
	}

	/// <summary>
	/// The three registration operations send the same two arguments and differ only in result
	/// type: object here, a nullable Guid for the IfNeeded variant, and
	/// DeliveryTerminalRegistrationResult for the time-zone-check variant.
	/// </summary>
	public IServiceMethodCall<object> RegisterDeliveryTerminal(System.Nullable<Guid> departmentEntityId, DeliveryTerminalSettingsDto terminalSettings)
	{
		return registerDeliveryTerminalCaller.CreateCall<object>(new object[] { departmentEntityId, terminalSettings });
	}

	public IServiceMethodCall<System.Nullable<Guid>> RegisterDeliveryTerminalIfNeeded(System.Nullable<Guid> departmentEntityId, DeliveryTerminalSettingsDto terminalSettings)
	{
		return registerDeliveryTerminalIfNeededCaller.CreateCall<System.Nullable<Guid>>(new object[] { departmentEntityId, terminalSettings });
	}

	public IServiceMethodCall<DeliveryTerminalRegistrationResult> RegisterDeliveryTerminalWithTimeZoneCheck(System.Nullable<Guid> departmentEntityId, DeliveryTerminalSettingsDto terminalSettings)
	{
		return registerDeliveryTerminalWithTimeZoneCheckCaller.CreateCall<DeliveryTerminalRegistrationResult>(new object[] { departmentEntityId, terminalSettings });
	}

	/// <summary>
	/// The handler forms take errorHandler first and resultHandler second, but CallAsync receives
	/// them in the reverse order. Any new overload must keep that swap.
	/// </summary>
	public void AllowExchange(AsyncErrorHandler errorHandler, Action<bool> resultHandler)
	{
		allowExchangeCaller.CallAsync<bool>(new object[0], resultHandler, errorHandler);
	}
	public void GetConnectToServerDelaySec(AsyncErrorHandler errorHandler, Action<int> resultHandler)
	{
		getConnectToServerDelaySecCaller.CallAsync<int>(new object[0], resultHandler, errorHandler);
	}
	public void IsCallCenterModuleLicensed(AsyncErrorHandler errorHandler, Action<bool> resultHandler)
	{
		isCallCenterModuleLicensedCaller.CallAsync<bool>(new object[0], resultHandler, errorHandler);
	}

	public void LoadDeliveryOrders(int knownRevision, FrontDeliveryUpdate frontUpdate, AsyncErrorHandler errorHandler, Action<System.Collections.Generic.ICollection<DeliveryOrderDto>> resultHandler)
	{
		loadDeliveryOrdersCaller.CallAsync<System.Collections.Generic.ICollection<DeliveryOrderDto>>(new object[] { knownRevision, frontUpdate }, resultHandler, errorHandler);
	}

	/// <summary>
	/// Uses the non-generic CallAsync, so resultHandler is a plain Action that receives no value
	/// when the remote call completes.
	/// </summary>
	public void RegisterDeliveryTerminal(System.Nullable<Guid> departmentEntityId, DeliveryTerminalSettingsDto terminalSettings, AsyncErrorHandler errorHandler, Action resultHandler)
	{
		registerDeliveryTerminalCaller.CallAsync(new object[] { departmentEntityId, terminalSettings }, resultHandler, errorHandler);
	}

	public void RegisterDeliveryTerminalIfNeeded(System.Nullable<Guid> departmentEntityId, DeliveryTerminalSettingsDto terminalSettings, AsyncErrorHandler errorHandler, Action<System.Nullable<Guid>> resultHandler)
	{
		registerDeliveryTerminalIfNeededCaller.CallAsync<System.Nullable<Guid>>(new object[] { departmentEntityId, terminalSettings }, resultHandler, errorHandler);
	}

	public void RegisterDeliveryTerminalWithTimeZoneCheck(System.Nullable<Guid> departmentEntityId, DeliveryTerminalSettingsDto terminalSettings, AsyncErrorHandler errorHandler, Action<DeliveryTerminalRegistrationResult> resultHandler)
	{
		registerDeliveryTerminalWithTimeZoneCheckCaller.CallAsync<DeliveryTerminalRegistrationResult>(new object[] { departmentEntityId, terminalSettings }, resultHandler, errorHandler);
	}

	/// <summary>
	/// The Task forms forward asyncState and requestTimeout unchanged to Call. When the caller
	/// omits the timeout, null is what gets forwarded.
	/// </summary>
	public Task<bool> AllowExchange(object asyncState, System.Nullable<System.TimeSpan> requestTimeout = default(System.Nullable<System.TimeSpan>))
	{
		return allowExchangeCaller.Call<bool>(new object[0], asyncState, requestTimeout);
	}
	public Task<int> GetConnectToServerDelaySec(object asyncState, System.Nullable<System.TimeSpan> requestTimeout = default(System.Nullable<System.TimeSpan>))
	{
		return getConnectToServerDelaySecCaller.Call<int>(new object[0], asyncState, requestTimeout);
	}
	public Task<bool> IsCallCenterModuleLicensed(object asyncState, System.Nullable<System.TimeSpan> requestTimeout = default(System.Nullable<System.TimeSpan>))
	{
		return isCallCenterModuleLicensedCaller.Call<bool>(new object[0], asyncState, requestTimeout);
	}

	public Task<System.Collections.Generic.ICollection<DeliveryOrderDto>> LoadDeliveryOrders(int knownRevision, FrontDeliveryUpdate frontUpdate, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = default(System.Nullable<System.TimeSpan>))
	{
		return loadDeliveryOrdersCaller.Call<System.Collections.Generic.ICollection<DeliveryOrderDto>>(new object[] { knownRevision, frontUpdate }, asyncState, requestTimeout);
	}

	/// <summary>
	/// Still yields Task&lt;object&gt;, while the handler form for this operation takes a
	/// parameterless Action.
	/// </summary>
	public Task<object> RegisterDeliveryTerminal(System.Nullable<Guid> departmentEntityId, DeliveryTerminalSettingsDto terminalSettings, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = default(System.Nullable<System.TimeSpan>))
	{
		return registerDeliveryTerminalCaller.Call<object>(new object[] { departmentEntityId, terminalSettings }, asyncState, requestTimeout);
	}

	public Task<System.Nullable<Guid>> RegisterDeliveryTerminalIfNeeded(System.Nullable<Guid> departmentEntityId, DeliveryTerminalSettingsDto terminalSettings, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = default(System.Nullable<System.TimeSpan>))
	{
		return registerDeliveryTerminalIfNeededCaller.Call<System.Nullable<Guid>>(new object[] { departmentEntityId, terminalSettings }, asyncState, requestTimeout);
	}

	public Task<DeliveryTerminalRegistrationResult> RegisterDeliveryTerminalWithTimeZoneCheck(System.Nullable<Guid> departmentEntityId, DeliveryTerminalSettingsDto terminalSettings, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = default(System.Nullable<System.TimeSpan>))
	{
		return registerDeliveryTerminalWithTimeZoneCheckCaller.Call<DeliveryTerminalRegistrationResult>(new object[] { departmentEntityId, terminalSettings }, asyncState, requestTimeout);
	}
}
}
