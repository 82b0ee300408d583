using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Common.Log;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V10.Data;
using IxteMex.Api.V10.Editors;

namespace IxteMex.Api.V10
{
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
		/// <summary>
		/// Puts the given products, with optional sizes, on the stop list with a zero amount. The
		/// user must hold the menu edit permission.
		/// </summary>
		private void AddProductsToStopList(Brarovo.CashServer.Services.Data.IUser user, IReadOnlyList<ValueTuple<IxteMex.Api.Data.Assortment.IProduct, IxteMex.Api.Data.Assortment.IProductSize>> stopListItems)
		{
			// Emptiness is checked before permissions, so an empty list raises ArgumentException
			// even for a user without the menu edit right.
			if (stopListItems.IsEmpty<ValueTuple<IxteMex.Api.Data.Assortment.IProduct, IxteMex.Api.Data.Assortment.IProductSize>>())
			{
				throw new ArgumentException("stopListItems cannot be empty.");
			}
			EditSessionWriter.CheckPermission(user, "add products to stop list", Permission.CAN_EDIT_MENU);
			// A null size is passed through as null, meaning the product as a whole rather than
			// one size of it.
			List<ValueTuple<Brarovo.CashServer.Services.Data.IProduct, Brarovo.CashServer.Services.Data.IProductSize, decimal>> stopListEntries = (from v in stopListItems
			select new ValueTuple<Brarovo.CashServer.Services.Data.IProduct, Brarovo.CashServer.Services.Data.IProductSize, decimal>(GetProductSource(v.Item1), (v.Item2 != null) ? GetProductSizeSource(v.Item2) : null, decimal.Zero)).ToList<ValueTuple<Brarovo.CashServer.Services.Data.IProduct, Brarovo.CashServer.Services.Data.IProductSize, decimal>>();
			// All entries are validated before the single write below, so one mismatched size
			// aborts the whole batch and nothing is stored.
			foreach (ValueTuple<Brarovo.CashServer.Services.Data.IProduct, Brarovo.CashServer.Services.Data.IProductSize, decimal> productTuple in stopListEntries)
			{
				if (!OperationServiceInternal.IsProductSizeInStopListApplicable(productTuple.Item1, productTuple.Item2))
				{
					throw new ArgumentException(string.Concat(new string[]
					{
						"Product size '",
						(productTuple.Item2 != null) ? productTuple.Item2.Name : null,
						"' not applicable to product '",
						productTuple.Item1.Name,
						"'"
					}));
				}
			}
			Services.StopList.SetProductsAmounts(stopListEntries, user);
		}

		/// <summary>
		/// Returns whether the size, or its absence, matches the product's scale. A null product
		/// throws instead of returning false.
		/// </summary>
		private static bool IsProductSizeInStopListApplicable(Brarovo.CashServer.Services.Data.IProduct product, Brarovo.CashServer.Services.Data.IProductSize productSize)
		{
			if (product == null)
			{
				throw new ArgumentNullException("product");
			}
			Brarovo.CashServer.Services.Data.IProductScale productScale = Services.Products.GetProductScale(product);
			// With no size given, a product without a scale is accepted and a product with a scale
			// is rejected. With a size given, the size's scale must be the same object as the
			// product's scale.
			return (productSize != null || productScale == null) ? ((productSize != null ? productSize.Scale : null) == productScale) : true;
		}

