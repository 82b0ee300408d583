/*
 * Exposes order, delivery, cafe-session and printer operations to plugins for API version
 * V10Preview2, passing each call on to an internal method of the same name or to PrinterService.
 * Each member runs the same pipeline. It records a metric tagged with the plugin's name and
 * version, writes a Start trace with a fresh correlation id, and checks the arguments, licence
 * flags and extensionPoint. It then converts the API objects into cash-server source objects and
 * makes the call inside a PreventDisposing scope, ending with a matching End trace. The plugin and
 * extensionPoint fields that every member reads are set elsewhere in the partial class.
 */
using System;
using Brarovo.Framework.Common.Log;
using IxteMex.Api.Data.Brd;
using IxteMex.Api.Data.Device;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Organization.Sections;
using IxteMex.Api.Data.Print;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Exceptions;
using Brarovo.Telemetry;

namespace IxteMex.Api.V10Preview2
{
	// For internal use.
	internal sealed partial class OperationServiceInternal : IxteMex.Api.Extensions.DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
		#region IOperationServiceInternal Members
		
		/// <summary>
		/// Deletes an order on behalf of the plugin, acting as the user found from the supplied
		/// credentials, by handing both to the private overload that takes the user and the
		/// cash-server order.
		/// </summary>
		void IOperationServiceInternal.DeleteOrderAndHideItemsFromOlap(IOrder order, ICredentials credentials)
		{
			// A new id for each call ties the Start and End trace lines together. If anything
			// throws, no End line is written, so a Start line without a matching End line marks a
			// failed call.
			var correlationId = Guid.NewGuid();
			// The metric is recorded before any check runs, so calls that are later rejected for
			// null arguments, licensing or extension point are still counted.
			BrarovoMetrics.RecordWithTags("DeleteOrderAndHideItemsFromOlap", new()
			{
				{"ApiVersion", "V10Preview2"},
				{"Plugin.name", plugin.Name},
				{"Plugin.version", plugin.Version},
			});
			// The argument is written with ?. because this trace runs before the null check, and a
			// null order must be logged as empty rather than throw here.
			Log.Trace($"Start method DeleteOrderAndHideItemsFromOlap from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" ({correlationId})");
			
			// Credentials are checked first. When both credentials and order are null, the caller
			// gets the exception for credentials.
			if (credentials == null)
			{
				throw new ArgumentNullException("credentials");
			}
			if (order == null)
			{
				throw new ArgumentNullException("order");
			}
			// Only an operation service created with ExtensionPoints.None may run this method. Any
			// other value, such as the one used by notification event handlers, is rejected before
			// any lookup or change is made.
			if (extensionPoint != ExtensionPoints.None)
			{
				throw new InvalidOperationException("Method “DeleteOrderAndHideItemsFromOlap” cannot be called using operation service of notification event handler, use default operation service.");
			}
			
			// The API order is turned into the cash-server entity before the PreventDisposing
			// scope opens, so a failure during conversion leaves that scope untouched.
			Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity orderSource = GetOrderSource(order);
			
			// The scope returned by PreventDisposing covers the user lookup and the forwarded
			// call. The using block ends it even when either of them throws.
			using (PreventDisposing())
			{
				// The user is resolved from the credentials inside the scope, just before the call
				// that needs it.
				var userSource = GetUser(credentials);

				Log.DebugFormat("Plugin “{0}” is calling DeleteOrderAndHideItemsFromOlap operation", plugin.Name);
				DeleteOrderAndHideItemsFromOlap(userSource, orderSource);
				Log.Trace($"End method DeleteOrderAndHideItemsFromOlap from plugin “{plugin.Name}” ({correlationId})");
			}
		}

		/// <summary>
		/// Cancels a delivery with the given cause, acting as the user from the credentials. All
		/// three arguments are required and are checked in the order credentials, delivery,
		/// cancelCause.
		/// </summary>
		void IOperationServiceInternal.CancelNewDeliveryAndHideItemsFromOlap(IDeliveryOrder delivery, IDeliveryCancelCause cancelCause, ICredentials credentials)
		{
			var correlationId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("CancelNewDeliveryAndHideItemsFromOlap", new()
			{
				{"ApiVersion", "V10Preview2"},
				{"Plugin.name", plugin.Name},
				{"Plugin.version", plugin.Version},
			});
			Log.Trace($"Start method CancelNewDeliveryAndHideItemsFromOlap from plugin “{plugin.Name}” with argument(s) delivery=\"{delivery?.Id}\" cancelCause=\"{cancelCause?.Id}\" ({correlationId})");
			
			if (credentials == null)
			{
				throw new ArgumentNullException("credentials");
			}
			if (delivery == null)
			{
				throw new ArgumentNullException("delivery");
			}
			if (cancelCause == null)
			{
				throw new ArgumentNullException("cancelCause");
			}
			if (extensionPoint != ExtensionPoints.None)
			{
				throw new InvalidOperationException("Method “CancelNewDeliveryAndHideItemsFromOlap” cannot be called using operation service of notification event handler, use default operation service.");
			}
			
			// The delivery is converted first and the cancel cause second. Both conversions finish
			// before the scope opens and before the user is resolved.
			Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrderEntity deliveryOrderSource = GetDeliveryOrderSource(delivery);
			Brarovo.CashServer.Services.Data.IDeliveryCancelCause cancelCauseSource = GetDeliveryCancelCauseSource(cancelCause);
			
			using (PreventDisposing())
			{
				var userSource = GetUser(credentials);

				Log.DebugFormat("Plugin “{0}” is calling CancelNewDeliveryAndHideItemsFromOlap operation", plugin.Name);
				CancelNewDeliveryAndHideItemsFromOlap(userSource, deliveryOrderSource, cancelCauseSource);
				Log.Trace($"End method CancelNewDeliveryAndHideItemsFromOlap from plugin “{plugin.Name}” ({correlationId})");
			}
		}

		/// <summary>
		/// Opens a cafe session for the credential's user without naming a cash register. It passes
		/// only the user to the internal OpenCafeSession.
		/// </summary>
		void IOperationServiceInternal.OpenCafeSession(ICredentials credentials)
		{
			var correlationId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("OpenCafeSession", new()
			{
				{"ApiVersion", "V10Preview2"},
				{"Plugin.name", plugin.Name},
				{"Plugin.version", plugin.Version},
			});
			Log.Trace($"Start method OpenCafeSession from plugin “{plugin.Name}” ({correlationId})");
			
			if (credentials == null)
			{
				throw new ArgumentNullException("credentials");
			}
			// Every bit of the CashSessions flag must be present in AllowedOperations. If
			// AllowedOperations is CashSessions combined with other flags, the AND gives back
			// CashSessions and the call passes. If the CashSessions bits are missing, the AND
			// gives something else and a LicenseRestrictionException follows.
			if ((plugin.AllowedOperations & Api.OperationService.Operations.CashSessions) != Api.OperationService.Operations.CashSessions)
			{
				throw new LicenseRestrictionException("Method “OpenCafeSession” isn't licensed.");
			}
			// The licence check comes before the extension-point check. An unlicensed plugin
			// calling from a notification handler therefore gets LicenseRestrictionException, not
			// InvalidOperationException.
			if (extensionPoint != ExtensionPoints.None)
			{
				throw new InvalidOperationException("Method “OpenCafeSession” cannot be called using operation service of notification event handler, use default operation service.");
			}
			
			using (PreventDisposing())
			{
				var userSource = GetUser(credentials);

				Log.DebugFormat("Plugin “{0}” is calling OpenCafeSession operation", plugin.Name);
				OpenCafeSession(userSource);
				Log.Trace($"End method OpenCafeSession from plugin “{plugin.Name}” ({correlationId})");
			}
		}

		/// <summary>
		/// This overload opens the cafe session on a specific cash register. The register is
		/// converted to its cash-server form and passed together with the user.
		/// </summary>
		void IOperationServiceInternal.OpenCafeSession(ICashRegisterInfo cashRegister, ICredentials credentials)
		{
			var correlationId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("OpenCafeSession", new()
			{
				{"ApiVersion", "V10Preview2"},
				{"Plugin.name", plugin.Name},
				{"Plugin.version", plugin.Version},
			});
			Log.Trace($"Start method OpenCafeSession from plugin “{plugin.Name}” with argument(s) cashRegister=\"{cashRegister?.Id}\" ({correlationId})");
			
			if (credentials == null)
			{
				throw new ArgumentNullException("credentials");
			}
			// The null check for cashRegister comes before the licence check. A null register is
			// reported even for an unlicensed plugin.
			if (cashRegister == null)
			{
				throw new ArgumentNullException("cashRegister");
			}
			if ((plugin.AllowedOperations & Api.OperationService.Operations.CashSessions) != Api.OperationService.Operations.CashSessions)
			{
				throw new LicenseRestrictionException("Method “OpenCafeSession” isn't licensed.");
			}
			if (extensionPoint != ExtensionPoints.None)
			{
				throw new InvalidOperationException("Method “OpenCafeSession” cannot be called using operation service of notification event handler, use default operation service.");
			}
			
			// The register is converted after all checks have passed, so rejected calls never
			// perform this lookup.
			Brarovo.CashServer.Services.Data.ICashRegister cashRegisterSource = GetCashRegisterInfoSource(cashRegister);
			
			using (PreventDisposing())
			{
				var userSource = GetUser(credentials);

				Log.DebugFormat("Plugin “{0}” is calling OpenCafeSession operation", plugin.Name);
				OpenCafeSession(userSource, cashRegisterSource);
				Log.Trace($"End method OpenCafeSession from plugin “{plugin.Name}” ({correlationId})");
			}
		}
		
		/// <summary>
		/// Closes the cafe session for the credential's user without naming a register. It uses the
		/// same CashSessions licence rule as opening a session.
		/// </summary>
		void IOperationServiceInternal.CloseCafeSession(ICredentials credentials)
		{
			var correlationId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("CloseCafeSession", new()
			{
				{"ApiVersion", "V10Preview2"},
				{"Plugin.name", plugin.Name},
				{"Plugin.version", plugin.Version},
			});
			Log.Trace($"Start method CloseCafeSession from plugin “{plugin.Name}” ({correlationId})");
			
			if (credentials == null)
			{
				throw new ArgumentNullException("credentials");
			}
			if ((plugin.AllowedOperations & Api.OperationService.Operations.CashSessions) != Api.OperationService.Operations.CashSessions)
			{
				throw new LicenseRestrictionException("Method “CloseCafeSession” isn't licensed.");
			}
			if (extensionPoint != ExtensionPoints.None)
			{
				throw new InvalidOperationException("Method “CloseCafeSession” cannot be called using operation service of notification event handler, use default operation service.");
			}
			
			using (PreventDisposing())
			{
				var userSource = GetUser(credentials);

				Log.DebugFormat("Plugin “{0}” is calling CloseCafeSession operation", plugin.Name);
				CloseCafeSession(userSource);
				Log.Trace($"End method CloseCafeSession from plugin “{plugin.Name}” ({correlationId})");
			}
		}

		/// <summary>
		/// Closes the cafe session on a given cash register. Its checks and conversion steps follow
		/// the same order as the matching OpenCafeSession overload.
		/// </summary>
		void IOperationServiceInternal.CloseCafeSession(ICashRegisterInfo cashRegister, ICredentials credentials)
		{
			var correlationId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("CloseCafeSession", new()
			{
				{"ApiVersion", "V10Preview2"},
				{"Plugin.name", plugin.Name},
				{"Plugin.version", plugin.Version},
			});
			Log.Trace($"Start method CloseCafeSession from plugin “{plugin.Name}” with argument(s) cashRegister=\"{cashRegister?.Id}\" ({correlationId})");
			
			if (credentials == null)
			{
				throw new ArgumentNullException("credentials");
			}
			if (cashRegister == null)
			{
				throw new ArgumentNullException("cashRegister");
			}
			if ((plugin.AllowedOperations & Api.OperationService.Operations.CashSessions) != Api.OperationService.Operations.CashSessions)
			{
				throw new LicenseRestrictionException("Method “CloseCafeSession” isn't licensed.");
			}
			if (extensionPoint != ExtensionPoints.None)
			{
				throw new InvalidOperationException("Method “CloseCafeSession” cannot be called using operation service of notification event handler, use default operation service.");
			}
			
			Brarovo.CashServer.Services.Data.ICashRegister cashRegisterSource = GetCashRegisterInfoSource(cashRegister);
			
			using (PreventDisposing())
			{
				var userSource = GetUser(credentials);

				Log.DebugFormat("Plugin “{0}” is calling CloseCafeSession operation", plugin.Name);
				CloseCafeSession(userSource, cashRegisterSource);
				Log.Trace($"End method CloseCafeSession from plugin “{plugin.Name}” ({correlationId})");
			}
		}

		/// <summary>
		/// Returns the cash sum of a cafe session as a decimal. It takes no credentials, so no user
		/// is resolved, and only the session is passed on. It is still gated by the CashSessions
		/// licence flag and the extension-point rule.
		/// </summary>
		decimal IOperationServiceInternal.GetHostTerminalCafeSessionCashSum(ICafeSession cafeSession)
		{
			var correlationId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("GetHostTerminalCafeSessionCashSum", new()
			{
				{"ApiVersion", "V10Preview2"},
				{"Plugin.name", plugin.Name},
				{"Plugin.version", plugin.Version},
			});
			Log.Trace($"Start method GetHostTerminalCafeSessionCashSum from plugin “{plugin.Name}” with argument(s) cafeSession=\"{cafeSession?.Id}\" ({correlationId})");
			
			if (cafeSession == null)
			{
				throw new ArgumentNullException("cafeSession");
			}
			if ((plugin.AllowedOperations & Api.OperationService.Operations.CashSessions) != Api.OperationService.Operations.CashSessions)
			{
				throw new LicenseRestrictionException("Method “GetHostTerminalCafeSessionCashSum” isn't licensed.");
			}
			if (extensionPoint != ExtensionPoints.None)
			{
				throw new InvalidOperationException("Method “GetHostTerminalCafeSessionCashSum” cannot be called using operation service of notification event handler, use default operation service.");
			}
			
			Brarovo.CashServer.Services.Data.ICafeSession cafeSessionSource = GetCafeSessionSource(cafeSession);
			
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling GetHostTerminalCafeSessionCashSum operation", plugin.Name);
				// The internal result is returned unchanged, and the End trace records its value.
				var ret = GetHostTerminalCafeSessionCashSum(cafeSessionSource);
				Log.Trace($"End method GetHostTerminalCafeSessionCashSum from plugin “{plugin.Name}” with {ret} ({correlationId})");
				return ret;
			}
		}

