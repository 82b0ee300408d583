extern alias IxteMexApiV8;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework;
using Brarovo.Framework.Services;
using IxteMexApiV8::IxteMex.Api.Data.Assortment;
using IxteMexApiV8::IxteMex.Api.Data.Common;
using IxteMexApiV8::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.Extensions;
using IxteMex.Api.Data;
using IxteMexApiV8::IxteMex.Api.Data.Security;
using Brarovo.Framework.Data;
using IxteMexApiV8::IxteMex.Api.Data.Organization;
using IxteMexApiV8::IxteMex.Api.Data.Organization.Sections;
using Pair = System.Collections.Generic.KeyValuePair<IxteMexApiV8::IxteMex.Api.Data.Assortment.ProductAndSize, decimal>;
using IxteMexApiV8::IxteMex.Api.Data.Orders;
using Brarovo.CashServer.Services;
using Brarovo.Framework.Attributes.JetBrains;

namespace IxteMex.Api.V8
{
	using IxteMexApiV8::IxteMex.Api;
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
        #region Old facade api implementation

#if REPEAT_OF_OperationServiceInternal_CheckStopListProductsSellingRestrictions // a repeat: OperationServiceInternal.CheckStopListProductsSellingRestrictions is built in OperationServiceInternal.OrganizationSources.cs
		/// <summary>
		/// Checks each requested product amount against the stop list. It returns the overdrafts
		/// (how far each request exceeds what remains) together with whether selling is
		/// unrestricted, blocked, or allowed only for a user with menu-editing permission. An empty
		/// request passes validation and yields Unrestricted with no overdrafts.
		/// </summary>
		private ProductsSellingRestrictions CheckStopListProductsSellingRestrictions([NotNull] Brarovo.CashServer.Services.Data.IUser user, [NotNull] Dictionary<ProductAndSize, decimal> productsAndAmount)
		{
		    // Amounts must lie in the range 0.001 to 999.999 inclusive. Zero and negative amounts
		    // are rejected here, which keeps a negative request from masking an overdraft further
		    // down.
		    List<Pair> wrongProductsAmount =
				productsAndAmount.Where(p => p.Value < 0.001M || p.Value > 999.999M).ToList();

			if (wrongProductsAmount.Count > 0)
			{
				// Only the first out-of-range entry is reported, and its order follows the
				// dictionary enumeration. Resolving the product can itself throw
				// EntityNotFoundException before the range error is raised.
				var product = GetProductSource(wrongProductsAmount[0].Key.Product);

				if (wrongProductsAmount[0].Key.ProductSize != null)
				{
					var productSize = GetProductSizeSource(wrongProductsAmount[0].Key.ProductSize);
					throw new ConstraintViolationException("Invalid product '{0}' ({1}) amount '{2}' with size '{3}' ({4}). Amount must be between {5} and {6}.",
							product.Name,
							product.Id,
							wrongProductsAmount[0].Value,
							productSize.Name,
							productSize.Id,
							0.001M,
							999.999M);
				}

				throw new ConstraintViolationException("Invalid product '{0}' ({1}) amount '{2}'. Amount must be between {3} and {4}.",
						product.Name,
						product.Id,
						wrongProductsAmount[0].Value,
						0.001M,
						999.999M);
			}

			var productsInfo = productsAndAmount
				.Select(pair =>
			    {
					var productAndSize = pair.Key;
					var requestedAmount = pair.Value;

					// The product-wide stop-list amount is looked up for every entry, sized or
					// not, because a sized entry falls back to it when the size itself has no
					// overdraft. A null amount is taken to mean the product is not limited, and
					// then no overdraft is computed.
					var productAmountOnStopList = Services.StopList.GetAmount(this.GetProductSource(pair.Key.Product), null);
			        // Overdraft is the requested amount minus what remains on the stop list. For
			        // example, a request of 3 with 1 left gives 2. A zero or negative result means
			        // the amount still fits and is later dropped.
			        decimal? overdraftCommon = productAmountOnStopList.HasValue
			                                       ? (decimal?) (requestedAmount - productAmountOnStopList.Value)
			                                       : null;

			        decimal? overdraftSized;
			        if (pair.Key.ProductSize != null)
			        {
			            requestedAmount = pair.Value;

			            // When the size has no stop-list entry of its own, overdraftSized stays
			            // null. The comparison with 0 then counts as false, and the product-wide
			            // value is used.
			            productAmountOnStopList = Services.StopList.GetAmount(this.GetProductSource(pair.Key.Product), this.GetProductSizeSource(pair.Key.ProductSize));
			            overdraftSized = productAmountOnStopList.HasValue ? (decimal?) (requestedAmount - productAmountOnStopList.Value) : null;
			        }
			        else
			        {
			            overdraftSized = null;
			        }

			        return new
			                   {
			                       productAndSize = productAndSize,
			                       overdraftCommon = overdraftCommon,
			                       overdraftSized = overdraftSized
			                   };
			    }).ToList();

		    var overdrafts = new Dictionary<ProductAndSize, decimal>();
		    foreach (var productInfo in productsInfo)
		    {
		        // A sized overdraft takes precedence over the product-wide one, so each requested
		        // entry adds at most one key. For example, a request of 5 against 3 left for the
		        // size and 4 left for the product gives overdraftSized 2 under the sized key, and
		        // overdraftCommon is ignored.
		        if (productInfo.overdraftSized > 0)
		        {
		            overdrafts[productInfo.productAndSize] = productInfo.overdraftSized.Value;
		        }
		        else if (productInfo.overdraftCommon > 0)
		        {
		            // The product-wide overdraft is keyed by the product with a null size, so
		            // several sizes of one product that all fall back here overwrite the same key,
		            // and the last one enumerated wins.
		            overdrafts[new ProductAndSize(productInfo.productAndSize.Product, productSize:null)] = productInfo.overdraftCommon.Value;
		        }
		    }

		    return new ProductsSellingRestrictions(GetSellingPossibility(overdrafts, user), overdrafts);
		}
#endif

#if REPEAT_OF_OperationServiceInternal_GetSellingPossibility // a repeat: OperationServiceInternal.GetSellingPossibility is built in OperationServiceInternal.OrganizationSources.cs
		/// <summary>
		/// With no overdrafts, selling is unrestricted whatever the user's rights. Otherwise the
		/// result depends only on CAN_EDIT_MENU, and the size of the overdraft plays no part.
		/// </summary>
		private static ProductsSellingPossibility GetSellingPossibility(Dictionary<ProductAndSize, decimal> overdrafts, Brarovo.CashServer.Services.Data.IUser user)
		{
	        if (overdrafts.Count <= 0)
	            return ProductsSellingPossibility.Unrestricted;

            if (!user.Allowed(Permission.CAN_EDIT_MENU))
                return ProductsSellingPossibility.NotEnoughPermissions;

            return ProductsSellingPossibility.RestrictableByPermissions;
	    }
#endif

#if REPEAT_OF_OperationServiceInternal_GetUserSource // a repeat: OperationServiceInternal.GetUserSource is built in OperationServiceInternal.PermissionsAndButtons.cs
		/// <summary>
		/// Resolves a plugin-facing user to the cash server record by Id. It throws
		/// EntityNotFoundException when no record exists, whereas the TryGet variant returns null
		/// instead. Every Get/TryGet pair below follows the same rule, and a null argument always
		/// throws ArgumentNullException.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.IUser GetUserSource([NotNull] IxteMexApiV8::IxteMex.Api.Data.Security.IUser user)
		{
			if (user == null) throw new ArgumentNullException("user");

			var userSource = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IUser>(user.Id);
			if (userSource == null) throw new EntityNotFoundException(user.Id, typeof(IxteMexApiV8::IxteMex.Api.Data.Security.IUser));

			return userSource;
		}
#endif

#if REPEAT_OF_OperationServiceInternal_TryGetUserSource // a repeat: OperationServiceInternal.TryGetUserSource is built in OperationServiceInternal.OrganizationSources.cs
		internal Brarovo.CashServer.Services.Data.IUser TryGetUserSource([NotNull] IxteMexApiV8::IxteMex.Api.Data.Security.IUser user)
		{
			if (user == null) throw new ArgumentNullException("user");

			return ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IUser>(user.Id);
		}
#endif

#if REPEAT_OF_OperationServiceInternal_GetRoleSource // a repeat: OperationServiceInternal.GetRoleSource is built in OperationServiceInternal.PermissionsAndButtons.cs
		internal Brarovo.CashServer.Services.Data.IRole GetRoleSource([NotNull] IxteMexApiV8::IxteMex.Api.Data.Security.IRole role)
		{
			if (role == null) throw new ArgumentNullException("role");

			var roleSource = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IRole>(role.Id);
			if (roleSource == null) throw new EntityNotFoundException(role.Id, typeof(IxteMexApiV8::IxteMex.Api.Data.Security.IRole));

			return roleSource;
		}
#endif

#if REPEAT_OF_OperationServiceInternal_TryGetRoleSource // a repeat: OperationServiceInternal.TryGetRoleSource is built in OperationServiceInternal.OrganizationSources.cs
		internal Brarovo.CashServer.Services.Data.IRole TryGetRoleSource([NotNull] IxteMexApiV8::IxteMex.Api.Data.Security.IRole role)
		{
			if (role == null) throw new ArgumentNullException("role");

			return ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IRole>(role.Id);
		}
#endif

#if REPEAT_OF_OperationServiceInternal_GetTableSource // a repeat: OperationServiceInternal.GetTableSource is built in OperationServiceInternal.OrganizationSources.cs
		internal Brarovo.CashServer.Services.Data.ITable GetTableSource([NotNull] IxteMexApiV8::IxteMex.Api.Data.Organization.Sections.ITable table)
		{
			if (table == null) throw new ArgumentNullException("table");

			var tableSource = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ITable>(table.Id);
			if (tableSource == null) throw new EntityNotFoundException(table.Id, typeof(IxteMexApiV8::IxteMex.Api.Data.Organization.Sections.ITable));

			return tableSource;
		}
#endif

#if REPEAT_OF_OperationServiceInternal_TryGetTableSource // a repeat: OperationServiceInternal.TryGetTableSource is built in OperationServiceInternal.OrganizationSources.cs
		internal Brarovo.CashServer.Services.Data.ITable TryGetTableSource([NotNull] IxteMexApiV8::IxteMex.Api.Data.Organization.Sections.ITable table)
		{
			if (table == null) throw new ArgumentNullException("table");

			return ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ITable>(table.Id);
		}
#endif

#if REPEAT_OF_OperationServiceInternal_GetRestaurantSectionSource // a repeat: OperationServiceInternal.GetRestaurantSectionSource is built in OperationServiceInternal.PrintersAndPastOrders.cs
		internal Brarovo.CashServer.Services.Data.IRestaurantSection GetRestaurantSectionSource([NotNull] IxteMexApiV8::IxteMex.Api.Data.Organization.Sections.IRestaurantSection restaurantSection)
		{
			if (restaurantSection == null) throw new ArgumentNullException("restaurantSection");

			var restaurantSectionSource = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IRestaurantSection>(restaurantSection.Id);
			if (restaurantSectionSource == null) throw new EntityNotFoundException(restaurantSection.Id, typeof(IxteMexApiV8::IxteMex.Api.Data.Organization.Sections.IRestaurantSection));

			return restaurantSectionSource;
		}
#endif

#if REPEAT_OF_OperationServiceInternal_TryGetRestaurantSectionSource // a repeat: OperationServiceInternal.TryGetRestaurantSectionSource is built in OperationServiceInternal.OrganizationSources.cs
		internal Brarovo.CashServer.Services.Data.IRestaurantSection TryGetRestaurantSectionSource([NotNull] IxteMexApiV8::IxteMex.Api.Data.Organization.Sections.IRestaurantSection restaurantSection)
		{
			if (restaurantSection == null) throw new ArgumentNullException("restaurantSection");

			return ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IRestaurantSection>(restaurantSection.Id);
		}
#endif

#if REPEAT_OF_OperationServiceInternal_GetTerminalsGroupSource // a repeat: OperationServiceInternal.GetTerminalsGroupSource is built in OperationServiceInternal.OrganizationSources.cs
		internal Brarovo.CashServer.Services.Data.IGroup GetTerminalsGroupSource([NotNull] IxteMexApiV8::IxteMex.Api.Data.Organization.ITerminalsGroup terminalsGroup)
		{
			if (terminalsGroup == null) throw new ArgumentNullException("terminalsGroup");

			var terminalsGroupSource = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IGroup>(terminalsGroup.Id);
			if (terminalsGroupSource == null) throw new EntityNotFoundException(terminalsGroup.Id, typeof(IxteMexApiV8::IxteMex.Api.Data.Organization.ITerminalsGroup));

			return terminalsGroupSource;
		}
#endif

#if REPEAT_OF_OperationServiceInternal_TryGetTerminalsGroupSource // a repeat: OperationServiceInternal.TryGetTerminalsGroupSource is built in OperationServiceInternal.OrganizationSources.cs
		internal Brarovo.CashServer.Services.Data.IGroup TryGetTerminalsGroupSource([NotNull] IxteMexApiV8::IxteMex.Api.Data.Organization.ITerminalsGroup terminalsGroup)
		{
			if (terminalsGroup == null) throw new ArgumentNullException("terminalsGroup");

			return ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IGroup>(terminalsGroup.Id);
		}
#endif

#if REPEAT_OF_OperationServiceInternal_GetTerminalSource // a repeat: OperationServiceInternal.GetTerminalSource is built in OperationServiceInternal.PrintersAndPastOrders.cs
		internal Brarovo.CashServer.Services.Data.ITerminal GetTerminalSource([NotNull] IxteMexApiV8::IxteMex.Api.Data.Organization.ITerminal terminal)
		{
			if (terminal == null) throw new ArgumentNullException("terminal");

			var terminalSource = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ITerminal>(terminal.Id);
			if (terminalSource == null) throw new EntityNotFoundException(terminal.Id, typeof(IxteMexApiV8::IxteMex.Api.Data.Organization.ITerminal));

			return terminalSource;
		}
#endif

#if REPEAT_OF_OperationServiceInternal_TryGetTerminalSource // a repeat: OperationServiceInternal.TryGetTerminalSource is built in OperationServiceInternal.OrganizationSources.cs
		internal Brarovo.CashServer.Services.Data.ITerminal TryGetTerminalSource([NotNull] IxteMexApiV8::IxteMex.Api.Data.Organization.ITerminal terminal)
		{
			if (terminal == null) throw new ArgumentNullException("terminal");

			return ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ITerminal>(terminal.Id);
		}
#endif

#if REPEAT_OF_OperationServiceInternal_GetConceptionSource // a repeat: OperationServiceInternal.GetConceptionSource is built in OperationServiceInternal.OrganizationSources.cs
		internal Brarovo.CashServer.Services.Data.IConception GetConceptionSource([NotNull] IxteMexApiV8::IxteMex.Api.Data.Organization.IConception conception)
		{
			if (conception == null) throw new ArgumentNullException("conception");

			var conceptionSource = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IConception>(conception.Id);
			if (conceptionSource == null) throw new EntityNotFoundException(conception.Id, typeof(IxteMexApiV8::IxteMex.Api.Data.Organization.IConception));

			return conceptionSource;
		}
#endif

