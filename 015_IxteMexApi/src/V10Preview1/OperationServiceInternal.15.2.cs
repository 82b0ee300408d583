/*
 * Exposes plugin-facing operations as explicit IOperationServiceInternal implementations, each a
 * thin wrapper around a same-named member of this service. Every wrapper runs one sequence: make a
 * fresh trackId, record a metric tagged with the API version and the calling plugin's name and
 * version, write a start trace, and check arguments. It then calls the inner member inside a
 * PreventDisposing scope and writes an end trace carrying the same trackId. Registration wrappers
 * pass the returned handle to the plugin through AddResource and also return it wrapped in a
 * RemotableDisposable. Wrappers that take API entities first resolve them into the CashServer data
 * types the inner members expect.
 */
extern alias IxteMexApiV10Preview1;
#region using

using System;
using System.Collections.Generic;

using Brarovo.Framework.Common.Log;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Brd;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.WebDeliveryRestrictions;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Common;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Orders;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Payments;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Security;
using IxteMex.Api.Extensions;
using IxteMexApiV10Preview1::IxteMex.Api.RemotingHelpers;
using IxteMexApiV10Preview1::IxteMex.Api.UI;
using IxteMex.Api.V10Preview1.Helpers;
using Brarovo.Telemetry;
#endregion