		/// <summary>
		/// Looks up the bill printer queue and returns it as an API reference. The section is
		/// optional: there is no null check for it, and no licence flag is tested.
		/// </summary>
		IPrinterQueueRef IOperationServiceInternal.TryGetBillPrinter(IRestaurantSection section, bool checkIsConfigured)
		{
			var correlationId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("TryGetBillPrinter", new()
			{
				{"ApiVersion", "V10Preview2"},
				{"Plugin.name", plugin.Name},
				{"Plugin.version", plugin.Version},
			});
			Log.Trace($"Start method TryGetBillPrinter from plugin “{plugin.Name}” with argument(s) section=\"{section?.Id}\" checkIsConfigured=\"{checkIsConfigured}\" ({correlationId})");
			
			if (extensionPoint != ExtensionPoints.None)
			{
				throw new InvalidOperationException("Method “TryGetBillPrinter” cannot be called using operation service of notification event handler, use default operation service.");
			}
			
			// A null section is passed on as a null source instead of being converted. What
			// PrinterService does with that null decides which printer comes back.
			Brarovo.CashServer.Services.Data.IRestaurantSection sectionSource = section != null ? GetRestaurantSectionSource(section) : null;
			
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling TryGetBillPrinter operation", plugin.Name);
				// A new Projector wraps the PrinterService result into the IPrinterQueueRef
				// returned to the plugin. The End trace logs this projected value.
				var ret = new Data.Projector().CreateFrom(PrinterService.TryGetBillPrinter(sectionSource, checkIsConfigured));
				Log.Trace($"End method TryGetBillPrinter from plugin “{plugin.Name}” with {ret} ({correlationId})");
				return ret;
			}
		}

		/// <summary>
		/// Same flow as TryGetBillPrinter, but it asks PrinterService for the document printer.
		/// </summary>
		IPrinterQueueRef IOperationServiceInternal.TryGetDocumentPrinter(IRestaurantSection section, bool checkIsConfigured)
		{
			var correlationId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("TryGetDocumentPrinter", new()
			{
				{"ApiVersion", "V10Preview2"},
				{"Plugin.name", plugin.Name},
				{"Plugin.version", plugin.Version},
			});
			Log.Trace($"Start method TryGetDocumentPrinter from plugin “{plugin.Name}” with argument(s) section=\"{section?.Id}\" checkIsConfigured=\"{checkIsConfigured}\" ({correlationId})");
			
			if (extensionPoint != ExtensionPoints.None)
			{
				throw new InvalidOperationException("Method “TryGetDocumentPrinter” cannot be called using operation service of notification event handler, use default operation service.");
			}
			
			// As with the bill printer, conversion is skipped when section is null, and the null
			// goes straight to PrinterService.
			Brarovo.CashServer.Services.Data.IRestaurantSection sectionSource = section != null ? GetRestaurantSectionSource(section) : null;
			
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling TryGetDocumentPrinter operation", plugin.Name);
				var ret = new Data.Projector().CreateFrom(PrinterService.TryGetDocumentPrinter(sectionSource, checkIsConfigured));
				Log.Trace($"End method TryGetDocumentPrinter from plugin “{plugin.Name}” with {ret} ({correlationId})");
				return ret;
			}
		}

		/// <summary>
		/// Same flow as TryGetBillPrinter, but it asks PrinterService for the sticker printer with
		/// the optional section and the checkIsConfigured flag.
		/// </summary>
		IPrinterQueueRef IOperationServiceInternal.TryGetStickerPrinter(IRestaurantSection section, bool checkIsConfigured)
		{
			var correlationId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("TryGetStickerPrinter", new()
			{
				{"ApiVersion", "V10Preview2"},
				{"Plugin.name", plugin.Name},
				{"Plugin.version", plugin.Version},
			});
			Log.Trace($"Start method TryGetStickerPrinter from plugin “{plugin.Name}” with argument(s) section=\"{section?.Id}\" checkIsConfigured=\"{checkIsConfigured}\" ({correlationId})");
			
			if (extensionPoint != ExtensionPoints.None)
			{
				throw new InvalidOperationException("Method “TryGetStickerPrinter” cannot be called using operation service of notification event handler, use default operation service.");
			}
			
			Brarovo.CashServer.Services.Data.IRestaurantSection sectionSource = section != null ? GetRestaurantSectionSource(section) : null;
			
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling TryGetStickerPrinter operation", plugin.Name);
				var ret = new Data.Projector().CreateFrom(PrinterService.TryGetStickerPrinter(sectionSource, checkIsConfigured));
				Log.Trace($"End method TryGetStickerPrinter from plugin “{plugin.Name}” with {ret} ({correlationId})");
				return ret;
			}
		}

		/// <summary>
		/// Looks up the receipt cheque printer. It takes no section, so no conversion step is
		/// needed. Only checkIsConfigured is passed to PrinterService.
		/// </summary>
		IPrinterQueueRef IOperationServiceInternal.TryGetReceiptChequePrinter(bool checkIsConfigured)
		{
			var correlationId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("TryGetReceiptChequePrinter", new()
			{
				{"ApiVersion", "V10Preview2"},
				{"Plugin.name", plugin.Name},
				{"Plugin.version", plugin.Version},
			});
			Log.Trace($"Start method TryGetReceiptChequePrinter from plugin “{plugin.Name}” with argument(s) checkIsConfigured=\"{checkIsConfigured}\" ({correlationId})");
			
			if (extensionPoint != ExtensionPoints.None)
			{
				throw new InvalidOperationException("Method “TryGetReceiptChequePrinter” cannot be called using operation service of notification event handler, use default operation service.");
			}
			
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling TryGetReceiptChequePrinter operation", plugin.Name);
				var ret = new Data.Projector().CreateFrom(PrinterService.TryGetReceiptChequePrinter(checkIsConfigured));
				Log.Trace($"End method TryGetReceiptChequePrinter from plugin “{plugin.Name}” with {ret} ({correlationId})");
				return ret;
			}
		}

		/// <summary>
		/// Returns the report printer. It has no arguments and no null or licence checks, only the
		/// extension-point guard.
		/// </summary>
		IPrinterQueueRef IOperationServiceInternal.GetReportPrinter()
		{
			var correlationId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("GetReportPrinter", new()
			{
				{"ApiVersion", "V10Preview2"},
				{"Plugin.name", plugin.Name},
				{"Plugin.version", plugin.Version},
			});
			Log.Trace($"Start method GetReportPrinter from plugin “{plugin.Name}” ({correlationId})");
			
			if (extensionPoint != ExtensionPoints.None)
			{
				throw new InvalidOperationException("Method “GetReportPrinter” cannot be called using operation service of notification event handler, use default operation service.");
			}
			
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling GetReportPrinter operation", plugin.Name);
				var ret = new Data.Projector().CreateFrom(PrinterService.GetReportPrinter());
				Log.Trace($"End method GetReportPrinter from plugin “{plugin.Name}” with {ret} ({correlationId})");
				return ret;
			}
		}

		/// <summary>
		/// Same flow as TryGetBillPrinter, but it asks PrinterService for the dish printer.
		/// </summary>
		IPrinterQueueRef IOperationServiceInternal.TryGetDishPrinter(IRestaurantSection section, bool checkIsConfigured)
		{
			var correlationId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("TryGetDishPrinter", new()
			{
				{"ApiVersion", "V10Preview2"},
				{"Plugin.name", plugin.Name},
				{"Plugin.version", plugin.Version},
			});
			Log.Trace($"Start method TryGetDishPrinter from plugin “{plugin.Name}” with argument(s) section=\"{section?.Id}\" checkIsConfigured=\"{checkIsConfigured}\" ({correlationId})");
			
			if (extensionPoint != ExtensionPoints.None)
			{
				throw new InvalidOperationException("Method “TryGetDishPrinter” cannot be called using operation service of notification event handler, use default operation service.");
			}
			
			Brarovo.CashServer.Services.Data.IRestaurantSection sectionSource = section != null ? GetRestaurantSectionSource(section) : null;
			
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling TryGetDishPrinter operation", plugin.Name);
				var ret = new Data.Projector().CreateFrom(PrinterService.TryGetDishPrinter(sectionSource, checkIsConfigured));
				Log.Trace($"End method TryGetDishPrinter from plugin “{plugin.Name}” with {ret} ({correlationId})");
				return ret;
			}
		}

		/// <summary>
		/// Prints a document on a printer queue reference and returns PrinterService's boolean
		/// result. This member has no extension-point guard and no licence check, so it runs
		/// whatever extensionPoint is.
		/// </summary>
		bool IOperationServiceInternal.Print(IPrinterQueueRef printer, Api.Data.Print.Document document, bool checkIsCompleted)
		{
			var correlationId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("Print", new()
			{
				{"ApiVersion", "V10Preview2"},
				{"Plugin.name", plugin.Name},
				{"Plugin.version", plugin.Version},
			});
			Log.Trace($"Start method Print from plugin “{plugin.Name}” with argument(s) printer=\"{printer?.Id}\" document=\"{document}\" checkIsCompleted=\"{checkIsCompleted}\" ({correlationId})");
			
			if (printer == null)
			{
				throw new ArgumentNullException("printer");
			}
			if (document == null)
			{
				throw new ArgumentNullException("document");
			}
			
			// The queue reference is turned into the PrinterInfo that PrinterService.Print
			// expects. This happens after both null checks and before the scope opens.
			Api.Print.PrinterInfo printerSource = GetPrinterQueueRefSource(printer);
			
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling Print operation", plugin.Name);
				// checkIsCompleted is passed through unchanged, and the returned bool becomes this
				// method's result.
				var ret = PrinterService.Print(printerSource, document, checkIsCompleted);
				Log.Trace($"End method Print from plugin “{plugin.Name}” with {ret} ({correlationId})");
				return ret;
			}
		}

		/// <summary>
		/// Prints on a printing device. Unlike the queue overload, the API printer object is passed
		/// directly to PrintOnPrintingDevice with no conversion step. There is also no
		/// extension-point or licence check.
		/// </summary>
		bool IOperationServiceInternal.Print(IPrintingDeviceInfo printer, IxteMex.Api.Data.Print.Document document)
		{
			var correlationId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("Print", new()
			{
				{"ApiVersion", "V10Preview2"},
				{"Plugin.name", plugin.Name},
				{"Plugin.version", plugin.Version},
			});
			Log.Trace($"Start method Print from plugin “{plugin.Name}” with argument(s) printer=\"{printer?.Id}\" document=\"{document}\" ({correlationId})");
			
			if (printer == null)
			{
				throw new ArgumentNullException("printer");
			}
			if (document == null)
			{
				throw new ArgumentNullException("document");
			}
			
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling Print operation", plugin.Name);
				// The result of PrintOnPrintingDevice is returned as is, after the End trace
				// records it.
				var ret = PrintOnPrintingDevice(printer, document);
				Log.Trace($"End method Print from plugin “{plugin.Name}” with {ret} ({correlationId})");
				return ret;
			}
		}

		#endregion
	}
}