		/// <summary>
		/// Validates the requested amounts and computes how far each one exceeds the stop list
		/// balance. Any amount outside 0.001 to 999.999 throws ConstraintViolationException.
		/// </summary>
		private ProductsSellingRestrictions CheckStopListProductsSellingRestrictions(Brarovo.CashServer.Services.Data.IUser user, Dictionary<ProductAndSize, decimal> productsAndAmount)
		{
			// Every out-of-range entry is collected, but only the first one is reported in the
			// exception.
			List<KeyValuePair<ProductAndSize, decimal>> outOfRangeAmounts = (from p in productsAndAmount
			where p.Value < OperationServiceInternal.MinStopListOverdraft || p.Value > OperationServiceInternal.MaxStopListOverdraft
			select p).ToList<KeyValuePair<ProductAndSize, decimal>>();
			if (outOfRangeAmounts.Count > 0)
			{
				Brarovo.CashServer.Services.Data.IProduct product = GetProductSource(outOfRangeAmounts[0].Key.Product);
				if (outOfRangeAmounts[0].Key.ProductSize != null)
				{
					Brarovo.CashServer.Services.Data.IProductSize productSize = GetProductSizeSource(outOfRangeAmounts[0].Key.ProductSize);
					throw new ConstraintViolationException("Invalid product '{0}' ({1}) amount '{2}' with size '{3}' ({4}). Amount must be between {5} and {6}.", new object[]
					{
						product.Name,
						product.Id,
						outOfRangeAmounts[0].Value,
						productSize.Name,
						productSize.Id,
						OperationServiceInternal.MinStopListOverdraft,
						OperationServiceInternal.MaxStopListOverdraft
					});
				}
				throw new ConstraintViolationException("Invalid product '{0}' ({1}) amount '{2}'. Amount must be between {3} and {4}.", new object[]
				{
					product.Name,
					product.Id,
					outOfRangeAmounts[0].Value,
					OperationServiceInternal.MinStopListOverdraft,
					OperationServiceInternal.MaxStopListOverdraft
				});
			}
			// Balances are read only after every amount has passed the range check. An invalid
			// request therefore fails before any stop list lookup. The sized overdraft stays null
			// for an entry without a size, so the loop below cannot pick it.
			var subtractedAmounts = (
				from pair in productsAndAmount
				let productAndSize = pair.Key
				let amount = pair.Value
				let overdraftCommon = amount - Services.StopList.GetAmount(GetProductSource(pair.Key.Product), null)
				let overdraftSized = (pair.Key.ProductSize == null) ? default(decimal?) : amount - Services.StopList.GetAmount(GetProductSource(pair.Key.Product), GetProductSizeSource(pair.Key.ProductSize))
				select new
				{
					productAndSize,
					overdraftCommon,
					overdraftSized
				}).ToList();
			Dictionary<ProductAndSize, decimal> overdrafts = new Dictionary<ProductAndSize, decimal>();
			using (var enumerator = subtractedAmounts.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					var subtracted = enumerator.Current;
					decimal? overdraftSized = subtracted.overdraftSized;
					// A positive sized overdraft wins and is stored under the product-and-size
					// key. The common balance is consulted only when there is no size or the sized
					// balance covers the amount. For example, amount 5 against a sized balance of
					// 2 records 3 for that size.
					if (overdraftSized.GetValueOrDefault() > 0m & overdraftSized != null)
					{
						overdrafts[subtracted.productAndSize] = subtracted.overdraftSized.Value;
					}
					else
					{
						// Fallback to the product's common balance, stored under a key with a null
						// size. For example, amount 5 against a common balance of 7 gives -2, and
						// nothing is recorded. Several sizes of one product that all fall through
						// here write to the same key, so the last one processed wins.
						overdraftSized = subtracted.overdraftCommon;
						if (overdraftSized.GetValueOrDefault() > 0m & overdraftSized != null)
						{
							overdrafts[new ProductAndSize(subtracted.productAndSize.Product, null)] = subtracted.overdraftCommon.Value;
						}
					}
				}
			}
			ProductsSellingPossibility sellingPossibility = OperationServiceInternal.GetSellingPossibility(overdrafts, user);
			return new ProductsSellingRestrictions(sellingPossibility, overdrafts);
		}

		/// <summary>
		/// An empty overdraft map means selling is allowed. Otherwise the result depends only on
		/// whether the user holds the menu edit permission; the overdraft values themselves are not
		/// compared.
		/// </summary>
		private static ProductsSellingPossibility GetSellingPossibility(Dictionary<ProductAndSize, decimal> overdrafts, Brarovo.CashServer.Services.Data.IUser user)
		{
			ProductsSellingPossibility result;
			if (overdrafts.Count <= 0)
			{
				result = ProductsSellingPossibility.Allowed;
			}
			else
			{
				// Users without the permission get AllowedForPrivileged, and users with it get
				// Promotability.
				if (!user.Allowed(Permission.CAN_EDIT_MENU))
				{
					result = ProductsSellingPossibility.AllowedForPrivileged;
				}
				else
				{
					result = ProductsSellingPossibility.Promotability;
				}
			}
			return result;
		}

		// A repeat of GetChangedStopListItems: the copy in OperationServiceInternal.TerminalOrderTypeAndProductSources.cs is built.