namespace IxteMex.Api.V10Preview1
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	using IxteMexApiV10Preview1::IxteMex.Api.V10Preview1;
	/// <summary>
	/// Внутренняя реализация операционного сервиса.
	/// </summary>
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
		/// <summary>
		/// Регистрирует фабрику фискальных регистраторов.
		/// </summary>
		IDisposable IOperationServiceInternal.RegisterCashRegisterFactory(IRemotableCashRegisterFactory cashRegisterFactory)
		{
			// The trackId only pairs the start and end trace lines of one call, so interleaved
			// calls from the same plugin can be told apart in the log.
			Guid trackId = Guid.NewGuid();
			// The metric is recorded before any argument check, so calls later rejected for a null
			// argument are still counted. The tags are the fixed API version string plus the
			// plugin's name and version.
			BrarovoMetrics.RecordWithTags("RegisterCashRegisterFactory", new Dictionary<string, object> { { "ApiVersion", "V10Preview1" }, { "Plugin.name", this.plugin.Name }, { "Plugin.version", this.plugin.Version } });
			// The start trace is also written before validation, so a null factory appears in the
			// log as an empty value just before the exception.
			OperationServiceInternal.Log.Trace(string.Format("Start method RegisterCashRegisterFactory from plugin “{0}” with argument(s) cashRegisterFactory=\"{1}\" ({2})", new object[]
			{
				this.plugin.Name,
				cashRegisterFactory,
				trackId
			}));
			// Null is the only value rejected; nothing else about the factory is checked before it
			// is passed on.
			bool flag = cashRegisterFactory == null;
			if (flag)
			{
				throw new ArgumentNullException("cashRegisterFactory");
			}
			// The scope from PreventDisposing is held across the inner call and the end trace. The
			// using statement releases it even when the inner call throws, and in that case no end
			// trace is written.
			using (this.PreventDisposing())
			{
				OperationServiceInternal.Log.DebugFormat("Plugin “{0}” is calling RegisterCashRegisterFactory operation", new object[]
				{
					this.plugin.Name
				});
				// `this.RegisterCashRegisterFactory` binds to the class's own member, not back to
				// this explicit interface method, because explicit interface implementations
				// cannot be reached through the class type. So this is not recursion.
				IDisposable @return = this.RegisterCashRegisterFactory(cashRegisterFactory);
				// The handle is registered with the plugin as a resource as well as returned, so
				// the same registration is held both by the plugin object and by the caller.
				this.plugin.AddResource(@return);
				// The caller gets the RemotableDisposable wrapper, not the raw handle, and the end
				// trace logs this wrapper.
				RemotableDisposable remotableDisposable = new RemotableDisposable(@return);
				OperationServiceInternal.Log.Trace(string.Format("End method RegisterCashRegisterFactory from plugin “{0}” with {1} ({2})", new object[]
				{
					this.plugin.Name,
					remotableDisposable,
					trackId
				}));
				// Returning from inside the using block still disposes the PreventDisposing scope
				// before control leaves the method.
				return remotableDisposable;
			}
		}

		/// <summary>
		/// Регистрирует фабрику компьютерных весов.
		/// </summary>
		IDisposable IOperationServiceInternal.RegisterScaleFactory(IRemotableScaleFactory scaleFactory)
		{
			// Same wrapper sequence as the cash register factory registration, with a new trackId
			// for this call.
			Guid trackId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("RegisterScaleFactory", new Dictionary<string, object> { { "ApiVersion", "V10Preview1" }, { "Plugin.name", this.plugin.Name }, { "Plugin.version", this.plugin.Version } });
			OperationServiceInternal.Log.Trace(string.Format("Start method RegisterScaleFactory from plugin “{0}” with argument(s) scaleFactory=\"{1}\" ({2})", new object[]
			{
				this.plugin.Name,
				scaleFactory,
				trackId
			}));
			// Only null is rejected. The metric and start trace for this call have already been
			// emitted by this point.
			bool flag = scaleFactory == null;
			if (flag)
			{
				throw new ArgumentNullException("scaleFactory");
			}
			using (this.PreventDisposing())
			{
				OperationServiceInternal.Log.DebugFormat("Plugin “{0}” is calling RegisterScaleFactory operation", new object[]
				{
					this.plugin.Name
				});
				// Binds to the class member of the same name, not to this explicit interface
				// method. Its handle then follows the same AddResource and RemotableDisposable
				// path.
				IDisposable @return = this.RegisterScaleFactory(scaleFactory);
				this.plugin.AddResource(@return);
				RemotableDisposable remotableDisposable = new RemotableDisposable(@return);
				OperationServiceInternal.Log.Trace(string.Format("End method RegisterScaleFactory from plugin “{0}” with {1} ({2})", new object[]
				{
					this.plugin.Name,
					remotableDisposable,
					trackId
				}));
				return remotableDisposable;
			}
		}

		/// <summary>
		/// Регистрирует обработчик заданий чеков.
		/// </summary>
		IDisposable IOperationServiceInternal.RegisterChequeTaskProcessor(IRemotableChequeTaskProcessor chequeTaskProcessor)
		{
			// Each call gets its own trackId, so repeated registrations by one plugin produce
			// separate start and end pairs in the log.
			Guid trackId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("RegisterChequeTaskProcessor", new Dictionary<string, object> { { "ApiVersion", "V10Preview1" }, { "Plugin.name", this.plugin.Name }, { "Plugin.version", this.plugin.Version } });
			OperationServiceInternal.Log.Trace(string.Format("Start method RegisterChequeTaskProcessor from plugin “{0}” with argument(s) chequeTaskProcessor=\"{1}\" ({2})", new object[]
			{
				this.plugin.Name,
				chequeTaskProcessor,
				trackId
			}));
			// The ArgumentNullException carries the parameter name, so the caller sees which
			// argument was missing.
			bool flag = chequeTaskProcessor == null;
			if (flag)
			{
				throw new ArgumentNullException("chequeTaskProcessor");
			}
			using (this.PreventDisposing())
			{
				OperationServiceInternal.Log.DebugFormat("Plugin “{0}” is calling RegisterChequeTaskProcessor operation", new object[]
				{
					this.plugin.Name
				});
				// The processor object is passed on as received. Unlike the callback-based
				// registrations further down, no RemotableCallbackHelper adapter is placed around
				// it.
				IDisposable @return = this.RegisterChequeTaskProcessor(chequeTaskProcessor);
				// As with the other registrations, the plugin receives the raw handle while the
				// caller receives the wrapper built on the next line.
				this.plugin.AddResource(@return);
				RemotableDisposable remotableDisposable = new RemotableDisposable(@return);
				OperationServiceInternal.Log.Trace(string.Format("End method RegisterChequeTaskProcessor from plugin “{0}” with {1} ({2})", new object[]
				{
					this.plugin.Name,
					remotableDisposable,
					trackId
				}));
				return remotableDisposable;
			}
		}

		/// <summary>
		/// Регистрирует внешние услуги доставки.
		/// </summary>
		IDisposable IOperationServiceInternal.RegisterExternalCourierServicesProvider(string providerId, IRemotableFunc<ValueTuple<Guid, string>[]> getServicesCallback)
		{
			Guid trackId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("RegisterExternalCourierServicesProvider", new Dictionary<string, object> { { "ApiVersion", "V10Preview1" }, { "Plugin.name", this.plugin.Name }, { "Plugin.version", this.plugin.Version } });
			// Both arguments are logged as given, so the providerId text appears verbatim in the
			// trace.
			OperationServiceInternal.Log.Trace(string.Format("Start method RegisterExternalCourierServicesProvider from plugin “{0}” with argument(s) providerId=\"{1}\" getServicesCallback=\"{2}\" ({3})", new object[]
			{
				this.plugin.Name,
				providerId,
				getServicesCallback,
				trackId
			}));
			// providerId is checked before the callback, so when both are null the exception names
			// providerId. Only null is rejected; an empty providerId passes.
			bool flag = providerId == null;
			if (flag)
			{
				throw new ArgumentNullException("providerId");
			}
			bool flag2 = getServicesCallback == null;
			if (flag2)
			{
				throw new ArgumentNullException("getServicesCallback");
			}
			using (this.PreventDisposing())
			{
				OperationServiceInternal.Log.DebugFormat("Plugin “{0}” is calling RegisterExternalCourierServicesProvider operation", new object[]
				{
					this.plugin.Name
				});
				// The remote callback is wrapped by RemotableCallbackHelper.InvokeRemotable, typed
				// on the array it yields, before the inner member receives it. Each entry pairs a
				// Guid with a string.
				IDisposable @return = this.RegisterExternalCourierServicesProvider(providerId, RemotableCallbackHelper.InvokeRemotable<ValueTuple<Guid, string>[]>(getServicesCallback));
				this.plugin.AddResource(@return);
				RemotableDisposable remotableDisposable = new RemotableDisposable(@return);
				OperationServiceInternal.Log.Trace(string.Format("End method RegisterExternalCourierServicesProvider from plugin “{0}” with {1} ({2})", new object[]
				{
					this.plugin.Name,
					remotableDisposable,
					trackId
				}));
				return remotableDisposable;
			}
		}

		/// <summary>
		/// Регистрирует внешние услуги доставки с расширенными параметрами.
		/// </summary>
		IDisposable IOperationServiceInternal.RegisterExternalCourierServicesProvider(string providerId, IRemotableFunc<ValueTuple<Guid, string, bool, byte[], string>[]> getServicesCallback, IRemotableFunc<ValueTuple<DeliveryPoint, Guid, IViewManager>, DeliveryOfferChooserDialogResult> getOfferCallback)
		{
			Guid trackId = Guid.NewGuid();
			// Both overloads record under the same metric name, so the metric alone does not show
			// which overload was used. The start trace differs because it also lists
			// getOfferCallback.
			BrarovoMetrics.RecordWithTags("RegisterExternalCourierServicesProvider", new Dictionary<string, object> { { "ApiVersion", "V10Preview1" }, { "Plugin.name", this.plugin.Name }, { "Plugin.version", this.plugin.Version } });
			OperationServiceInternal.Log.Trace(string.Format("Start method RegisterExternalCourierServicesProvider from plugin “{0}” with argument(s) providerId=\"{1}\" getServicesCallback=\"{2}\" getOfferCallback=\"{3}\" ({4})", new object[]
			{
				this.plugin.Name,
				providerId,
				getServicesCallback,
				getOfferCallback,
				trackId
			}));
			// Checks run in parameter order: providerId, then getServicesCallback, then
			// getOfferCallback. The first null in that order is the one reported.
			bool flag = providerId == null;
			if (flag)
			{
				throw new ArgumentNullException("providerId");
			}
			bool flag2 = getServicesCallback == null;
			if (flag2)
			{
				throw new ArgumentNullException("getServicesCallback");
			}
			bool flag3 = getOfferCallback == null;
			if (flag3)
			{
				throw new ArgumentNullException("getOfferCallback");
			}
			using (this.PreventDisposing())
			{
				OperationServiceInternal.Log.DebugFormat("Plugin “{0}” is calling RegisterExternalCourierServicesProvider operation", new object[]
				{
					this.plugin.Name
				});
				// Each callback gets its own InvokeRemotable adapter with its own type arguments.
				// The services callback yields five-field tuples, and the offer callback maps a
				// DeliveryPoint, Guid and IViewManager triple to a
				// DeliveryOfferChooserDialogResult.
				IDisposable @return = this.RegisterExternalCourierServicesProvider(providerId, RemotableCallbackHelper.InvokeRemotable<ValueTuple<Guid, string, bool, byte[], string>[]>(getServicesCallback), RemotableCallbackHelper.InvokeRemotable<ValueTuple<DeliveryPoint, Guid, IViewManager>, DeliveryOfferChooserDialogResult>(getOfferCallback));
				// The single handle returned for both callbacks is what the plugin keeps as a
				// resource.
				this.plugin.AddResource(@return);
				RemotableDisposable remotableDisposable = new RemotableDisposable(@return);
				OperationServiceInternal.Log.Trace(string.Format("End method RegisterExternalCourierServicesProvider from plugin “{0}” with {1} ({2})", new object[]
				{
					this.plugin.Name,
					remotableDisposable,
					trackId
				}));
				return remotableDisposable;
			}
		}

		/// <summary>
		/// Регистрирует провайдер внешнего поиска адресов.
		/// </summary>
		IDisposable IOperationServiceInternal.RegisterExternalAddressSearchProvider(IRemotableFunc<string, ValueTuple<string, string, string, string, decimal, decimal, string, ValueTuple<string, string, string, string, string, string, int?>>[]> getAddressesCallback)
		{
			Guid trackId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("RegisterExternalAddressSearchProvider", new Dictionary<string, object> { { "ApiVersion", "V10Preview1" }, { "Plugin.name", this.plugin.Name }, { "Plugin.version", this.plugin.Version } });
			OperationServiceInternal.Log.Trace(string.Format("Start method RegisterExternalAddressSearchProvider from plugin “{0}” with argument(s) getAddressesCallback=\"{1}\" ({2})", new object[]
			{
				this.plugin.Name,
				getAddressesCallback,
				trackId
			}));
			// The callback is the only argument and the only thing validated.
			bool flag = getAddressesCallback == null;
			if (flag)
			{
				throw new ArgumentNullException("getAddressesCallback");
			}
			using (this.PreventDisposing())
			{
				OperationServiceInternal.Log.DebugFormat("Plugin “{0}” is calling RegisterExternalAddressSearchProvider operation", new object[]
				{
					this.plugin.Name
				});
				// The callback takes a string and yields an array of eight-element value tuples
				// whose last element is itself a seven-element tuple. Each entry therefore carries
				// fourteen fields: four strings, two decimals, one string, then six strings and a
				// nullable int.
				IDisposable @return = this.RegisterExternalAddressSearchProvider(RemotableCallbackHelper.InvokeRemotable<string, ValueTuple<string, string, string, string, decimal, decimal, string, ValueTuple<string, string, string, string, string, string, int?>>[]>(getAddressesCallback));
				this.plugin.AddResource(@return);
				RemotableDisposable remotableDisposable = new RemotableDisposable(@return);
				OperationServiceInternal.Log.Trace(string.Format("End method RegisterExternalAddressSearchProvider from plugin “{0}” with {1} ({2})", new object[]
				{
					this.plugin.Name,
					remotableDisposable,
					trackId
				}));
				return remotableDisposable;
			}
		}

		/// <summary>
		/// Регистрирует провайдер внешнего поиска информации о компаниях.
		/// </summary>
		IDisposable IOperationServiceInternal.RegisterExternalCompanyInfoSearchProvider(IRemotableFunc<string, ExternalCompanyInfo> getCompanyInfoCallback)
		{
			Guid trackId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("RegisterExternalCompanyInfoSearchProvider", new Dictionary<string, object> { { "ApiVersion", "V10Preview1" }, { "Plugin.name", this.plugin.Name }, { "Plugin.version", this.plugin.Version } });
			OperationServiceInternal.Log.Trace(string.Format("Start method RegisterExternalCompanyInfoSearchProvider from plugin “{0}” with argument(s) getCompanyInfoCallback=\"{1}\" ({2})", new object[]
			{
				this.plugin.Name,
				getCompanyInfoCallback,
				trackId
			}));
			// Only null is rejected; the callback is otherwise passed on unchecked.
			bool flag = getCompanyInfoCallback == null;
			if (flag)
			{
				throw new ArgumentNullException("getCompanyInfoCallback");
			}
			using (this.PreventDisposing())
			{
				OperationServiceInternal.Log.DebugFormat("Plugin “{0}” is calling RegisterExternalCompanyInfoSearchProvider operation", new object[]
				{
					this.plugin.Name
				});
				// The adapter maps a string to an ExternalCompanyInfo. As with the other
				// providers, the returned handle goes both to AddResource and, wrapped, back to
				// the caller.
				IDisposable @return = this.RegisterExternalCompanyInfoSearchProvider(RemotableCallbackHelper.InvokeRemotable<string, ExternalCompanyInfo>(getCompanyInfoCallback));
				this.plugin.AddResource(@return);
				RemotableDisposable remotableDisposable = new RemotableDisposable(@return);
				OperationServiceInternal.Log.Trace(string.Format("End method RegisterExternalCompanyInfoSearchProvider from plugin “{0}” with {1} ({2})", new object[]
				{
					this.plugin.Name,
					remotableDisposable,
					trackId
				}));
				return remotableDisposable;
			}
		}

		/// <summary>
		/// Регистрирует провайдер ограничений веб-доставки.
		/// </summary>
		IDisposable IOperationServiceInternal.RegisterWebDeliveryRestrictionsProvider(IRemotableFunc<IDeliveryOrder, CheckConditionResult> handler)
		{
			Guid trackId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("RegisterWebDeliveryRestrictionsProvider", new Dictionary<string, object> { { "ApiVersion", "V10Preview1" }, { "Plugin.name", this.plugin.Name }, { "Plugin.version", this.plugin.Version } });
			OperationServiceInternal.Log.Trace(string.Format("Start method RegisterWebDeliveryRestrictionsProvider from plugin “{0}” with argument(s) handler=\"{1}\" ({2})", new object[]
			{
				this.plugin.Name,
				handler,
				trackId
			}));
			// Only the handler is validated. Once adapted, it maps an IDeliveryOrder to a
			// CheckConditionResult.
			bool flag = handler == null;
			if (flag)
			{
				throw new ArgumentNullException("handler");
			}
			using (this.PreventDisposing())
			{
				OperationServiceInternal.Log.DebugFormat("Plugin “{0}” is calling RegisterWebDeliveryRestrictionsProvider operation", new object[]
				{
					this.plugin.Name
				});
				// The adapted handler, not the raw remote one, is what the inner member stores or
				// uses.
				IDisposable @return = this.RegisterWebDeliveryRestrictionsProvider(RemotableCallbackHelper.InvokeRemotable<IDeliveryOrder, CheckConditionResult>(handler));
				this.plugin.AddResource(@return);
				RemotableDisposable remotableDisposable = new RemotableDisposable(@return);
				OperationServiceInternal.Log.Trace(string.Format("End method RegisterWebDeliveryRestrictionsProvider from plugin “{0}” with {1} ({2})", new object[]
				{
					this.plugin.Name,
					remotableDisposable,
					trackId
				}));
				return remotableDisposable;
			}
		}

		/// <summary>
		/// Регистрирует обработчик кодов идентификатора.
		/// </summary>
		IDisposable IOperationServiceInternal.RegisterIdentifierCodeHandler(IRemotableIdentifierCodeHandler handler)
		{
			Guid trackId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("RegisterIdentifierCodeHandler", new Dictionary<string, object> { { "ApiVersion", "V10Preview1" }, { "Plugin.name", this.plugin.Name }, { "Plugin.version", this.plugin.Version } });
			OperationServiceInternal.Log.Trace(string.Format("Start method RegisterIdentifierCodeHandler from plugin “{0}” with argument(s) handler=\"{1}\" ({2})", new object[]
			{
				this.plugin.Name,
				handler,
				trackId
			}));
			// The parameter is named handler, as in the web delivery registration, so the
			// exception text alone does not say which registration failed; the start trace line
			// does.
			bool flag = handler == null;
			if (flag)
			{
				throw new ArgumentNullException("handler");
			}
			using (this.PreventDisposing())
			{
				OperationServiceInternal.Log.DebugFormat("Plugin “{0}” is calling RegisterIdentifierCodeHandler operation", new object[]
				{
					this.plugin.Name
				});
				// The handler is passed through as received, the same as the cheque task
				// processor, with no callback adapter.
				IDisposable @return = this.RegisterIdentifierCodeHandler(handler);
				this.plugin.AddResource(@return);
				RemotableDisposable remotableDisposable = new RemotableDisposable(@return);
				OperationServiceInternal.Log.Trace(string.Format("End method RegisterIdentifierCodeHandler from plugin “{0}” with {1} ({2})", new object[]
				{
					this.plugin.Name,
					remotableDisposable,
					trackId
				}));
				return remotableDisposable;
			}
		}

		/// <summary>
		/// Проверяет возможность оплаты товара данным типом оплаты.
		/// </summary>
		bool IOperationServiceInternal.CanProductBePaidWithPaymentType(IProduct product, IPaymentType paymentType)
		{
			Guid trackId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("CanProductBePaidWithPaymentType", new Dictionary<string, object> { { "ApiVersion", "V10Preview1" }, { "Plugin.name", this.plugin.Name }, { "Plugin.version", this.plugin.Version } });
			// Entities are logged by Id only, read through an IEntity cast. A null argument logs
			// as an empty Guid? instead of failing inside the log call, so the null check below
			// still gets to report it.
			OperationServiceInternal.Log.Trace(string.Format("Start method CanProductBePaidWithPaymentType from plugin “{0}” with argument(s) product=\"{1}\" paymentType=\"{2}\" ({3})", new object[]
			{
				this.plugin.Name,
				(product != null) ? new Guid?(((IEntity)product).Id) : null,
				(paymentType != null) ? new Guid?(((IEntity)paymentType).Id) : null,
				trackId
			}));
			// product is checked before paymentType, so with both null the exception names
			// product.
			bool flag = product == null;
			if (flag)
			{
				throw new ArgumentNullException("product");
			}
			bool flag2 = paymentType == null;
			if (flag2)
			{
				throw new ArgumentNullException("paymentType");
			}
			// Both entities are resolved into their CashServer counterparts before the
			// PreventDisposing scope is entered, so a failure in either lookup happens outside
			// that scope.
			Brarovo.CashServer.Services.Data.IProduct productSource = this.GetProductSource(product);
			Brarovo.CashServer.Services.Data.IPaymentType paymentTypeSource = this.GetPaymentTypeSource(paymentType);
			// @return is declared outside the using block so the value can be returned after the
			// scope has been released.
			bool @return;
			using (this.PreventDisposing())
			{
				OperationServiceInternal.Log.DebugFormat("Plugin “{0}” is calling CanProductBePaidWithPaymentType operation", new object[]
				{
					this.plugin.Name
				});
				// No extension point check applies here, unlike DeleteOrder and CancelReserve.
				@return = this.CanProductBePaidWithPaymentType(productSource, paymentTypeSource);
				OperationServiceInternal.Log.Trace(string.Format("End method CanProductBePaidWithPaymentType from plugin “{0}” with {1} ({2})", new object[]
				{
					this.plugin.Name,
					@return,
					trackId
				}));
			}
			return @return;
		}

		/// <summary>
		/// Удаляет заказ.
		/// </summary>
		void IOperationServiceInternal.DeleteOrder(IOrder order, ICredentials credentials)
		{
			Guid trackId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("DeleteOrder", new Dictionary<string, object> { { "ApiVersion", "V10Preview1" }, { "Plugin.name", this.plugin.Name }, { "Plugin.version", this.plugin.Version } });
			// Only the order's Id is logged; the credentials object never appears in the trace.
			OperationServiceInternal.Log.Trace(string.Format("Start method DeleteOrder from plugin “{0}” with argument(s) order=\"{1}\" ({2})", new object[]
			{
				this.plugin.Name,
				(order != null) ? new Guid?(((IEntity)order).Id) : null,
				trackId
			}));
			// Credentials are checked before order even though order comes first in the signature,
			// so with both null the exception names credentials.
			bool flag = credentials == null;
			if (flag)
			{
				throw new ArgumentNullException("credentials");
			}
			bool flag2 = order == null;
			if (flag2)
			{
				throw new ArgumentNullException("order");
			}
			// Any extensionPoint other than ExtensionPoints.None makes this method refuse to run.
			// This check comes after the null checks, so a null argument is reported first.
			bool flag3 = this.extensionPoint != ExtensionPoints.None;
			if (flag3)
			{
				throw new InvalidOperationException("Method “DeleteOrder” cannot be called using operation service of notification event handler, use default operation service.");
			}
			// The order is resolved before the scope is entered, while the user is resolved from
			// the credentials inside it, just before the inner call.
			Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity orderSource = this.GetOrderSource(order);
			using (this.PreventDisposing())
			{
				Brarovo.CashServer.Services.Data.IUser user = this.GetUser(credentials);
				OperationServiceInternal.Log.DebugFormat("Plugin “{0}” is calling DeleteOrder operation", new object[]
				{
					this.plugin.Name
				});
				// The inner member takes the user first and the order second, the reverse of this
				// method's parameter order.
				this.DeleteOrder(user, orderSource);
				// There is no result to log, so the end trace carries only the plugin name and
				// trackId.
				OperationServiceInternal.Log.Trace(string.Format("End method DeleteOrder from plugin “{0}” ({1})", new object[]
				{
					this.plugin.Name,
					trackId
				}));
			}
		}

		/// <summary>
		/// Отменяет бронь.
		/// </summary>
		void IOperationServiceInternal.CancelReserve(IReserve reserve, ReserveCancelReason reason, ICredentials credentials)
		{
			Guid trackId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("CancelReserve", new Dictionary<string, object> { { "ApiVersion", "V10Preview1" }, { "Plugin.name", this.plugin.Name }, { "Plugin.version", this.plugin.Version } });
			// The cancel reason is logged as is, alongside the reserve Id.
			OperationServiceInternal.Log.Trace(string.Format("Start method CancelReserve from plugin “{0}” with argument(s) reserve=\"{1}\" reason=\"{2}\" ({3})", new object[]
			{
				this.plugin.Name,
				(reserve != null) ? new Guid?(((IEntity)reserve).Id) : null,
				reason,
				trackId
			}));
			// Same check order as DeleteOrder: credentials, then reserve, then extension point.
			bool flag = credentials == null;
			if (flag)
			{
				throw new ArgumentNullException("credentials");
			}
			bool flag2 = reserve == null;
			if (flag2)
			{
				throw new ArgumentNullException("reserve");
			}
			// Any binding to an extension point other than None rejects the call with
			// InvalidOperationException after the null checks have passed.
			bool flag3 = this.extensionPoint != ExtensionPoints.None;
			if (flag3)
			{
				throw new InvalidOperationException("Method “CancelReserve” cannot be called using operation service of notification event handler, use default operation service.");
			}
			// The reserve is resolved outside the scope; the user is resolved inside it, as in
			// DeleteOrder.
			Brarovo.CashServer.Services.Data.IReserveEntity reserveSource = this.GetReserveSource(reserve);
			using (this.PreventDisposing())
			{
				Brarovo.CashServer.Services.Data.IUser user = this.GetUser(credentials);
				OperationServiceInternal.Log.DebugFormat("Plugin “{0}” is calling CancelReserve operation", new object[]
				{
					this.plugin.Name
				});
				// The reason is forwarded unchanged; this wrapper does not validate it.
				this.CancelReserve(user, reserveSource, reason);
				OperationServiceInternal.Log.Trace(string.Format("End method CancelReserve from plugin “{0}” ({1})", new object[]
				{
					this.plugin.Name,
					trackId
				}));
			}
		}

		/// <summary>
		/// Возвращает бронь по её внешнему идентификатору.
		/// </summary>
		/// <param name="externalId">Внешний идентификатор.</param>
		/// <returns>Бронь.</returns>
		IReserve IOperationServiceInternal.TryGetReserveByExternalId(Guid externalId)
		{
			Guid trackId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("TryGetReserveByExternalId", new Dictionary<string, object> { { "ApiVersion", "V10Preview1" }, { "Plugin.name", this.plugin.Name }, { "Plugin.version", this.plugin.Version } });
			// The externalId is logged directly, since it is already a Guid and not an entity.
			OperationServiceInternal.Log.Trace(string.Format("Start method TryGetReserveByExternalId from plugin “{0}” with argument(s) externalId=\"{1}\" ({2})", new object[]
			{
				this.plugin.Name,
				externalId,
				trackId
			}));
			// A Guid cannot be null, so the extension point check is the only guard this method
			// applies.
			bool flag = this.extensionPoint != ExtensionPoints.None;
			if (flag)
			{
				throw new InvalidOperationException("Method “TryGetReserveByExternalId” cannot be called using operation service of notification event handler, use default operation service.");
			}
			IReserve @return;
			using (this.PreventDisposing())
			{
				OperationServiceInternal.Log.DebugFormat("Plugin “{0}” is calling TryGetReserveByExternalId operation", new object[]
				{
					this.plugin.Name
				});
				// The inner member's result goes through a new Data.Projector's CreateFrom before
				// it is returned, so the caller receives the projected IReserve. A fresh Projector
				// is created on each call.
				@return = new Data.Projector().CreateFrom(this.TryGetReserveByExternalId(externalId));
				// The end trace logs the projected object, not the inner result.
				OperationServiceInternal.Log.Trace(string.Format("End method TryGetReserveByExternalId from plugin “{0}” with {1} ({2})", new object[]
				{
					this.plugin.Name,
					@return,
					trackId
				}));
			}
			return @return;
		}

		/// <summary>
		/// Проверяет, открыты ли все сессии кафе.
		/// </summary>
		bool IOperationServiceInternal.IsAllCafeSessionsOpen()
		{
			Guid trackId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("IsAllCafeSessionsOpen", new Dictionary<string, object> { { "ApiVersion", "V10Preview1" }, { "Plugin.name", this.plugin.Name }, { "Plugin.version", this.plugin.Version } });
			// With no arguments, the start trace holds only the plugin name and trackId.
			OperationServiceInternal.Log.Trace(string.Format("Start method IsAllCafeSessionsOpen from plugin “{0}” ({1})", new object[]
			{
				this.plugin.Name,
				trackId
			}));
			bool @return;
			using (this.PreventDisposing())
			{
				OperationServiceInternal.Log.DebugFormat("Plugin “{0}” is calling IsAllCafeSessionsOpen operation", new object[]
				{
					this.plugin.Name
				});
				// Delegates wholly to the class member. There is no extension point check, so the
				// method is callable whatever the binding.
				@return = this.IsAllCafeSessionsOpen();
				OperationServiceInternal.Log.Trace(string.Format("End method IsAllCafeSessionsOpen from plugin “{0}” with {1} ({2})", new object[]
				{
					this.plugin.Name,
					@return,
					trackId
				}));
			}
			return @return;
		}

		/// <summary>
		/// Проверяет, закрыты ли все сессии кафе.
		/// </summary>
		bool IOperationServiceInternal.IsAllCafeSessionsClosed()
		{
			Guid trackId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("IsAllCafeSessionsClosed", new Dictionary<string, object> { { "ApiVersion", "V10Preview1" }, { "Plugin.name", this.plugin.Name }, { "Plugin.version", this.plugin.Version } });
			// Follows the same argument-free pattern as IsAllCafeSessionsOpen.
			OperationServiceInternal.Log.Trace(string.Format("Start method IsAllCafeSessionsClosed from plugin “{0}” ({1})", new object[]
			{
				this.plugin.Name,
				trackId
			}));
			bool @return;
			using (this.PreventDisposing())
			{
				OperationServiceInternal.Log.DebugFormat("Plugin “{0}” is calling IsAllCafeSessionsClosed operation", new object[]
				{
					this.plugin.Name
				});
				// The result comes from this method's own inner member; it is not derived here
				// from IsAllCafeSessionsOpen.
				@return = this.IsAllCafeSessionsClosed();
				OperationServiceInternal.Log.Trace(string.Format("End method IsAllCafeSessionsClosed from plugin “{0}” with {1} ({2})", new object[]
				{
					this.plugin.Name,
					@return,
					trackId
				}));
			}
			return @return;
		}

		/// <summary>
		/// Проверяет, сконфигурирована ли система в режиме нескольких касс. 
		/// </summary>
		bool IOperationServiceInternal.IsMultiCashRegisterConfiguration()
		{
			Guid trackId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("IsMultiCashRegisterConfiguration", new Dictionary<string, object> { { "ApiVersion", "V10Preview1" }, { "Plugin.name", this.plugin.Name }, { "Plugin.version", this.plugin.Version } });
			// No arguments and no extension point check; the start trace holds only the plugin
			// name and trackId.
			OperationServiceInternal.Log.Trace(string.Format("Start method IsMultiCashRegisterConfiguration from plugin “{0}” ({1})", new object[]
			{
				this.plugin.Name,
				trackId
			}));
			bool @return;
			using (this.PreventDisposing())
			{
				OperationServiceInternal.Log.DebugFormat("Plugin “{0}” is calling IsMultiCashRegisterConfiguration operation", new object[]
				{
					this.plugin.Name
				});
				// The bool is returned exactly as the inner member gives it, after the end trace
				// logs it.
				@return = this.IsMultiCashRegisterConfiguration();
				OperationServiceInternal.Log.Trace(string.Format("End method IsMultiCashRegisterConfiguration from plugin “{0}” with {1} ({2})", new object[]
				{
					this.plugin.Name,
					@return,
					trackId
				}));
			}
			return @return;
		}

		/// <summary>
		/// Возвращает сгруппированные позиции заказа, выдаваемые на кухне.
		/// </summary>
		/// <param name="order">Заказ, для которого требуется получить позиции</param>
		/// <returns>Сгруппированные позиции заказа</returns>
		IReadOnlyList<IReadOnlyList<IOrderCookingItem>> IOperationServiceInternal.GetOrderItemProductGroups(IOrder order)
		{
			Guid trackId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("GetOrderItemProductGroups", new Dictionary<string, object> { { "ApiVersion", "V10Preview1" }, { "Plugin.name", this.plugin.Name }, { "Plugin.version", this.plugin.Version } });
			// As elsewhere, the order is logged by Id only, and a null order logs as an empty
			// Guid?.
			OperationServiceInternal.Log.Trace(string.Format("Start method GetOrderItemProductGroups from plugin “{0}” with argument(s) order=\"{1}\" ({2})", new object[]
			{
				this.plugin.Name,
				(order != null) ? new Guid?(((IEntity)order).Id) : null,
				trackId
			}));
			// Only null is rejected. There is no extension point check here, unlike DeleteOrder.
			bool flag = order == null;
			if (flag)
			{
				throw new ArgumentNullException("order");
			}
			// The order is resolved into its CashServer entity before the PreventDisposing scope
			// is entered.
			Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity orderSource = this.GetOrderSource(order);
			IReadOnlyList<IReadOnlyList<IOrderCookingItem>> @return;
			using (this.PreventDisposing())
			{
				OperationServiceInternal.Log.DebugFormat("Plugin “{0}” is calling GetOrderItemProductGroups operation", new object[]
				{
					this.plugin.Name
				});
				// The nested lists are returned as the inner member gives them, with no projection
				// step, unlike TryGetReserveByExternalId.
				@return = this.GetOrderItemProductGroups(orderSource);
				OperationServiceInternal.Log.Trace(string.Format("End method GetOrderItemProductGroups from plugin “{0}” with {1} ({2})", new object[]
				{
					this.plugin.Name,
					@return,
					trackId
				}));
			}
			// Returned after the scope has been released; @return was declared outside the using
			// block for that reason.
			return @return;
		}
	}
}