		internal Brarovo.CashServer.Services.Data.IConception TryGetConceptionSource([NotNull] IxteMexApiV8::IxteMex.Api.Data.Organization.IConception conception)
		{
			if (conception == null) throw new ArgumentNullException("conception");

			return ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IConception>(conception.Id);
		}

		internal Brarovo.CashServer.Services.Data.IPointOfSale GetPointOfSaleSource([NotNull] IxteMexApiV8::IxteMex.Api.Data.Organization.IPointOfSale pointOfSale)
		{
			if (pointOfSale == null) throw new ArgumentNullException("pointOfSale");

			var pointOfSaleSource = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IPointOfSale>(pointOfSale.Id);
			if (pointOfSaleSource == null) throw new EntityNotFoundException(pointOfSale.Id, typeof(IxteMexApiV8::IxteMex.Api.Data.Organization.IPointOfSale));

			return pointOfSaleSource;
		}

		internal Brarovo.CashServer.Services.Data.IPointOfSale TryGetPointOfSaleSource([NotNull] IxteMexApiV8::IxteMex.Api.Data.Organization.IPointOfSale pointOfSale)
		{
			if (pointOfSale == null) throw new ArgumentNullException("pointOfSale");

			return ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IPointOfSale>(pointOfSale.Id);
		}