#if REPEAT_OF_OPERATIONSERVICEINTERNAL_TERMINAL_ORDER_TYPE_AND_PRODUCT_SOURCES
		/// <summary>
		/// Converts the stop list changes since revisionFrom into API objects and passes through
		/// the revision reached. ToDictionary throws if two entries project to the same
		/// product-and-size key.
		/// </summary>
		private static ChangedStopListItemsDto GetChangedStopListItems(int revisionFrom)
		{
			ChangedStopListItems business = Services.StopList.GetChangedStopListItems(revisionFrom);
			Projector projector = new Projector();
			// An item without operation info gets a null date instead of failing.
			return new ChangedStopListItemsDto(Enumerable.ToDictionary<KeyValuePair<Brarovo.CashServer.Services.Data.FrontBalancesKey, Brarovo.CashServer.Services.Data.ChangedStopListItem>, ProductAndSize, IxteMex.Api.Data.Common.ChangedStopListItem>(business.CurrentStopListItems, (KeyValuePair<Brarovo.CashServer.Services.Data.FrontBalancesKey, Brarovo.CashServer.Services.Data.ChangedStopListItem> o) => new ProductAndSize(projector.CreateFrom(o.Key.Product), projector.CreateFrom(o.Key.ProductSize)), (KeyValuePair<Brarovo.CashServer.Services.Data.FrontBalancesKey, Brarovo.CashServer.Services.Data.ChangedStopListItem> o) => new IxteMex.Api.Data.Common.ChangedStopListItem(o.Value.Amount, (o.Value.OperationInfo != null) ? new DateTime?(o.Value.OperationInfo.Date) : null, o.Value.Revision)), Enumerable.ToDictionary<KeyValuePair<Brarovo.CashServer.Services.Data.FrontBalancesKey, Brarovo.CashServer.Services.Data.ChangedStopListItem>, ProductAndSize, IxteMex.Api.Data.Common.ChangedStopListItem>(business.DeletedStopListItems, (KeyValuePair<Brarovo.CashServer.Services.Data.FrontBalancesKey, Brarovo.CashServer.Services.Data.ChangedStopListItem> o) => new ProductAndSize(projector.CreateFrom(o.Key.Product), projector.CreateFrom(o.Key.ProductSize)), (KeyValuePair<Brarovo.CashServer.Services.Data.FrontBalancesKey, Brarovo.CashServer.Services.Data.ChangedStopListItem> o) => new IxteMex.Api.Data.Common.ChangedStopListItem(o.Value.Amount, (o.Value.OperationInfo != null) ? new DateTime?(o.Value.OperationInfo.Date) : null, o.Value.Revision)), business.RevisionTo);
		}
