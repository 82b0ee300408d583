/*
 * Handles a group of operation-service calls that a plugin makes through the V8 API, turning each
 * into a call on this partial class's server-side members. Every method follows the same sequence.
 * It optionally writes a trace line, rejects null arguments, and applies an extension-point or
 * license check where one is present. It then resolves API objects into server-side sources,
 * records a tagged metric, and does the work inside a PreventDisposing scope. The methods share
 * the plugin descriptor (name, version, allowed operations) and the extension point the service
 * was obtained for.
 */
extern alias IxteMexApiV8;
namespace IxteMex.Api.V8
{
	using IxteMexApiV8::IxteMex.Api;
	using System;
	using System.Collections.Generic;
	using System.Linq;

	using log4net;

	using IxteMexApiV8::IxteMex.Api.Data.Device;
	using IxteMexApiV8::IxteMex.Api.Data.Device.Tasks;
	using IxteMexApiV8::IxteMex.Api.Data.Orders;
	using IxteMexApiV8::IxteMex.Api.Data.Organization.Sections;
	using IxteMexApiV8::IxteMex.Api.Data.Payments;
	using IxteMexApiV8::IxteMex.Api.Data.Security;
	using IxteMexApiV8::IxteMex.Api.Exceptions;
	using IxteMex.Api.Extensions;
	using IxteMexApiV8::IxteMex.Api.Extensions;
	using IxteMexApiV8::IxteMex.Api.RemotingHelpers;
	using IxteMex.Api.V8.Data;
	using IxteMex.Api.V8.Helpers;
	using Brarovo.Framework.Common.Log;

	using IOrderType = IxteMexApiV8::IxteMex.Api.Data.Organization.IOrderType;
	using ITerminal = IxteMexApiV8::IxteMex.Api.Data.Organization.ITerminal;
	using ITransportSettings = IxteMexApiV8::IxteMex.Api.Data.Organization.ITransportSettings;
	using Services = Brarovo.CashServer.Services.Services;
	using Brarovo.Framework.Common;
	using Brarovo.Telemetry;

