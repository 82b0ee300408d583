/*
 * Exposes the V10Preview2 stop-list, price and menu-inclusion operations on the operation service.
 * Each is an explicit interface implementation that wraps a class member of the same name. Every
 * wrapper runs the same sequence: read the trace flag, record a tagged metric (API version, plugin
 * name, plugin version), trace the start, validate arguments, map any API-side product, size,
 * price category or section to its cash-server counterpart, then call the inner member while
 * holding the read lock returned by PreventDisposing. Methods that take credentials resolve them
 * to a user inside that lock. GetStopListProductsRemainingAmounts,
 * IsStopListProductSellingRestricted, GetPrice and GetIncludedInMenu take no credentials and
 * resolve no user.
 */
extern alias IxteMexApiV10;
extern alias IxteMexApiV10Preview2;
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using Brarovo.CashServer.Services.Data;
using IxteMexApiV10::IxteMex.Api.Data.Assortment;
using IxteMexApiV10::IxteMex.Api.Data.Orders;
using IxteMexApiV10::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV10::IxteMex.Api.Data.Security;
using Brarovo.Framework.Common;
using Brarovo.Telemetry;

namespace IxteMex.Api.V10Preview2
{
    using IxteMexApiV10::IxteMex.Api;
	using IxteMexApiV10Preview2::IxteMex.Api.V10Preview2;