#endif

		/// <summary>
		/// Maps an API user to the server entity. Throws ArgumentNullException for null and
		/// EntityNotFoundException when the id is unknown.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.IUser GetUserSource(IxteMex.Api.Data.Security.IUser user)
		{
			// The operation id is generated only when trace logging is on, and it ties the start
			// and end records of one call together.
			bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string traceOperationId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			if (isTraceEnabled)
			{
				// The start record is written before the null check, so a null argument is still
				// traced, with an empty id.
				Log.Trace(string.Format("Start method GetUserSource from plugin “{0}” with user=\"{1}\" ({2})", plugin.Name, (user != null) ? new Guid?(user.Id) : null, traceOperationId));
			}
			if (user == null)
			{
				throw new ArgumentNullException("user");
			}
			Brarovo.CashServer.Services.Data.IUser userSource = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IUser>(user.Id);
			if (userSource == null)
			{
				throw new EntityNotFoundException(user.Id, typeof(IxteMex.Api.Data.Security.IUser));
			}
			if (isTraceEnabled)
			{
				Log.Trace(string.Format("End method GetUserSource from plugin “{0}” with {1} ({2})", plugin.Name, userSource, traceOperationId));
			}
			return userSource;
		}

		/// <summary>
		/// Same lookup as GetUserSource, but an unknown id returns null instead of throwing; a null
		/// argument still throws.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.IUser TryGetUserSource(IxteMex.Api.Data.Security.IUser user)
		{
			bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string traceOperationId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			if (isTraceEnabled)
			{
				Log.Trace(string.Format("Start method TryGetUserSource from plugin “{0}” with user=\"{1}\" ({2})", plugin.Name, (user != null) ? new Guid?(user.Id) : null, traceOperationId));
			}
			if (user == null)
			{
				throw new ArgumentNullException("user");
			}
			Brarovo.CashServer.Services.Data.IUser userSource = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IUser>(user.Id);
			if (isTraceEnabled)
			{
				Log.Trace(string.Format("End method TryGetUserSource from plugin “{0}” with {1} ({2})", plugin.Name, userSource, traceOperationId));
			}
			return userSource;
		}

		/// <summary>
		/// Maps an API role to the server entity. A missing role throws EntityNotFoundException.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.IRole GetRoleSource(IxteMex.Api.Data.Security.IRole role)
		{
			bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string traceOperationId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			if (isTraceEnabled)
			{
				Log.Trace(string.Format("Start method GetRoleSource from plugin “{0}” with role=\"{1}\" ({2})", plugin.Name, (role != null) ? new Guid?(role.Id) : null, traceOperationId));
			}
			if (role == null)
			{
				throw new ArgumentNullException("role");
			}
			Brarovo.CashServer.Services.Data.IRole roleSource = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IRole>(role.Id);
			if (roleSource == null)
			{
				throw new EntityNotFoundException(role.Id, typeof(IxteMex.Api.Data.Security.IRole));
			}
			if (isTraceEnabled)
			{
				Log.Trace(string.Format("End method GetRoleSource from plugin “{0}” with {1} ({2})", plugin.Name, roleSource, traceOperationId));
			}
			return roleSource;
		}

		/// <summary>
		/// Returns null for an unknown role id; only a null argument throws.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.IRole TryGetRoleSource(IxteMex.Api.Data.Security.IRole role)
		{
			bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string traceOperationId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			if (isTraceEnabled)
			{
				Log.Trace(string.Format("Start method TryGetRoleSource from plugin “{0}” with role=\"{1}\" ({2})", plugin.Name, (role != null) ? new Guid?(role.Id) : null, traceOperationId));
			}
			if (role == null)
			{
				throw new ArgumentNullException("role");
			}
			Brarovo.CashServer.Services.Data.IRole roleSource = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IRole>(role.Id);
			if (isTraceEnabled)
			{
				Log.Trace(string.Format("End method TryGetRoleSource from plugin “{0}” with {1} ({2})", plugin.Name, roleSource, traceOperationId));
			}
			return roleSource;
		}

		/// <summary>
		/// Maps an API table to the server entity. A missing table throws EntityNotFoundException.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.ITable GetTableSource(IxteMex.Api.Data.Organization.Sections.ITable table)
		{
			bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string traceOperationId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			if (isTraceEnabled)
			{
				Log.Trace(string.Format("Start method GetTableSource from plugin “{0}” with table=\"{1}\" ({2})", plugin.Name, (table != null) ? new Guid?(table.Id) : null, traceOperationId));
			}
			if (table == null)
			{
				throw new ArgumentNullException("table");
			}
			Brarovo.CashServer.Services.Data.ITable tableSource = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ITable>(table.Id);
			if (tableSource == null)
			{
				throw new EntityNotFoundException(table.Id, typeof(IxteMex.Api.Data.Organization.Sections.ITable));
			}
			if (isTraceEnabled)
			{
				Log.Trace(string.Format("End method GetTableSource from plugin “{0}” with {1} ({2})", plugin.Name, tableSource, traceOperationId));
			}
			return tableSource;
		}

		/// <summary>
		/// Returns null for an unknown table id; only a null argument throws.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.ITable TryGetTableSource(IxteMex.Api.Data.Organization.Sections.ITable table)
		{
			bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string traceOperationId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			if (isTraceEnabled)
			{
				Log.Trace(string.Format("Start method TryGetTableSource from plugin “{0}” with table=\"{1}\" ({2})", plugin.Name, (table != null) ? new Guid?(table.Id) : null, traceOperationId));
			}
			if (table == null)
			{
				throw new ArgumentNullException("table");
			}
			Brarovo.CashServer.Services.Data.ITable tableSource = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ITable>(table.Id);
			if (isTraceEnabled)
			{
				Log.Trace(string.Format("End method TryGetTableSource from plugin “{0}” with {1} ({2})", plugin.Name, tableSource, traceOperationId));
			}
			return tableSource;
		}

		/// <summary>
		/// Maps an API hall section to the server entity. A missing section throws
		/// EntityNotFoundException.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.IRestaurantSection GetRestaurantSectionSource(IxteMex.Api.Data.Organization.Sections.IRestaurantSection restaurantSection)
		{
			bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string traceOperationId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			if (isTraceEnabled)
			{
				Log.Trace(string.Format("Start method GetRestaurantSectionSource from plugin “{0}” with restaurantSection=\"{1}\" ({2})", plugin.Name, (restaurantSection != null) ? new Guid?(restaurantSection.Id) : null, traceOperationId));
			}
			if (restaurantSection == null)
			{
				throw new ArgumentNullException("restaurantSection");
			}
			Brarovo.CashServer.Services.Data.IRestaurantSection restaurantSectionSource = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IRestaurantSection>(restaurantSection.Id);
			if (restaurantSectionSource == null)
			{
				throw new EntityNotFoundException(restaurantSection.Id, typeof(IxteMex.Api.Data.Organization.Sections.IRestaurantSection));
			}
			if (isTraceEnabled)
			{
				Log.Trace(string.Format("End method GetRestaurantSectionSource from plugin “{0}” with {1} ({2})", plugin.Name, restaurantSectionSource, traceOperationId));
			}
			return restaurantSectionSource;
		}

		/// <summary>
		/// Returns null for an unknown section id; only a null argument throws.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.IRestaurantSection TryGetRestaurantSectionSource(IxteMex.Api.Data.Organization.Sections.IRestaurantSection restaurantSection)
		{
			bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string traceOperationId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			if (isTraceEnabled)
			{
				Log.Trace(string.Format("Start method TryGetRestaurantSectionSource from plugin “{0}” with restaurantSection=\"{1}\" ({2})", plugin.Name, (restaurantSection != null) ? new Guid?(restaurantSection.Id) : null, traceOperationId));
			}
			if (restaurantSection == null)
			{
				throw new ArgumentNullException("restaurantSection");
			}
			Brarovo.CashServer.Services.Data.IRestaurantSection restaurantSectionSource = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IRestaurantSection>(restaurantSection.Id);
			if (isTraceEnabled)
			{
				Log.Trace(string.Format("End method TryGetRestaurantSectionSource from plugin “{0}” with {1} ({2})", plugin.Name, restaurantSectionSource, traceOperationId));
			}
			return restaurantSectionSource;
		}

		/// <summary>
		/// A terminal group maps to the server's IGroup entity, looked up by the same id. A missing
		/// group throws EntityNotFoundException.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.IGroup GetTerminalsGroupSource(IxteMex.Api.Data.Organization.ITerminalsGroup terminalsGroup)
		{
			bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string traceOperationId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			if (isTraceEnabled)
			{
				Log.Trace(string.Format("Start method GetTerminalsGroupSource from plugin “{0}” with terminalsGroup=\"{1}\" ({2})", plugin.Name, (terminalsGroup != null) ? new Guid?(terminalsGroup.Id) : null, traceOperationId));
			}
			if (terminalsGroup == null)
			{
				throw new ArgumentNullException("terminalsGroup");
			}
			Brarovo.CashServer.Services.Data.IGroup terminalsGroupSource = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IGroup>(terminalsGroup.Id);
			if (terminalsGroupSource == null)
			{
				throw new EntityNotFoundException(terminalsGroup.Id, typeof(IxteMex.Api.Data.Organization.ITerminalsGroup));
			}
			if (isTraceEnabled)
			{
				Log.Trace(string.Format("End method GetTerminalsGroupSource from plugin “{0}” with {1} ({2})", plugin.Name, terminalsGroupSource, traceOperationId));
			}
			return terminalsGroupSource;
		}

		/// <summary>
		/// 999999 with scale 3 is 999.999, the largest amount accepted per product or size.
		/// </summary>
		private static readonly decimal MaxStopListOverdraft = new decimal(999999, 0, 0, false, 3);

		/// <summary>
		/// 1 with scale 3 is 0.001, so zero and negative amounts are rejected by the range check.
		/// </summary>
		private static readonly decimal MinStopListOverdraft = new decimal(1, 0, 0, false, 3);
	}
}
