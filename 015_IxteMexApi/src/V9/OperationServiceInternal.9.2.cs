/*
 * Read-only lookups for the V9 operation service, built the same way each time: log the call,
 * fetch entities from the cash server's entity stores or from a source object resolved from the
 * argument, turn each one into a V9 API object through a Projector, log the result and return a
 * list or single value. Methods mostly come in pairs. Get variants resolve the argument through
 * GetProductSource or GetProductGroupSource, while Try variants use the TryGet lookups and return
 * null when no source matches. Every method that takes an argument throws ArgumentNullException on
 * null before any lookup. The extern alias lets V9 data types be named next to same-named types
 * from other assemblies.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.Linq;
using IxteMex.Api.Extensions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using IxteMexApiV9::IxteMex.Api.Data.Assortment;
using IxteMexApiV9::IxteMex.Api.Data.Device;
using IxteMexApiV9::IxteMex.Api.Data.Documents;
using IxteMexApiV9::IxteMex.Api.Data.Organization.Sections;
using IxteMex.Api.V9.Data;

namespace IxteMex.Api.V9
{
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
		/// <summary>
		/// Reads every cafe session from FrontEntities through GetAll, so no deleted filter is
		/// applied here, unlike the waiter team query.
		/// </summary>
		IReadOnlyList<ICafeSession> IOperationServiceInternal.GetCafeSessions()
		{
			Log.Trace("Start method GetCafeSessions");
			// One projector is shared by every element of the Select below, so all items are
			// mapped through the same instance.
			var projector = new Projector();
			var toReturn = Brarovo.CashServer.Services.ServiceFactory.Instance.FrontEntities.GetAll<Brarovo.CashServer.Services.Data.ICafeSession>()
				.Select(e => projector.CreateFrom(e)).ToList();
			Log.Trace("End method GetCafeSessions with " + toReturn);
			return toReturn;
		}

		/// <summary>
		/// Waiter teams come from ServerEntities through GetAllNotDeleted, so deleted teams never
		/// reach the caller.
		/// </summary>
		IReadOnlyList<IWaiterTeam> IOperationServiceInternal.GetWaiterTeams()
		{
			Log.Trace("Start method GetWaiterTeams");
			var projector = new Projector();
			var toReturn = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IWaiterTeam>()
				.Select(e => projector.CreateFrom(e)).ToList();
			Log.Trace("End method GetWaiterTeams with " + toReturn);
			return toReturn;
		}

		/// <summary>
		/// Documents are read like cafe sessions, through FrontEntities.GetAll with no deleted
		/// filter.
		/// </summary>
		IReadOnlyList<IDocument> IOperationServiceInternal.GetDocuments()
		{
			Log.Trace("Start method GetDocuments");
			var projector = new Projector();
			var toReturn = Brarovo.CashServer.Services.ServiceFactory.Instance.FrontEntities.GetAll<Brarovo.CashServer.Services.Data.Documents.IDocumentEntity>()
				.Select(e => projector.CreateFrom(e)).ToList();
			Log.Trace("End method GetDocuments with " + toReturn);
			return toReturn;
		}

		/// <summary>
		/// Maps an API section back to its server source and projects that source's SectionSchema
		/// into the API type.
		/// </summary>
		ISectionSchema IOperationServiceInternal.TryGetSectionSchemaByRestaurantSection(IRestaurantSection restaurantSection)
		{
			Log.Trace("Start method TryGetSectionSchemaByRestaurantSection with " + restaurantSection);
			if (restaurantSection == null)
			{
				throw new ArgumentNullException("restaurantSection");
			}
			// When the section cannot be resolved, the method returns null straight away and
			// writes no exit trace.
			var sectionSource = TryGetRestaurantSectionSource(restaurantSection);
			if (sectionSource == null)
			{
				return null;
			}
			var toReturn = new Projector().CreateFrom(sectionSource.SectionSchema);
			Log.Trace("End method GetSectionSchemaByRestaurantSection with " + toReturn);
			return toReturn;
		}

		/// <summary>
		/// Returns the projected Parent of the resolved product, or null when the product has no
		/// source.
		/// </summary>
		IProductGroup IOperationServiceInternal.TryGetParentByProduct(IProduct product)
		{
			Log.Trace("Start method TryGetParentByProduct with " + product);
			if (product == null)
			{
				throw new ArgumentNullException("product");
			}
			var productSource = TryGetProductSource(product);
			if (productSource == null)
			{
				return null;
			}
			var toReturn = new Projector().CreateFrom(productSource.Parent);
			Log.Trace("End method GetParentByProduct with " + toReturn);
			return toReturn;
		}

		/// <summary>
		/// Uses GetProductSource and does no null check on its result, so this variant counts on
		/// the product being resolvable.
		/// </summary>
		IReadOnlyList<IRestaurantSection> IOperationServiceInternal.GetIncludedInMenuSectionsByProduct(IProduct product)
		{
			Log.Trace("Start method GetIncludedInMenuSectionsByProduct with " + product);
			if (product == null)
			{
				throw new ArgumentNullException("product");
			}
			var productSource = GetProductSource(product);
			var projector = new Projector();
			var toReturn = productSource.GetIncludedInMenuSections()
				.Select(e => projector.CreateFrom(e)).ToList();
			Log.Trace("End method GetIncludedInMenuSectionsByProduct with " + toReturn);
			return toReturn;
		}
		
		/// <summary>
		/// Returns null when the product cannot be resolved. A resolved product with no menu
		/// sections instead gives an empty list, so callers can tell the two cases apart.
		/// </summary>
		IReadOnlyList<IRestaurantSection> IOperationServiceInternal.TryGetIncludedInMenuSectionsByProduct(IProduct product)
		{
			Log.Trace("Start method TryGetIncludedInMenuSectionsByProduct with " + product);
			if (product == null)
			{
				throw new ArgumentNullException("product");
			}
			var productSource = TryGetProductSource(product);
			if (productSource == null)
			{
				return null;
			}
			var projector = new Projector();
			var toReturn = productSource.GetIncludedInMenuSections()
				.Select(e => projector.CreateFrom(e)).ToList();
			Log.Trace("End method TryGetIncludedInMenuSectionsByProduct with " + toReturn);
			return toReturn;
		}
		
		/// <summary>
		/// Projects the sizes that the source product reports through GetDisabledSizes.
		/// </summary>
		IReadOnlyList<IProductSize> IOperationServiceInternal.GetDisabledSizesByProduct(IProduct product)
		{
			Log.Trace("Start method GetDisabledSizesByProduct with " + product);
			if (product == null)
			{
				throw new ArgumentNullException("product");
			}
			var productSource = GetProductSource(product);
			var projector = new Projector();
			var toReturn = productSource.GetDisabledSizes()
				.Select(e => projector.CreateFrom(e)).ToList();
			Log.Trace("End method GetDisabledSizesByProduct with " + toReturn);
			return toReturn;
		}
		
		/// <summary>
		/// Same projection as GetDisabledSizesByProduct, except it returns null when the product
		/// has no source.
		/// </summary>
		IReadOnlyList<IProductSize> IOperationServiceInternal.TryGetDisabledSizesByProduct(IProduct product)
		{
			Log.Trace("Start method TryGetDisabledSizesByProduct with " + product);
			if (product == null)
			{
				throw new ArgumentNullException("product");
			}
			var productSource = TryGetProductSource(product);
			if (productSource == null)
			{
				return null;
			}
			var projector = new Projector();
			var toReturn = productSource.GetDisabledSizes()
				.Select(e => projector.CreateFrom(e)).ToList();
			Log.Trace("End method TryGetDisabledSizesByProduct with " + toReturn);
			return toReturn;
		}
		
		/// <summary>
		/// The templated modifier parameters are read from the source's ModifierSchemaAdditions,
		/// with one projected item per addition.
		/// </summary>
		IReadOnlyList<ITemplatedModifierParams> IOperationServiceInternal.GetTemplatedModifiersParamsByProduct(IProduct product)
		{
			Log.Trace("Start method GetTemplatedModifiersParamsByProduct with " + product);
			if (product == null)
			{
				throw new ArgumentNullException("product");
			}
			var productSource = GetProductSource(product);
			var projector = new Projector();
			var toReturn = productSource.ModifierSchemaAdditions
				.Select(e => projector.CreateFrom(e)).ToList();
			Log.Trace("End method GetTemplatedModifiersParamsByProduct with " + toReturn);
			return toReturn;
		}
		
		/// <summary>
		/// Try form of the modifier query: it returns null for an unresolved product and a list
		/// otherwise.
		/// </summary>
		IReadOnlyList<ITemplatedModifierParams> IOperationServiceInternal.TryGetTemplatedModifiersParamsByProduct(IProduct product)
		{
			Log.Trace("Start method TryGetTemplatedModifiersParamsByProduct with " + product);
			if (product == null)
			{
				throw new ArgumentNullException("product");
			}
			var productSource = TryGetProductSource(product);
			if (productSource == null)
			{
				return null;
			}
			var projector = new Projector();
			var toReturn = productSource.ModifierSchemaAdditions
				.Select(e => projector.CreateFrom(e)).ToList();
			Log.Trace("End method TryGetTemplatedModifiersParamsByProduct with " + toReturn);
			return toReturn;
		}

		/// <summary>
		/// Same pattern as TryGetParentByProduct, applied to a group: the resolved group's Parent
		/// is projected, or null is returned if there is no source.
		/// </summary>
		IProductGroup IOperationServiceInternal.TryGetParentByProductGroup(IProductGroup productGroup)
		{
			Log.Trace("Start method TryGetParentByProductGroup with " + productGroup);
			if (productGroup == null)
			{
				throw new ArgumentNullException("productGroup");
			}
			var productGroupSource = TryGetProductGroupSource(productGroup);
			if (productGroupSource == null)
			{
				return null;
			}
			var toReturn = new Projector().CreateFrom(productGroupSource.Parent);
			Log.Trace("End method GetParentByProductGroup with " + toReturn);
			return toReturn;
		}
		
		/// <summary>
		/// Lists the group's child products, skipping deleted ones and sorting by Position, then by
		/// Name. Example: children (Position 1, "B"), (1, "A"), (0, "C") come back as C, A, B.
		/// </summary>
		IReadOnlyList<IProduct> IOperationServiceInternal.GetChildProductsByProductGroup(IProductGroup productGroup)
		{
			Log.Trace("Start method GetChildProductsByProductGroup with " + productGroup);
			if (productGroup == null)
			{
				throw new ArgumentNullException("productGroup");
			}
			var productGroupSource = GetProductGroupSource(productGroup);
			var projector = new Projector();
			// Child products come from Services.Products.GetChildProducts. The deleted filter is
			// applied here because that call's result is filtered afterwards.
			var toReturn = Services.Products.GetChildProducts(productGroupSource)
				.Where(product => !product.Deleted)
				.OrderBy(product => product.Position)
				.ThenBy(product => product.Name)
				.Select(e => projector.CreateFrom(e))
				.ToList();
			Log.Trace("End method GetChildProductsByProductGroup with " + toReturn);
			return toReturn;
		}

		/// <summary>
		/// Same filtering and ordering as GetChildProductsByProductGroup, but it returns null when
		/// the group cannot be resolved.
		/// </summary>
		IReadOnlyList<IProduct> IOperationServiceInternal.TryGetChildProductsByProductGroup(IProductGroup productGroup)
		{
			Log.Trace("Start method TryGetChildProductsByProductGroup with " + productGroup);
			if (productGroup == null)
			{
				throw new ArgumentNullException("productGroup");
			}
			var productGroupSource = TryGetProductGroupSource(productGroup);
			if (productGroupSource == null)
			{
				return null;
			}
			var projector = new Projector();
			var toReturn = Services.Products.GetChildProducts(productGroupSource)
				.Where(product => !product.Deleted)
				.OrderBy(product => product.Position)
				.ThenBy(product => product.Name)
				.Select(e => projector.CreateFrom(e))
				.ToList();
			Log.Trace("End method TryGetChildProductsByProductGroup with " + toReturn);
			return toReturn;
		}
		
		/// <summary>
		/// Finds only the direct subgroups by scanning every non-deleted product group. The cost
		/// grows with the total number of groups, not with the number of children.
		/// </summary>
		IReadOnlyList<IProductGroup> IOperationServiceInternal.GetChildGroupsByProductGroup(IProductGroup productGroup)
		{
			Log.Trace("Start method GetChildGroupsByProductGroup with " + productGroup);
			if (productGroup == null)
			{
				throw new ArgumentNullException("productGroup");
			}
			var productGroupSource = GetProductGroupSource(productGroup);
			var projector = new Projector();
			// Parent and productGroupSource are both typed as interfaces, so == is a reference
			// comparison. A group matches only when its Parent is the very same source instance,
			// and grandchildren are not included.
			var toReturn = Services.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IProductGroup>()
				.Where(subGroup => subGroup.Parent == productGroupSource)
				.OrderBy(subGroup => subGroup.Position)
				.ThenBy(subGroup => subGroup.Name)
				.Select(e => projector.CreateFrom(e))
				.ToList();
			Log.Trace("End method GetChildGroupsByProductGroup with " + toReturn);
			return toReturn;
		}
	}
}