		internal Brarovo.CashServer.Services.Data.IOrderType GetOrderTypeSource([NotNull] IxteMexApiV8::IxteMex.Api.Data.Organization.IOrderType orderType)
		{
			if (orderType == null) throw new ArgumentNullException("orderType");

			var orderTypeSource = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IOrderType>(orderType.Id);
			if (orderTypeSource == null) throw new EntityNotFoundException(orderType.Id, typeof(IxteMexApiV8::IxteMex.Api.Data.Organization.IOrderType));

			return orderTypeSource;
		}

		internal Brarovo.CashServer.Services.Data.IOrderType TryGetOrderTypeSource([NotNull] IxteMexApiV8::IxteMex.Api.Data.Organization.IOrderType orderType)
		{
			if (orderType == null) throw new ArgumentNullException("orderType");

			return ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IOrderType>(orderType.Id);
		}

		internal Brarovo.CashServer.Services.Data.IProduct GetProductSource([NotNull] IxteMexApiV8::IxteMex.Api.Data.Assortment.IProduct product)
		{
			if (product == null) throw new ArgumentNullException("product");

			var productSource = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProduct>(product.Id);
			if (productSource == null) throw new EntityNotFoundException(product.Id, typeof(IxteMexApiV8::IxteMex.Api.Data.Assortment.IProduct));

			return productSource;
		}