	internal sealed partial class OperationServiceInternal : IxteMex.Api.Extensions.DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
		/// <summary>
		/// Returns the remaining amounts keyed by product and size, exactly as the class's own
		/// parameterless member produces them. It takes no arguments, so there is nothing to
		/// validate or map before the lock.
		/// </summary>
		System.Collections.Generic.Dictionary<IxteMexApiV10::IxteMex.Api.Data.Assortment.ProductAndSize, (decimal, System.DateTime?)> IxteMexApiV10Preview2::IxteMex.Api.V10Preview2.IOperationServiceInternal.GetStopListProductsRemainingAmounts()
		{
			// The flag is read once per call and gates both the start and end traces. When Trace
			// is off, the Guid creation and all string building for those traces are skipped.
			bool isTraceEnabled = IxteMex.Api.V10Preview2.OperationServiceInternal.Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			// The call id lets a start trace be matched to its end trace in the log. With tracing
			// off it stays empty and is never written anywhere.
			string callId = isTraceEnabled ? System.Guid.NewGuid().ToString() : string.Empty;
			// The metric is recorded before any validation, so calls that later throw for a null
			// argument are still counted. A new tag dictionary is built on every call, reading the
			// plugin's Name and Version at that moment.
			Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.get_stop_list_products_remaining_amounts", new System.Collections.Generic.Dictionary<string, object>{
			{
				"brarovo.api_version",
				"V10Preview2"
			},
			{
				"brarovo.plugin.name",
				this.plugin.Name
			},
			{
				"brarovo.plugin.version",
				this.plugin.Version
			}
		});
			// The start trace comes before the lock is taken, so it is written even if the call
			// later waits for or fails to get the lock.
			if (isTraceEnabled)
			{
				Brarovo.Framework.Common.Log.ILogExtensions.Trace(IxteMex.Api.V10Preview2.OperationServiceInternal.Log, "Start method GetStopListProductsRemainingAmounts from plugin “" + this.plugin.Name + "” (" + callId + ")");
			}
			// Nothing that can throw sits between taking the read lock and entering the try. A
			// failure after this point therefore always reaches the finally block that releases
			// it.
			Brarovo.Framework.Common.ReaderWriterLockSlimExtensions.ReadLock readLock = PreventDisposing();
			try
			{
				// Explicit interface implementations can only be called through the interface
				// type. This unqualified call therefore binds to the class's own
				// GetStopListProductsRemainingAmounts member, not back to this method, so there is
				// no recursion.
				System.Collections.Generic.Dictionary<IxteMexApiV10::IxteMex.Api.Data.Assortment.ProductAndSize, (decimal, System.DateTime?)> remainingAmounts = GetStopListProductsRemainingAmounts();
				// If the inner call throws, this end trace is skipped and only the finally block
				// runs. A start trace with no matching end trace under the same call id marks a
				// call that failed.
				if (isTraceEnabled)
				{
					Brarovo.Framework.Common.Log.ILogExtensions.Trace(IxteMex.Api.V10Preview2.OperationServiceInternal.Log, $"End method GetStopListProductsRemainingAmounts from plugin “{this.plugin.Name}” with {remainingAmounts} ({callId})");
				}
				// The finally block runs after the return value has been taken, so the dictionary
				// is handed back and then the lock is released.
				return remainingAmounts;
			}
			finally
			{
				// Releasing in finally keeps the lock from being held past the call when the inner
				// member or the end trace throws.
				readLock.Dispose();
			}
		}

		/// <summary>
		/// Clears the stop list on behalf of the user resolved from the credentials. It has no
		/// product arguments, so nothing is mapped before the lock.
		/// </summary>
		void IxteMexApiV10Preview2::IxteMex.Api.V10Preview2.IOperationServiceInternal.ClearStopList(IxteMexApiV10::IxteMex.Api.Data.Security.ICredentials credentials)
		{
			bool isTraceEnabled = IxteMex.Api.V10Preview2.OperationServiceInternal.Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string callId = isTraceEnabled ? System.Guid.NewGuid().ToString() : string.Empty;
			Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.clear_stop_list", new System.Collections.Generic.Dictionary<string, object>{
			{
				"brarovo.api_version",
				"V10Preview2"
			},
			{
				"brarovo.plugin.name",
				this.plugin.Name
			},
			{
				"brarovo.plugin.version",
				this.plugin.Version
			}
		});
			if (isTraceEnabled)
			{
				Brarovo.Framework.Common.Log.ILogExtensions.Trace(IxteMex.Api.V10Preview2.OperationServiceInternal.Log, "Start method ClearStopList from plugin “" + this.plugin.Name + "” (" + callId + ")");
			}
			// This check runs after the metric and the start trace. A call with null credentials
			// is therefore counted and traced, and then throws without taking the lock.
			if (credentials == null)
			{
				throw new System.ArgumentNullException("credentials");
			}
			Brarovo.Framework.Common.ReaderWriterLockSlimExtensions.ReadLock readLock = PreventDisposing();
			try
			{
				// The user is resolved inside the lock, not before it as the product mappings are.
				// If GetUser throws, the finally block still releases the lock.
				Brarovo.CashServer.Services.Data.IUser user = GetUser(credentials);
				// This debug line is written only after the user has resolved, so a credentials
				// failure leaves no debug entry for the call.
				IxteMex.Api.V10Preview2.OperationServiceInternal.Log.DebugFormat("Plugin “{0}” is calling ClearStopList operation", this.plugin.Name);
				ClearStopList(user);
				if (isTraceEnabled)
				{
					Brarovo.Framework.Common.Log.ILogExtensions.Trace(IxteMex.Api.V10Preview2.OperationServiceInternal.Log, "End method ClearStopList from plugin “" + this.plugin.Name + "” (" + callId + ")");
				}
			}
			finally
			{
				readLock.Dispose();
			}
		}

		/// <summary>
		/// Removes one product from the stop list, optionally narrowed to a single size, for the
		/// user resolved from the credentials.
		/// </summary>
		void IxteMexApiV10Preview2::IxteMex.Api.V10Preview2.IOperationServiceInternal.RemoveProductFromStopList(IxteMexApiV10::IxteMex.Api.Data.Assortment.IProduct product, IxteMexApiV10::IxteMex.Api.Data.Assortment.IProductSize productSize, IxteMexApiV10::IxteMex.Api.Data.Security.ICredentials credentials)
		{
			bool isTraceEnabled = IxteMex.Api.V10Preview2.OperationServiceInternal.Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string callId = isTraceEnabled ? System.Guid.NewGuid().ToString() : string.Empty;
			Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.remove_product_from_stop_list", new System.Collections.Generic.Dictionary<string, object>{
			{
				"brarovo.api_version",
				"V10Preview2"
			},
			{
				"brarovo.plugin.name",
				this.plugin.Name
			},
			{
				"brarovo.plugin.version",
				this.plugin.Version
			}
		});
			if (isTraceEnabled)
			{
				// Null-conditional access keeps the start trace from throwing on null arguments. A
				// null product shows here as an empty id and is rejected just below.
				Brarovo.Framework.Common.Log.ILogExtensions.Trace(IxteMex.Api.V10Preview2.OperationServiceInternal.Log, $"Start method RemoveProductFromStopList from plugin “{this.plugin.Name}” with argument(s) product=\"{product?.Id}\" productSize=\"{productSize?.Id}\" ({callId})");
			}
			// Credentials are checked before product, so when both are null the exception names
			// credentials.
			if (credentials == null)
			{
				throw new System.ArgumentNullException("credentials");
			}
			if (product == null)
			{
				throw new System.ArgumentNullException("product");
			}
			// Product and size are mapped before the lock is taken. A failure while mapping throws
			// without acquiring the lock, so the finally block is not involved.
			Brarovo.CashServer.Services.Data.IProduct productSource = GetProductSource(product);
			// A null size is accepted and passed on as a null source; only a non-null size is
			// mapped.
			Brarovo.CashServer.Services.Data.IProductSize productSizeSource = ((productSize != null) ? GetProductSizeSource(productSize) : null);
			Brarovo.Framework.Common.ReaderWriterLockSlimExtensions.ReadLock readLock = PreventDisposing();
			try
			{
				Brarovo.CashServer.Services.Data.IUser user = GetUser(credentials);
				IxteMex.Api.V10Preview2.OperationServiceInternal.Log.DebugFormat("Plugin “{0}” is calling RemoveProductFromStopList operation", this.plugin.Name);
				// The inner member of the same name takes the cash-server user, product and size
				// rather than the API objects. This call is where the mapped values replace the
				// plugin's arguments.
				RemoveProductFromStopList(user, productSource, productSizeSource);
				if (isTraceEnabled)
				{
					Brarovo.Framework.Common.Log.ILogExtensions.Trace(IxteMex.Api.V10Preview2.OperationServiceInternal.Log, "End method RemoveProductFromStopList from plugin “" + this.plugin.Name + "” (" + callId + ")");
				}
			}
			finally
			{
				readLock.Dispose();
			}
		}

		/// <summary>
		/// Batch form of RemoveProductFromStopList. The list of product and size pairs goes to the
		/// inner member with the resolved user, without per-item mapping or checks in this method.
		/// </summary>
		void IxteMexApiV10Preview2::IxteMex.Api.V10Preview2.IOperationServiceInternal.RemoveProductsFromStopList(System.Collections.Generic.IReadOnlyList<(IxteMexApiV10::IxteMex.Api.Data.Assortment.IProduct, IxteMexApiV10::IxteMex.Api.Data.Assortment.IProductSize)> productsWithSizes, IxteMexApiV10::IxteMex.Api.Data.Security.ICredentials credentials)
		{
			bool isTraceEnabled = IxteMex.Api.V10Preview2.OperationServiceInternal.Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string callId = isTraceEnabled ? System.Guid.NewGuid().ToString() : string.Empty;
			Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.remove_products_from_stop_list", new System.Collections.Generic.Dictionary<string, object>{
			{
				"brarovo.api_version",
				"V10Preview2"
			},
			{
				"brarovo.plugin.name",
				this.plugin.Name
			},
			{
				"brarovo.plugin.version",
				this.plugin.Version
			}
		});
			if (isTraceEnabled)
			{
				// The start trace reports only the item count, not the items. For a list of three
				// pairs it reads "within 3 items"; a null list yields "within null items" and is
				// then rejected below.
				Brarovo.Framework.Common.Log.ILogExtensions.Trace(IxteMex.Api.V10Preview2.OperationServiceInternal.Log, $"Start method RemoveProductsFromStopList from plugin “{this.plugin.Name}” with argument(s) productsWithSizes within {productsWithSizes?.Count().ToString() ?? "null"} items ({callId})");
			}
			if (credentials == null)
			{
				throw new System.ArgumentNullException("credentials");
			}
			// Only a null list is rejected. An empty list passes and goes on to the inner call
			// with the resolved user.
			if (productsWithSizes == null)
			{
				throw new System.ArgumentNullException("productsWithSizes");
			}
			Brarovo.Framework.Common.ReaderWriterLockSlimExtensions.ReadLock readLock = PreventDisposing();
			try
			{
				Brarovo.CashServer.Services.Data.IUser user = GetUser(credentials);
				// No debug line precedes this batch call, unlike the single-item methods, so only
				// metrics and trace record it.
				RemoveProductsFromStopList(user, productsWithSizes);
				if (isTraceEnabled)
				{
					Brarovo.Framework.Common.Log.ILogExtensions.Trace(IxteMex.Api.V10Preview2.OperationServiceInternal.Log, "End method RemoveProductsFromStopList from plugin “" + this.plugin.Name + "” (" + callId + ")");
				}
			}
			finally
			{
				readLock.Dispose();
			}
		}

		/// <summary>
		/// Sets the remaining amount for one product on the stop list, optionally per size, for the
		/// user resolved from the credentials.
		/// </summary>
		void IxteMexApiV10Preview2::IxteMex.Api.V10Preview2.IOperationServiceInternal.SetStopListProductRemainingAmount(IxteMexApiV10::IxteMex.Api.Data.Assortment.IProduct product, IxteMexApiV10::IxteMex.Api.Data.Assortment.IProductSize productSize, decimal amount, IxteMexApiV10::IxteMex.Api.Data.Security.ICredentials credentials)
		{
			bool isTraceEnabled = IxteMex.Api.V10Preview2.OperationServiceInternal.Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string callId = isTraceEnabled ? System.Guid.NewGuid().ToString() : string.Empty;
			Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.set_stop_list_product_remaining_amount", new System.Collections.Generic.Dictionary<string, object>{
			{
				"brarovo.api_version",
				"V10Preview2"
			},
			{
				"brarovo.plugin.name",
				this.plugin.Name
			},
			{
				"brarovo.plugin.version",
				this.plugin.Version
			}
		});
			if (isTraceEnabled)
			{
				// The amount is a decimal value type, so unlike the object arguments it is printed
				// directly without null-conditional access.
				Brarovo.Framework.Common.Log.ILogExtensions.Trace(IxteMex.Api.V10Preview2.OperationServiceInternal.Log, $"Start method SetStopListProductRemainingAmount from plugin “{this.plugin.Name}” with argument(s) product=\"{product?.Id}\" productSize=\"{productSize?.Id}\" amount=\"{amount}\" ({callId})");
			}
			if (credentials == null)
			{
				throw new System.ArgumentNullException("credentials");
			}
			if (product == null)
			{
				throw new System.ArgumentNullException("product");
			}
			// Mapping happens after both null checks and before the lock, so neither a null
			// product nor a mapping failure ever takes the lock.
			Brarovo.CashServer.Services.Data.IProduct productSource = GetProductSource(product);
			Brarovo.CashServer.Services.Data.IProductSize productSizeSource = ((productSize != null) ? GetProductSizeSource(productSize) : null);
			Brarovo.Framework.Common.ReaderWriterLockSlimExtensions.ReadLock readLock = PreventDisposing();
			try
			{
				Brarovo.CashServer.Services.Data.IUser user = GetUser(credentials);
				IxteMex.Api.V10Preview2.OperationServiceInternal.Log.DebugFormat("Plugin “{0}” is calling SetStopListProductRemainingAmount operation", this.plugin.Name);
				// The amount reaches the inner member unchanged. This method makes no range check,
				// so zero or negative values are passed through as given.
				SetStopListProductRemainingAmount(user, productSource, productSizeSource, amount);
				if (isTraceEnabled)
				{
					Brarovo.Framework.Common.Log.ILogExtensions.Trace(IxteMex.Api.V10Preview2.OperationServiceInternal.Log, "End method SetStopListProductRemainingAmount from plugin “" + this.plugin.Name + "” (" + callId + ")");
				}
			}
			finally
			{
				readLock.Dispose();
			}
		}

		/// <summary>
		/// Batch form of SetStopListProductRemainingAmount, taking product, size and amount
		/// triples.
		/// </summary>
		void IxteMexApiV10Preview2::IxteMex.Api.V10Preview2.IOperationServiceInternal.SetStopListProductsRemainingAmounts(System.Collections.Generic.IReadOnlyList<(IxteMexApiV10::IxteMex.Api.Data.Assortment.IProduct, IxteMexApiV10::IxteMex.Api.Data.Assortment.IProductSize, decimal)> stopListItems, IxteMexApiV10::IxteMex.Api.Data.Security.ICredentials credentials)
		{
			bool isTraceEnabled = IxteMex.Api.V10Preview2.OperationServiceInternal.Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string callId = isTraceEnabled ? System.Guid.NewGuid().ToString() : string.Empty;
			Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.set_stop_list_products_remaining_amounts", new System.Collections.Generic.Dictionary<string, object>{
			{
				"brarovo.api_version",
				"V10Preview2"
			},
			{
				"brarovo.plugin.name",
				this.plugin.Name
			},
			{
				"brarovo.plugin.version",
				this.plugin.Version
			}
		});
			if (isTraceEnabled)
			{
				// Only the item count is traced. For example, two triples give "within 2 items",
				// and a null list gives "within null items".
				Brarovo.Framework.Common.Log.ILogExtensions.Trace(IxteMex.Api.V10Preview2.OperationServiceInternal.Log, $"Start method SetStopListProductsRemainingAmounts from plugin “{this.plugin.Name}” with argument(s) stopListItems within {stopListItems?.Count().ToString() ?? "null"} items ({callId})");
			}
			if (credentials == null)
			{
				throw new System.ArgumentNullException("credentials");
			}
			if (stopListItems == null)
			{
				throw new System.ArgumentNullException("stopListItems");
			}
			Brarovo.Framework.Common.ReaderWriterLockSlimExtensions.ReadLock readLock = PreventDisposing();
			try
			{
				Brarovo.CashServer.Services.Data.IUser user = GetUser(credentials);
				// The triples are passed unmapped, together with the user resolved inside the
				// lock. Any per-item conversion is left to the inner member.
				SetStopListProductsRemainingAmounts(user, stopListItems);
				if (isTraceEnabled)
				{
					Brarovo.Framework.Common.Log.ILogExtensions.Trace(IxteMex.Api.V10Preview2.OperationServiceInternal.Log, "End method SetStopListProductsRemainingAmounts from plugin “" + this.plugin.Name + "” (" + callId + ")");
				}
			}
			finally
			{
				readLock.Dispose();
			}
		}

		/// <summary>
		/// Adds one product to the stop list, optionally for a single size, for the user resolved
		/// from the credentials.
		/// </summary>
		void IxteMexApiV10Preview2::IxteMex.Api.V10Preview2.IOperationServiceInternal.AddProductToStopList(IxteMexApiV10::IxteMex.Api.Data.Assortment.IProduct product, IxteMexApiV10::IxteMex.Api.Data.Assortment.IProductSize productSize, IxteMexApiV10::IxteMex.Api.Data.Security.ICredentials credentials)
		{
			bool isTraceEnabled = IxteMex.Api.V10Preview2.OperationServiceInternal.Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string callId = isTraceEnabled ? System.Guid.NewGuid().ToString() : string.Empty;
			Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.add_product_to_stop_list", new System.Collections.Generic.Dictionary<string, object>{
			{
				"brarovo.api_version",
				"V10Preview2"
			},
			{
				"brarovo.plugin.name",
				this.plugin.Name
			},
			{
				"brarovo.plugin.version",
				this.plugin.Version
			}
		});
			if (isTraceEnabled)
			{
				Brarovo.Framework.Common.Log.ILogExtensions.Trace(IxteMex.Api.V10Preview2.OperationServiceInternal.Log, $"Start method AddProductToStopList from plugin “{this.plugin.Name}” with argument(s) product=\"{product?.Id}\" productSize=\"{productSize?.Id}\" ({callId})");
			}
			if (credentials == null)
			{
				throw new System.ArgumentNullException("credentials");
			}
			if (product == null)
			{
				throw new System.ArgumentNullException("product");
			}
			Brarovo.CashServer.Services.Data.IProduct productSource = GetProductSource(product);
			// As in the other single-product methods, a null size becomes a null source rather
			// than an error.
			Brarovo.CashServer.Services.Data.IProductSize productSizeSource = ((productSize != null) ? GetProductSizeSource(productSize) : null);
			Brarovo.Framework.Common.ReaderWriterLockSlimExtensions.ReadLock readLock = PreventDisposing();
			try
			{
				Brarovo.CashServer.Services.Data.IUser user = GetUser(credentials);
				IxteMex.Api.V10Preview2.OperationServiceInternal.Log.DebugFormat("Plugin “{0}” is calling AddProductToStopList operation", this.plugin.Name);
				// The inner member receives only cash-server types: the resolved user and the
				// mapped product and size sources.
				AddProductToStopList(user, productSource, productSizeSource);
				if (isTraceEnabled)
				{
					Brarovo.Framework.Common.Log.ILogExtensions.Trace(IxteMex.Api.V10Preview2.OperationServiceInternal.Log, "End method AddProductToStopList from plugin “" + this.plugin.Name + "” (" + callId + ")");
				}
			}
			finally
			{
				readLock.Dispose();
			}
		}

		/// <summary>
		/// Batch form of AddProductToStopList. The pairs go to the inner member as given, after the
		/// null checks on credentials and the list.
		/// </summary>
		void IxteMexApiV10Preview2::IxteMex.Api.V10Preview2.IOperationServiceInternal.AddProductsToStopList(System.Collections.Generic.IReadOnlyList<(IxteMexApiV10::IxteMex.Api.Data.Assortment.IProduct, IxteMexApiV10::IxteMex.Api.Data.Assortment.IProductSize)> stopListItems, IxteMexApiV10::IxteMex.Api.Data.Security.ICredentials credentials)
		{
			bool isTraceEnabled = IxteMex.Api.V10Preview2.OperationServiceInternal.Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string callId = isTraceEnabled ? System.Guid.NewGuid().ToString() : string.Empty;
			Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.add_products_to_stop_list", new System.Collections.Generic.Dictionary<string, object>{
			{
				"brarovo.api_version",
				"V10Preview2"
			},
			{
				"brarovo.plugin.name",
				this.plugin.Name
			},
			{
				"brarovo.plugin.version",
				this.plugin.Version
			}
		});
			if (isTraceEnabled)
			{
				// A null list is reported as "null" through the null-coalescing fallback before
				// the check below throws for it.
				Brarovo.Framework.Common.Log.ILogExtensions.Trace(IxteMex.Api.V10Preview2.OperationServiceInternal.Log, $"Start method AddProductsToStopList from plugin “{this.plugin.Name}” with argument(s) stopListItems within {stopListItems?.Count().ToString() ?? "null"} items ({callId})");
			}
			if (credentials == null)
			{
				throw new System.ArgumentNullException("credentials");
			}
			if (stopListItems == null)
			{
				throw new System.ArgumentNullException("stopListItems");
			}
			Brarovo.Framework.Common.ReaderWriterLockSlimExtensions.ReadLock readLock = PreventDisposing();
			try
			{
				Brarovo.CashServer.Services.Data.IUser user = GetUser(credentials);
				// Like the other batch wrappers, this writes no debug line and does no per-item
				// mapping before the inner call.
				AddProductsToStopList(user, stopListItems);
				if (isTraceEnabled)
				{
					Brarovo.Framework.Common.Log.ILogExtensions.Trace(IxteMex.Api.V10Preview2.OperationServiceInternal.Log, "End method AddProductsToStopList from plugin “" + this.plugin.Name + "” (" + callId + ")");
				}
			}
			finally
			{
				readLock.Dispose();
			}
		}

		/// <summary>
		/// Answers whether selling the product, optionally at a given size, is restricted by the
		/// stop list. It takes no credentials and resolves no user.
		/// </summary>
		bool IxteMexApiV10Preview2::IxteMex.Api.V10Preview2.IOperationServiceInternal.IsStopListProductSellingRestricted(IxteMexApiV10::IxteMex.Api.Data.Assortment.IProduct product, IxteMexApiV10::IxteMex.Api.Data.Assortment.IProductSize productSize)
		{
			bool isTraceEnabled = IxteMex.Api.V10Preview2.OperationServiceInternal.Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string callId = isTraceEnabled ? System.Guid.NewGuid().ToString() : string.Empty;
			Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.is_stop_list_product_selling_restricted", new System.Collections.Generic.Dictionary<string, object>{
			{
				"brarovo.api_version",
				"V10Preview2"
			},
			{
				"brarovo.plugin.name",
				this.plugin.Name
			},
			{
				"brarovo.plugin.version",
				this.plugin.Version
			}
		});
			if (isTraceEnabled)
			{
				Brarovo.Framework.Common.Log.ILogExtensions.Trace(IxteMex.Api.V10Preview2.OperationServiceInternal.Log, $"Start method IsStopListProductSellingRestricted from plugin “{this.plugin.Name}” with argument(s) product=\"{product?.Id}\" productSize=\"{productSize?.Id}\" ({callId})");
			}
			// Product is the only required argument; a null size is passed on as null.
			if (product == null)
			{
				throw new System.ArgumentNullException("product");
			}
			Brarovo.CashServer.Services.Data.IProduct productSource = GetProductSource(product);
			Brarovo.CashServer.Services.Data.IProductSize productSizeSource = ((productSize != null) ? GetProductSizeSource(productSize) : null);
			Brarovo.Framework.Common.ReaderWriterLockSlimExtensions.ReadLock readLock = PreventDisposing();
			try
			{
				IxteMex.Api.V10Preview2.OperationServiceInternal.Log.DebugFormat("Plugin “{0}” is calling IsStopListProductSellingRestricted operation", this.plugin.Name);
				// The lock covers the inner query and the end trace, and is released after the
				// result has been taken for return.
				bool result = IsStopListProductSellingRestricted(productSource, productSizeSource);
				if (isTraceEnabled)
				{
					Brarovo.Framework.Common.Log.ILogExtensions.Trace(IxteMex.Api.V10Preview2.OperationServiceInternal.Log, $"End method IsStopListProductSellingRestricted from plugin “{this.plugin.Name}” with {result} ({callId})");
				}
				return result;
			}
			finally
			{
				readLock.Dispose();
			}
		}

		/// <summary>
		/// Returns the price of a product at pricingTime, optionally for a size and a price
		/// category.
		/// </summary>
		decimal IxteMexApiV10Preview2::IxteMex.Api.V10Preview2.IOperationServiceInternal.GetPrice(IxteMexApiV10::IxteMex.Api.Data.Assortment.IProduct product, IxteMexApiV10::IxteMex.Api.Data.Assortment.IProductSize productSize, IxteMexApiV10::IxteMex.Api.Data.Orders.IPriceCategory priceCategory, System.DateTime pricingTime)
		{
			bool isTraceEnabled = IxteMex.Api.V10Preview2.OperationServiceInternal.Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string callId = isTraceEnabled ? System.Guid.NewGuid().ToString() : string.Empty;
			Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.get_price", new System.Collections.Generic.Dictionary<string, object>{
			{
				"brarovo.api_version",
				"V10Preview2"
			},
			{
				"brarovo.plugin.name",
				this.plugin.Name
			},
			{
				"brarovo.plugin.version",
				this.plugin.Version
			}
		});
			if (isTraceEnabled)
			{
				// pricingTime is formatted with the current culture's default DateTime format when
				// interpolated into the trace.
				Brarovo.Framework.Common.Log.ILogExtensions.Trace(IxteMex.Api.V10Preview2.OperationServiceInternal.Log, $"Start method GetPrice from plugin “{this.plugin.Name}” with argument(s) product=\"{product?.Id}\" productSize=\"{productSize?.Id}\" priceCategory=\"{priceCategory?.Id}\" pricingTime=\"{pricingTime}\" ({callId})");
			}
			Brarovo.CashServer.Services.Data.IProduct productSource = GetProductSource(product);
			Brarovo.CashServer.Services.Data.IProductSize productSizeSource = ((productSize != null) ? GetProductSizeSource(productSize) : null);
			// The price category is optional, like the size: a null category becomes a null source
			// and only a non-null one is mapped.
			Brarovo.CashServer.Services.Data.IClientPriceCategory priceCategorySource = ((priceCategory != null) ? GetPriceCategorySource(priceCategory) : null);
			Brarovo.Framework.Common.ReaderWriterLockSlimExtensions.ReadLock readLock = PreventDisposing();
			try
			{
				// The decimal comes back exactly as the inner member computed it; no rounding or
				// adjustment is applied in this wrapper.
				decimal price = GetPrice(productSource, productSizeSource, priceCategorySource, pricingTime);
				if (isTraceEnabled)
				{
					Brarovo.Framework.Common.Log.ILogExtensions.Trace(IxteMex.Api.V10Preview2.OperationServiceInternal.Log, $"End method GetPrice from plugin “{this.plugin.Name}” with {price} ({callId})");
				}
				return price;
			}
			finally
			{
				readLock.Dispose();
			}
		}

		/// <summary>
		/// Tells whether the product, optionally at a size and price category, is included in the
		/// menu of the given restaurant section at pricingTime.
		/// </summary>
		bool IxteMexApiV10Preview2::IxteMex.Api.V10Preview2.IOperationServiceInternal.GetIncludedInMenu(IxteMexApiV10::IxteMex.Api.Data.Assortment.IProduct product, IxteMexApiV10::IxteMex.Api.Data.Assortment.IProductSize productSize, IxteMexApiV10::IxteMex.Api.Data.Organization.Sections.IRestaurantSection restaurantSection, IxteMexApiV10::IxteMex.Api.Data.Orders.IPriceCategory priceCategory, System.DateTime pricingTime)
		{
			bool isTraceEnabled = IxteMex.Api.V10Preview2.OperationServiceInternal.Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string callId = isTraceEnabled ? System.Guid.NewGuid().ToString() : string.Empty;
			Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.get_included_in_menu", new System.Collections.Generic.Dictionary<string, object>{
			{
				"brarovo.api_version",
				"V10Preview2"
			},
			{
				"brarovo.plugin.name",
				this.plugin.Name
			},
			{
				"brarovo.plugin.version",
				this.plugin.Version
			}
		});
			if (isTraceEnabled)
			{
				Brarovo.Framework.Common.Log.ILogExtensions.Trace(IxteMex.Api.V10Preview2.OperationServiceInternal.Log, $"Start method GetIncludedInMenu from plugin “{this.plugin.Name}” with argument(s) product=\"{product?.Id}\" productSize=\"{productSize?.Id}\" restaurantSection=\"{restaurantSection?.Id}\" priceCategory=\"{priceCategory?.Id}\" pricingTime=\"{pricingTime}\" ({callId})");
			}
			// The restaurant section is the only argument this method checks for null. It is
			// always mapped, whereas size and price category are mapped only when present.
			if (restaurantSection == null)
			{
				throw new System.ArgumentNullException("restaurantSection");
			}
			Brarovo.CashServer.Services.Data.IProduct productSource = GetProductSource(product);
			Brarovo.CashServer.Services.Data.IProductSize productSizeSource = ((productSize != null) ? GetProductSizeSource(productSize) : null);
			// The section mapping, like the others, runs before the lock. A failure here therefore
			// throws before PreventDisposing is called.
			Brarovo.CashServer.Services.Data.IRestaurantSection restaurantSectionSource = GetRestaurantSectionSource(restaurantSection);
			Brarovo.CashServer.Services.Data.IClientPriceCategory priceCategorySource = ((priceCategory != null) ? GetPriceCategorySource(priceCategory) : null);
			Brarovo.Framework.Common.ReaderWriterLockSlimExtensions.ReadLock readLock = PreventDisposing();
			try
			{
				// All four mapped sources and the unchanged pricingTime go to the inner member,
				// whose boolean is traced and returned.
				bool result = GetIncludedInMenu(productSource, productSizeSource, restaurantSectionSource, priceCategorySource, pricingTime);
				if (isTraceEnabled)
				{
					Brarovo.Framework.Common.Log.ILogExtensions.Trace(IxteMex.Api.V10Preview2.OperationServiceInternal.Log, $"End method GetIncludedInMenu from plugin “{this.plugin.Name}” with {result} ({callId})");
				}
				return result;
			}
			finally
			{
				readLock.Dispose();
			}
		}
	}
}