	/// <summary>Служба операций системы.</summary>
	internal sealed partial class OperationServiceInternal : 
		DisconnectableMarshalByRefObject,
		IOperationServiceInternal
	{
		/// <inheritdoc/>
		byte[] IOperationServiceInternal.CallExternalOperation(int pluginModuleId, string serviceName, string operationName, byte[] request, ITerminal terminal)
		{
			// The trace level is checked once per call, so message formatting and GUID creation
			// are skipped when Trace is off; in that case the token stays an empty string.
			var isTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			// The token appears in both the Start and End trace lines of one call, so overlapping
			// calls can be paired in the log. For example, two concurrent calls get two different
			// GUIDs.
			var traceToken = isTrace ? Guid.NewGuid().ToString() : string.Empty;
			if(isTrace)
			{
				// Only the element count of request is logged, not its bytes, and a null array is
				// written as "null". This line is written before validation, so a call rejected by
				// a null check leaves a Start line with no matching End line.
				Log.Trace($"Start method CallExternalOperation from plugin “{plugin.Name}” with argument(s) pluginModuleId=\"{pluginModuleId}\" serviceName=\"{serviceName}\" operationName=\"{operationName}\" request within {(request == null ? "null" : (object)request.Count())} items terminal=\"{terminal?.Id}\" ({traceToken})");
			}

			// Arguments are checked in order: serviceName, then operationName, then request. When
			// several are null, the first of these determines which ArgumentNullException the
			// caller gets.
			if(serviceName == null)
			{
				throw new ArgumentNullException("serviceName");
			}

			if(operationName == null)
			{
				throw new ArgumentNullException("operationName");
			}

			if(request == null)
			{
				throw new ArgumentNullException("request");
			}

			// terminal is optional. A null terminal becomes a null source; anything else is
			// resolved to its server-side counterpart before the scope is entered.
			var terminalSource = terminal == null ? null : this.GetTerminalSource(terminal);

			// The object returned by PreventDisposing is disposed when this block exits, including
			// when an exception is thrown. The scope therefore covers the metric, the delegated
			// call and the End trace.
			using(PreventDisposing())
			{
				// The metric is recorded before the real work, so it counts every call that passed
				// validation, including calls that later throw. Its tags carry the API version and
				// the plugin's name and version.
				BrarovoMetrics.RecordWithTags("brarovo.api.call_external_operation", new Dictionary<string, object>
				{
					{ "brarovo.api_version", "V8" },
					{ "brarovo.plugin.name", plugin.Name },
					{ "brarovo.plugin.version", plugin.Version }
				});
				Log.DebugFormat("Plugin “{0}” is calling CallExternalOperation operation", plugin.Name);
				// An explicit interface implementation cannot be reached through an unqualified
				// call, so this resolves to the class member that takes the terminal source. Its
				// byte array is returned unchanged.
				var result = CallExternalOperation(pluginModuleId, serviceName, operationName, request, terminalSource);
				if(isTrace)
				{
					// Interpolating a byte array writes its type name rather than its contents, so
					// this line does not show the response bytes.
					Log.Trace($"End method CallExternalOperation from plugin “{plugin.Name}” with {result} ({traceToken})");
				}
				return result;
			}
		}

		/// <inheritdoc/>
		IReadOnlyList<(int pluginModuleId, string serviceName, string operationName)> IOperationServiceInternal.GetExternalOperations()
		{
			var isTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var traceToken = isTrace ? Guid.NewGuid().ToString() : string.Empty;
			if(isTrace)
			{
				Log.Trace($"Start method GetExternalOperations from plugin “{plugin.Name}” ({traceToken})");
			}

			using(PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags("brarovo.api.get_external_operations", new Dictionary<string, object>
				{
					{ "brarovo.api_version", "V8" },
					{ "brarovo.plugin.name", plugin.Name },
					{ "brarovo.plugin.version", plugin.Version }
				});
				// This method takes no arguments, so there is nothing to validate or resolve; the
				// internal result is returned as is.
				var result = GetExternalOperations();
				if(isTrace)
				{
					Log.Trace($"End method GetExternalOperations from plugin “{plugin.Name}” with {result} ({traceToken})");
				}
				return result;
			}
		}

		/// <inheritdoc/>
		ITransportSettings IOperationServiceInternal.GetTransportSettings()
		{
			var isTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var traceToken = isTrace ? Guid.NewGuid().ToString() : string.Empty;
			if(isTrace)
			{
				Log.Trace($"Start method GetTransportSettings from plugin “{plugin.Name}” ({traceToken})");
			}

			using(PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags("brarovo.api.get_transport_settings", new Dictionary<string, object>
				{
					{ "brarovo.api_version", "V8" },
					{ "brarovo.plugin.name", plugin.Name },
					{ "brarovo.plugin.version", plugin.Version }
				});

				// The transport settings are read from the RmsConfig service, and a fresh
				// Projector converts them into the API's ITransportSettings type.
				var result = new Projector().CreateFrom(Services.RmsConfig.GetTransportSettings());
				if(isTrace)
				{
					Log.Trace($"End method GetTransportSettings from plugin “{plugin.Name}” with {result} ({traceToken})");
				}
				return result;
			}
		}

		/// <inheritdoc/>
		void IOperationServiceInternal.ExecuteContinuousOperation(IRemotableAction<IOperationService> continuousOperation)
		{
			var isTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var traceToken = isTrace ? Guid.NewGuid().ToString() : string.Empty;
			if(isTrace)
			{
				Log.Trace($"Start method ExecuteContinuousOperation from plugin “{plugin.Name}” with argument(s) continuousOperation=\"{continuousOperation}\" ({traceToken})");
			}

			if(continuousOperation == null)
			{
				throw new ArgumentNullException("continuousOperation");
			}

			// The call is allowed when the extension point is None or when its flags include
			// Timers. For example, a service handed to an event handler whose flags lack Timers
			// throws InvalidOperationException, and the message names that extension point.
			if(extensionPoint != ExtensionPoints.None && (extensionPoint & ExtensionPoints.Timers) == ExtensionPoints.None)
			{
				throw new InvalidOperationException($"Method “ExecuteContinuousOperation” cannot be called using operation service of {extensionPoint} event handler.");
			}

			using(PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags("brarovo.api.execute_continuous_operation", new Dictionary<string, object>
				{
					{ "brarovo.api_version", "V8" },
					{ "brarovo.plugin.name", plugin.Name },
					{ "brarovo.plugin.version", plugin.Version }
				});
				Log.DebugFormat("Plugin “{0}” is calling ExecuteContinuousOperation operation", plugin.Name);
				// The remotable action is converted by InvokeRemotable<IOperationService>() before
				// the internal overload receives it.
				ExecuteContinuousOperation(continuousOperation.InvokeRemotable<IOperationService>());
				if(isTrace)
				{
					Log.Trace($"End method ExecuteContinuousOperation from plugin “{plugin.Name}” ({traceToken})");
				}
			}
		}

		/// <inheritdoc/>
		ICafeSession IOperationServiceInternal.TryGetCafeSessionByCashRegister(ICashRegisterInfo cashRegister)
		{
			var isTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var traceToken = isTrace ? Guid.NewGuid().ToString() : string.Empty;
			if(isTrace)
			{
				Log.Trace($"Start method TryGetCafeSessionByCashRegister from plugin “{plugin.Name}” with argument(s) cashRegister=\"{cashRegister?.Id}\" ({traceToken})");
			}

			if(cashRegister == null)
			{
				throw new ArgumentNullException("cashRegister");
			}

			// The cash register is resolved to its server-side source after the null check and
			// outside the scope, so a resolution failure happens before any metric is recorded.
			var cashRegisterSource = this.GetCashRegisterInfoSource(cashRegister);

			using(PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags("brarovo.api.try_get_cafe_session_by_cash_register", new Dictionary<string, object>
				{
					{ "brarovo.api_version", "V8" },
					{ "brarovo.plugin.name", plugin.Name },
					{ "brarovo.plugin.version", plugin.Version }
				});
				// The session found for the resolved cash register is converted by a new Projector
				// into the API's ICafeSession type before it is returned.
				var result = new Projector().CreateFrom(GetCafeSessionByCashRegister(cashRegisterSource));
				if(isTrace)
				{
					Log.Trace($"End method TryGetCafeSessionByCashRegister from plugin “{plugin.Name}” with {result} ({traceToken})");
				}
				return result;
			}
		}

		/// <inheritdoc/>
		string IOperationServiceInternal.GetPaymentSystemKey(IPaymentType paymentType)
		{
			var isTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var traceToken = isTrace ? Guid.NewGuid().ToString() : string.Empty;
			if(isTrace)
			{
				Log.Trace($"Start method GetPaymentSystemKey from plugin “{plugin.Name}” with argument(s) paymentType=\"{paymentType?.Id}\" ({traceToken})");
			}

			if(paymentType == null)
			{
				throw new ArgumentNullException("paymentType");
			}

			var paymentTypeSource = this.GetPaymentTypeSource(paymentType);

			using(PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags("brarovo.api.get_payment_system_key", new Dictionary<string, object>
				{
					{ "brarovo.api_version", "V8" },
					{ "brarovo.plugin.name", plugin.Name },
					{ "brarovo.plugin.version", plugin.Version }
				});
				// The qualified call resolves to the class member that takes the payment-type
				// source, not to this interface method, so there is no recursion.
				var result = this.GetPaymentSystemKey(paymentTypeSource);
				if(isTrace)
				{
					Log.Trace($"End method GetPaymentSystemKey from plugin “{plugin.Name}” with {result} ({traceToken})");
				}
				return result;
			}
		}

		/// <inheritdoc/>
		void IOperationServiceInternal.SendHrsCardTransactionToServer(Guid orderId, string guestName, string guestId, string roomNumber)
		{
			var isTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var traceToken = isTrace ? Guid.NewGuid().ToString() : string.Empty;
			if(isTrace)
			{
				Log.Trace($"Start method SendHrsCardTransactionToServer from plugin “{plugin.Name}” with argument(s) orderId=\"{orderId}\" guestName=\"{guestName}\" guestId=\"{guestId}\" roomNumber=\"{roomNumber}\" ({traceToken})");
			}

			// orderId is a Guid value type and cannot be null, so only the three strings are
			// checked. Empty strings are not rejected.
			if(guestName == null)
			{
				throw new ArgumentNullException("guestName");
			}

			if(guestId == null)
			{
				throw new ArgumentNullException("guestId");
			}

			if(roomNumber == null)
			{
				throw new ArgumentNullException("roomNumber");
			}

			using(PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags("brarovo.api.send_hrs_card_transaction_to_server", new Dictionary<string, object>
				{
					{ "brarovo.api_version", "V8" },
					{ "brarovo.plugin.name", plugin.Name },
					{ "brarovo.plugin.version", plugin.Version }
				});
				// Unlike the storno methods, this call has no license check and resolves no
				// sources; its four arguments are passed through unchanged.
				SendHrsCardTransactionToServer(orderId, guestName, guestId, roomNumber);
				if(isTrace)
				{
					Log.Trace($"End method SendHrsCardTransactionToServer from plugin “{plugin.Name}” ({traceToken})");
				}
			}
		}

		/// <inheritdoc/>
		PastOrder IOperationServiceInternal.GetPastOrder(Guid orderId)
		{
			var isTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var traceToken = isTrace ? Guid.NewGuid().ToString() : string.Empty;
			if(isTrace)
			{
				Log.Trace($"Start method GetPastOrder from plugin “{plugin.Name}” with argument(s) orderId=\"{orderId}\" ({traceToken})");
			}

			using(PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags("brarovo.api.get_past_order", new Dictionary<string, object>
				{
					{ "brarovo.api_version", "V8" },
					{ "brarovo.plugin.name", plugin.Name },
					{ "brarovo.plugin.version", plugin.Version }
				});
				// orderId is passed through without any check, so Guid.Empty reaches the internal
				// lookup.
				var result = GetPastOrder(orderId);
				if(isTrace)
				{
					Log.Trace($"End method GetPastOrder from plugin “{plugin.Name}” with {result} ({traceToken})");
				}
				return result;
			}
		}

		/// <inheritdoc/>
		IReadOnlyCollection<PastOrder> IOperationServiceInternal.GetPastOrders(int? orderNumber, DateTime? minCloseTime, DateTime? maxCloseTime, bool isEndOfOrderNumber)
		{
			var isTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var traceToken = isTrace ? Guid.NewGuid().ToString() : string.Empty;
			if(isTrace)
			{
				Log.Trace($"Start method GetPastOrders from plugin “{plugin.Name}” with argument(s) orderNumber=\"{orderNumber}\" minCloseTime=\"{minCloseTime}\" maxCloseTime=\"{maxCloseTime}\" isEndOfOrderNumber=\"{isEndOfOrderNumber}\" ({traceToken})");
			}

			using(PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags("brarovo.api.get_past_orders", new Dictionary<string, object>
				{
					{ "brarovo.api_version", "V8" },
					{ "brarovo.plugin.name", plugin.Name },
					{ "brarovo.plugin.version", plugin.Version }
				});
				// The interface's GetPastOrders maps to the close-time and number search. Every
				// nullable filter and the isEndOfOrderNumber flag are forwarded exactly as
				// received.
				var result = GetPastOrderByCloseTimeIntervalAndNumber(orderNumber, minCloseTime, maxCloseTime, isEndOfOrderNumber);
				if(isTrace)
				{
					Log.Trace($"End method GetPastOrders from plugin “{plugin.Name}” with {result} ({traceToken})");
				}
				return result;
			}
		}

		/// <inheritdoc/>
		IReadOnlyCollection<PastOrder> IOperationServiceInternal.GetPastOrdersBySum(decimal minPaymentSum, decimal maxPaymentSum, DateTime? minCloseTime, DateTime? maxCloseTime)
		{
			var isTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var traceToken = isTrace ? Guid.NewGuid().ToString() : string.Empty;
			if(isTrace)
			{
				Log.Trace($"Start method GetPastOrdersBySum from plugin “{plugin.Name}” with argument(s) minPaymentSum=\"{minPaymentSum}\" maxPaymentSum=\"{maxPaymentSum}\" minCloseTime=\"{minCloseTime}\" maxCloseTime=\"{maxCloseTime}\" ({traceToken})");
			}

			using(PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags("brarovo.api.get_past_orders_by_sum", new Dictionary<string, object>
				{
					{ "brarovo.api_version", "V8" },
					{ "brarovo.plugin.name", plugin.Name },
					{ "brarovo.plugin.version", plugin.Version }
				});
				// The sum and time bounds are not compared here. A minimum above its maximum is
				// passed on unchanged.
				var result = GetPastOrdersByPaymentSum(minPaymentSum, maxPaymentSum, minCloseTime, maxCloseTime);
				if(isTrace)
				{
					Log.Trace($"End method GetPastOrdersBySum from plugin “{plugin.Name}” with {result} ({traceToken})");
				}
				return result;
			}
		}

		/// <inheritdoc/>
		void IOperationServiceInternal.StornoPastOrder(PastOrder pastOrder, IPaymentType paymentType, IRemovalType removalType, IRestaurantSection restaurantSection, IOrderType orderType, ICredentials credentials, ChequeAdditionalInfo chequeAdditionalInfo, TaxationSystem? taxationSystem, OrganizationDetailsInfo organizationDetailsInfo)
		{
			var isTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var traceToken = isTrace ? Guid.NewGuid().ToString() : string.Empty;
			if(isTrace)
			{
				// credentials are left out of this trace line; the other arguments are logged by
				// Id or ToString.
				Log.Trace($"Start method StornoPastOrder from plugin “{plugin.Name}” with argument(s) pastOrder=\"{pastOrder}\" paymentType=\"{paymentType?.Id}\" removalType=\"{removalType?.Id}\" restaurantSection=\"{restaurantSection?.Id}\" orderType=\"{orderType?.Id}\" chequeAdditionalInfo=\"{chequeAdditionalInfo}\" taxationSystem=\"{taxationSystem}\" organizationDetailsInfo=\"{organizationDetailsInfo}\" ({traceToken})");
			}

			// credentials are checked before pastOrder. orderType, chequeAdditionalInfo,
			// taxationSystem and organizationDetailsInfo are optional and may be null.
			if(credentials == null)
			{
				throw new ArgumentNullException("credentials");
			}

			if(pastOrder == null)
			{
				throw new ArgumentNullException("pastOrder");
			}

			if(paymentType == null)
			{
				throw new ArgumentNullException("paymentType");
			}

			if(removalType == null)
			{
				throw new ArgumentNullException("removalType");
			}

			if(restaurantSection == null)
			{
				throw new ArgumentNullException("restaurantSection");
			}

			// The license check runs only after the null checks, so a plugin without the
			// CheckSupport flag still gets ArgumentNullException for a null argument. With every
			// argument present, a missing flag raises LicenseRestrictionException.
			if((this.plugin.AllowedOperations & AllowedOperations.CheckSupport) == 0)
			{
				throw new LicenseRestrictionException("Method “StornoPastOrder” isn't licensed.");
			}

			// All sources are resolved before the scope is entered. Only orderType may be missing,
			// and it then becomes a null source.
			var paymentTypeSource = this.GetPaymentTypeSource(paymentType);
			var removalTypeSource = this.GetRemovalTypeSource(removalType);
			var restaurantSectionSource = this.GetRestaurantSectionSource(restaurantSection);
			var orderTypeSource = orderType == null ? null : this.GetOrderTypeSource(orderType);

			using(PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags("brarovo.api.storno_past_order", new Dictionary<string, object>
				{
					{ "brarovo.api_version", "V8" },
					{ "brarovo.plugin.name", plugin.Name },
					{ "brarovo.plugin.version", plugin.Version }
				});
				// The user is resolved from credentials inside the scope, after the metric, so the
				// metric is already recorded even if this resolution throws.
				var userSource = this.GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling StornoPastOrder operation", plugin.Name);
				// The resolved user is passed first, followed by the past order and the resolved
				// sources. The optional cheque, taxation and organization details are forwarded
				// unchanged.
				StornoPastOrder(userSource, pastOrder, paymentTypeSource, removalTypeSource, restaurantSectionSource, orderTypeSource, chequeAdditionalInfo, taxationSystem, organizationDetailsInfo);
				if(isTrace)
				{
					Log.Trace($"End method StornoPastOrder from plugin “{plugin.Name}” ({traceToken})");
				}
			}
		}

		/// <inheritdoc/>
		void IOperationServiceInternal.StornoPastOrderItems(IReadOnlyList<PastOrderItem> items, IPaymentType paymentType, IRemovalType removalType, IRestaurantSection restaurantSection, IOrderType orderType, ICredentials credentials, ChequeAdditionalInfo chequeAdditionalInfo, TaxationSystem? taxationSystem, OrganizationDetailsInfo organizationDetailsInfo)
		{
			var isTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var traceToken = isTrace ? Guid.NewGuid().ToString() : string.Empty;
			if(isTrace)
			{
				// Only the number of items is logged, counted with LINQ; a null list is written as
				// "null".
				Log.Trace($"Start method StornoPastOrderItems from plugin “{plugin.Name}” with argument(s) items within {(items == null ? "null" : (object)items.Count())} items paymentType=\"{paymentType?.Id}\" removalType=\"{removalType?.Id}\" restaurantSection=\"{restaurantSection?.Id}\" orderType=\"{orderType?.Id}\" chequeAdditionalInfo=\"{chequeAdditionalInfo}\" taxationSystem=\"{taxationSystem}\" organizationDetailsInfo=\"{organizationDetailsInfo}\" ({traceToken})");
			}

			if(credentials == null)
			{
				throw new ArgumentNullException("credentials");
			}

			// A null list is rejected, but an empty list passes and is forwarded to the internal
			// storno.
			if(items == null)
			{
				throw new ArgumentNullException("items");
			}

			if(paymentType == null)
			{
				throw new ArgumentNullException("paymentType");
			}

			if(removalType == null)
			{
				throw new ArgumentNullException("removalType");
			}

			if(restaurantSection == null)
			{
				throw new ArgumentNullException("restaurantSection");
			}

			// This uses the same CheckSupport flag as StornoPastOrder, so both storno calls are
			// licensed or refused together.
			if((this.plugin.AllowedOperations & AllowedOperations.CheckSupport) == 0)
			{
				throw new LicenseRestrictionException("Method “StornoPastOrderItems” isn't licensed.");
			}

			var paymentTypeSource = this.GetPaymentTypeSource(paymentType);
			var removalTypeSource = this.GetRemovalTypeSource(removalType);
			var restaurantSectionSource = this.GetRestaurantSectionSource(restaurantSection);
			var orderTypeSource = orderType == null ? null : this.GetOrderTypeSource(orderType);

			using(PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags("brarovo.api.storno_past_order_items", new Dictionary<string, object>
				{
					{ "brarovo.api_version", "V8" },
					{ "brarovo.plugin.name", plugin.Name },
					{ "brarovo.plugin.version", plugin.Version }
				});
				// As in StornoPastOrder, the user is resolved inside the scope, after the metric.
				var userSource = this.GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling StornoPastOrderItems operation", plugin.Name);
				StornoPastOrderItems(userSource, items, paymentTypeSource, removalTypeSource, restaurantSectionSource, orderTypeSource, chequeAdditionalInfo, taxationSystem, organizationDetailsInfo);
				if(isTrace)
				{
					Log.Trace($"End method StornoPastOrderItems from plugin “{plugin.Name}” ({traceToken})");
				}
			}
		}

		/// <inheritdoc/>
		IReadOnlyList<IRemovalType> IOperationServiceInternal.GetRemovalTypesToStornoPastOrderItems()
		{
			var isTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var traceToken = isTrace ? Guid.NewGuid().ToString() : string.Empty;
			if(isTrace)
			{
				Log.Trace($"Start method GetRemovalTypesToStornoPastOrderItems from plugin “{plugin.Name}” ({traceToken})");
			}

			using(PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags("brarovo.api.get_removal_types_to_storno_past_order_items", new Dictionary<string, object>
				{
					{ "brarovo.api_version", "V8" },
					{ "brarovo.plugin.name", plugin.Name },
					{ "brarovo.plugin.version", plugin.Version }
				});
				var projector = new Projector();
				// Each server-side removal type is converted by one shared Projector and cast to
				// IRemovalType. ToList materializes the result, so the returned list is not lazy
				// and its Count is available for the trace. For example, three internal types
				// yield a three-element list.
				var result = this.GetRemovalTypesToStornoPastOrderItems().Select(e => (IRemovalType)projector.CreateFrom(e)).ToList();
				if(isTrace)
				{
					// Only the item count is logged, not the removal types themselves.
					Log.Trace($"End method GetRemovalTypesToStornoPastOrderItems from plugin “{plugin.Name}” with {result.Count} items ({traceToken})");
				}
				return result;
			}
		}
	}
}