		internal Brarovo.CashServer.Services.Data.IProduct TryGetProductSource([NotNull] IxteMexApiV8::IxteMex.Api.Data.Assortment.IProduct product)
		{
			if (product == null) throw new ArgumentNullException("product");

			return ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProduct>(product.Id);
		}

		internal Brarovo.CashServer.Services.Data.IProductGroup GetProductGroupSource([NotNull] IxteMexApiV8::IxteMex.Api.Data.Assortment.IProductGroup productGroup)
		{
			if (productGroup == null) throw new ArgumentNullException("productGroup");

			var productGroupSource = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductGroup>(productGroup.Id);
			if (productGroupSource == null) throw new EntityNotFoundException(productGroup.Id, typeof(IxteMexApiV8::IxteMex.Api.Data.Assortment.IProductGroup));

			return productGroupSource;
		}

		internal Brarovo.CashServer.Services.Data.IProductGroup TryGetProductGroupSource([NotNull] IxteMexApiV8::IxteMex.Api.Data.Assortment.IProductGroup productGroup)
		{
			if (productGroup == null) throw new ArgumentNullException("productGroup");

			return ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductGroup>(productGroup.Id);
		}

		internal Brarovo.CashServer.Services.Data.IProductCategory GetProductCategorySource([NotNull] IxteMexApiV8::IxteMex.Api.Data.Assortment.IProductCategory productCategory)
		{
			if (productCategory == null) throw new ArgumentNullException("productCategory");

			var productCategorySource = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductCategory>(productCategory.Id);
			if (productCategorySource == null) throw new EntityNotFoundException(productCategory.Id, typeof(IxteMexApiV8::IxteMex.Api.Data.Assortment.IProductCategory));

			return productCategorySource;
		}

		internal Brarovo.CashServer.Services.Data.IProductCategory TryGetProductCategorySource([NotNull] IxteMexApiV8::IxteMex.Api.Data.Assortment.IProductCategory productCategory)
		{
			if (productCategory == null) throw new ArgumentNullException("productCategory");

			return ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductCategory>(productCategory.Id);
		}

		internal Brarovo.CashServer.Services.Data.IProductItemCategory GetProductItemCategorySource([NotNull] IxteMexApiV8::IxteMex.Api.Data.Assortment.IProductItemCategory productItemCategory)
		{
			if (productItemCategory == null) throw new ArgumentNullException("productItemCategory");

			var productItemCategorySource = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductItemCategory>(productItemCategory.Id);
			if (productItemCategorySource == null) throw new EntityNotFoundException(productItemCategory.Id, typeof(IxteMexApiV8::IxteMex.Api.Data.Assortment.IProductItemCategory));

			return productItemCategorySource;
		}

		internal Brarovo.CashServer.Services.Data.IProductItemCategory TryGetProductItemCategorySource([NotNull] IxteMexApiV8::IxteMex.Api.Data.Assortment.IProductItemCategory productItemCategory)
		{
			if (productItemCategory == null) throw new ArgumentNullException("productItemCategory");

			return ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductItemCategory>(productItemCategory.Id);
		}

		internal Brarovo.CashServer.Services.Data.IProductScale GetProductScaleSource([NotNull] IxteMexApiV8::IxteMex.Api.Data.Assortment.IProductScale productScale)
		{
			if (productScale == null) throw new ArgumentNullException("productScale");

			var productScaleSource = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductScale>(productScale.Id);
			if (productScaleSource == null) throw new EntityNotFoundException(productScale.Id, typeof(IxteMexApiV8::IxteMex.Api.Data.Assortment.IProductScale));

			return productScaleSource;
		}

		internal Brarovo.CashServer.Services.Data.IProductScale TryGetProductScaleSource([NotNull] IxteMexApiV8::IxteMex.Api.Data.Assortment.IProductScale productScale)
		{
			if (productScale == null) throw new ArgumentNullException("productScale");

			return ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductScale>(productScale.Id);
		}

		internal Brarovo.CashServer.Services.Data.IProductSize GetProductSizeSource([NotNull] IxteMexApiV8::IxteMex.Api.Data.Assortment.IProductSize productSize)
		{
			if (productSize == null) throw new ArgumentNullException("productSize");

			var productSizeSource = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductSize>(productSize.Id);
			if (productSizeSource == null) throw new EntityNotFoundException(productSize.Id, typeof(IxteMexApiV8::IxteMex.Api.Data.Assortment.IProductSize));

			return productSizeSource;
		}

		internal Brarovo.CashServer.Services.Data.IProductSize TryGetProductSizeSource([NotNull] IxteMexApiV8::IxteMex.Api.Data.Assortment.IProductSize productSize)
		{
			if (productSize == null) throw new ArgumentNullException("productSize");

			return ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductSize>(productSize.Id);
		}

		internal Brarovo.CashServer.Services.Data.IProductTag GetProductTagSource([NotNull] IxteMexApiV8::IxteMex.Api.Data.Assortment.IProductTag productTag)
		{
			if (productTag == null) throw new ArgumentNullException("productTag");

			var productTagSource = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductTag>(productTag.Id);
			if (productTagSource == null) throw new EntityNotFoundException(productTag.Id, typeof(IxteMexApiV8::IxteMex.Api.Data.Assortment.IProductTag));

			return productTagSource;
		}

#if REPEAT_OF_OperationServiceInternal_TryGetProductTagSource // a repeat: OperationServiceInternal.TryGetProductTagSource is built in OperationServiceInternal.OrderSources.cs
		internal Brarovo.CashServer.Services.Data.IProductTag TryGetProductTagSource([NotNull] IxteMexApiV8::IxteMex.Api.Data.Assortment.IProductTag productTag)
		{
			if (productTag == null) throw new ArgumentNullException("productTag");

			return ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductTag>(productTag.Id);
		}
#endif

#if REPEAT_OF_OperationServiceInternal_GetProductTagGroupSource // a repeat: OperationServiceInternal.GetProductTagGroupSource is built in OperationServiceInternal.OrderSources.cs
		internal Brarovo.CashServer.Services.Data.IProductTagGroup GetProductTagGroupSource([NotNull] IxteMexApiV8::IxteMex.Api.Data.Assortment.IProductTagGroup productTagGroup)
		{
			if (productTagGroup == null) throw new ArgumentNullException("productTagGroup");

			var productTagGroupSource = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductTagGroup>(productTagGroup.Id);
			if (productTagGroupSource == null) throw new EntityNotFoundException(productTagGroup.Id, typeof(IxteMexApiV8::IxteMex.Api.Data.Assortment.IProductTagGroup));

			return productTagGroupSource;
		}
#endif

#if REPEAT_OF_OperationServiceInternal_TryGetProductTagGroupSource // a repeat: OperationServiceInternal.TryGetProductTagGroupSource is built in OperationServiceInternal.OrderSources.cs
		internal Brarovo.CashServer.Services.Data.IProductTagGroup TryGetProductTagGroupSource([NotNull] IxteMexApiV8::IxteMex.Api.Data.Assortment.IProductTagGroup productTagGroup)
		{
			if (productTagGroup == null) throw new ArgumentNullException("productTagGroup");

			return ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductTagGroup>(productTagGroup.Id);
		}
#endif

#if REPEAT_OF_OperationServiceInternal_GetCompoundItemTemplateSource // a repeat: OperationServiceInternal.GetCompoundItemTemplateSource is built in OperationServiceInternal.OrderSources.cs
        /// <summary>
        /// Compound item templates are stored on the server as IModifierSchema records, so the
        /// lookup uses that type. The not-found error still names ICompoundItemTemplate, which is
        /// the type the plugin passed in.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IModifierSchema GetCompoundItemTemplateSource([NotNull] IxteMexApiV8::IxteMex.Api.Data.Assortment.ICompoundItemTemplate compoundItemTemplate)
		{
			if (compoundItemTemplate == null) throw new ArgumentNullException("compoundItemTemplate");

            var compoundItemTemplateSource = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IModifierSchema>(compoundItemTemplate.Id);
            if (compoundItemTemplateSource == null) throw new EntityNotFoundException(compoundItemTemplate.Id, typeof(IxteMexApiV8::IxteMex.Api.Data.Assortment.ICompoundItemTemplate));

		    return compoundItemTemplateSource;
		}
#endif

#if REPEAT_OF_OperationServiceInternal_TryGetCompoundItemTemplateSource // a repeat: OperationServiceInternal.TryGetCompoundItemTemplateSource is built in OperationServiceInternal.OrderSources.cs
        internal Brarovo.CashServer.Services.Data.IModifierSchema TryGetCompoundItemTemplateSource([NotNull] IxteMexApiV8::IxteMex.Api.Data.Assortment.ICompoundItemTemplate compoundItemTemplate)
		{
			if (compoundItemTemplate == null) throw new ArgumentNullException("compoundItemTemplate");

			return ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IModifierSchema>(compoundItemTemplate.Id);
		}
#endif

#if REPEAT_OF_OperationServiceInternal_GetRemovalTypeSource // a repeat: OperationServiceInternal.GetRemovalTypeSource is built in OperationServiceInternal.PrintersAndPastOrders.cs
		internal Brarovo.CashServer.Services.Data.IRemovalType GetRemovalTypeSource([NotNull] IxteMexApiV8::IxteMex.Api.Data.Orders.IRemovalType removalType)
		{
			if (removalType == null) throw new ArgumentNullException("removalType");

			var removalTypeSource = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IRemovalType>(removalType.Id);
			if (removalTypeSource == null) throw new EntityNotFoundException(removalType.Id, typeof(IxteMexApiV8::IxteMex.Api.Data.Orders.IRemovalType));

			return removalTypeSource;
		}
#endif

#if REPEAT_OF_OperationServiceInternal_TryGetRemovalTypeSource // a repeat: OperationServiceInternal.TryGetRemovalTypeSource is built in OperationServiceInternal.OrderSources.cs
		internal Brarovo.CashServer.Services.Data.IRemovalType TryGetRemovalTypeSource([NotNull] IxteMexApiV8::IxteMex.Api.Data.Orders.IRemovalType removalType)
		{
			if (removalType == null) throw new ArgumentNullException("removalType");

			return ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IRemovalType>(removalType.Id);
		}
#endif

#if REPEAT_OF_OperationServiceInternal_GetOrderSource // a repeat: OperationServiceInternal.GetOrderSource is built in OperationServiceInternal.RegistrationsAndPreliminaryOrders.cs
		/// <summary>
		/// Orders are looked up in FrontEntities rather than ServerEntities, unlike every other
		/// entity in this class.
		/// </summary>
		internal Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity GetOrderSource([NotNull] IxteMexApiV8::IxteMex.Api.Data.Orders.IOrder order)
		{
			if (order == null) throw new ArgumentNullException("order");

			var orderSource = ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity>(order.Id);
			if (orderSource == null) throw new EntityNotFoundException(order.Id, typeof(IxteMexApiV8::IxteMex.Api.Data.Orders.IOrder));

			return orderSource;
		}
#endif

#if REPEAT_OF_OperationServiceInternal_TryGetOrderSource // a repeat: OperationServiceInternal.TryGetOrderSource is built in OperationServiceInternal.OrderSources.cs
		internal Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity TryGetOrderSource([NotNull] IxteMexApiV8::IxteMex.Api.Data.Orders.IOrder order)
		{
			if (order == null) throw new ArgumentNullException("order");

			return ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity>(order.Id);
		}
#endif

        #endregion
	}
}
