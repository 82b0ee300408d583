/*
 * Implements the entity-list and relation queries of the internal V7 operation service. Each
 * method reads entities from a cash server entity store (FrontEntities, ServerEntities or
 * Services.Products), maps each one to a V7 API object through a freshly created Projector, and
 * materializes the result with ToList. Relation queries first resolve the API object passed in
 * back to its server-side source through the Get…Source or TryGet…Source helpers. The Try variants
 * return null when that lookup yields nothing, while the plain variants use the source without a
 * check. The user and order methods run inside a PreventDisposing scope, record a telemetry metric
 * tagged with the API version and calling plugin, and then delegate to same-named members of the
 * class.
 */
extern alias IxteMexApiV7;
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using IxteMexApiV7::IxteMex.Api.Data.Assortment;
using IxteMexApiV7::IxteMex.Api.Data.Brd;
using IxteMexApiV7::IxteMex.Api.Data.Device;
using IxteMexApiV7::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV7::IxteMex.Api.Data.Orders;
using IxteMexApiV7::IxteMex.Api.Data.Payments;
using IxteMexApiV7::IxteMex.Api.Data.ProductStocks;
using IxteMexApiV7::IxteMex.Api.Data.Security;
using IxteMexApiV7::IxteMex.Api.Data.Taxes;
using IxteMex.Api.Extensions;
using IxteMexApiV7::IxteMex.Api.Extensions;
using Brarovo.Telemetry;

namespace IxteMex.Api.V7
{
	using IxteMexApiV7::IxteMex.Api;
	/// <summary>
	/// Внутренняя операционная служба.
	/// </summary>
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
		#region Методы интерфейса IOperationServiceInternal

		/// <summary>
		/// Получить списки сырья для товарных позиций
		/// </summary>
		IReadOnlyList<IProductStocksList> IOperationServiceInternal.GetProductStocksLists()
		{
			var projector = new IxteMex.Api.V7.Data.Projector();
			// Front entities are read with GetAll rather than GetAllNotDeleted, so no deletion
			// filter is applied here. ToList runs the projection immediately, so callers get a
			// fixed snapshot rather than a lazy query over the store.
			return Brarovo.CashServer.Services.ServiceFactory.Instance.FrontEntities.GetAll<Brarovo.CashServer.Services.Data.ProductStocks.IProductStocksContainer>()
				.Select(e => projector.CreateFrom(e)).ToList();
		}

		/// <summary>
		/// Получение списка причин отмены доставок
		/// </summary>
		IReadOnlyList<IDeliveryCancelCause> IOperationServiceInternal.GetDeliveryCancelCauses()
		{
			var projector = new IxteMex.Api.V7.Data.Projector();
			// Only entities not marked deleted are returned. The next several list getters repeat
			// the same read, project-each and ToList pattern and differ only in the entity type
			// requested.
			return Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IDeliveryCancelCause>()
				.Select(e => projector.CreateFrom(e)).ToList();
		}

		/// <summary>
		/// Получение списка регионов
		/// </summary>
		IReadOnlyList<IRegion> IOperationServiceInternal.GetRegions()
		{
			var projector = new IxteMex.Api.V7.Data.Projector();
			return Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IRegion>()
				.Select(e => projector.CreateFrom(e)).ToList();
		}

		/// <summary>
		/// Получить список городов
		/// </summary>
		IReadOnlyList<ICity> IOperationServiceInternal.GetCities()
		{
			var projector = new IxteMex.Api.V7.Data.Projector();
			return Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.ICity>()
				.Select(e => projector.CreateFrom(e)).ToList();
		}

		/// <summary>
		/// Получить список источников маркетинга
		/// </summary>
		IReadOnlyList<IMarketingSource> IOperationServiceInternal.GetMarketingSources()
		{
			var projector = new IxteMex.Api.V7.Data.Projector();
			return Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IMarketingSource>()
				.Select(e => projector.CreateFrom(e)).ToList();
		}

		/// <summary>
		/// Получение списка элементов опроса
		/// </summary>
		IReadOnlyList<ISurveyItem> IOperationServiceInternal.GetSurveyItems()
		{
			var projector = new IxteMex.Api.V7.Data.Projector();
			return Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.Survey.ISurveyItem>()
				.Select(e => projector.CreateFrom(e)).ToList();
		}

		/// <summary>
		/// Получить список типов оплаты
		/// </summary>
		IReadOnlyList<IPaymentType> IOperationServiceInternal.GetPaymentTypes()
		{
			var projector = new IxteMex.Api.V7.Data.Projector();
			return Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IPaymentType>()
				.Select(e => projector.CreateFrom(e)).ToList();
		}

		/// <summary>
		/// Получить список категорий налогов
		/// </summary>
		IReadOnlyList<ITaxCategory> IOperationServiceInternal.GetTaxCategories()
		{
			var projector = new IxteMex.Api.V7.Data.Projector();
			return Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.ITaxCategory>()
				.Select(e => projector.CreateFrom(e)).ToList();
		}

		/// <summary>
		/// Получить список касс
		/// </summary>
		IReadOnlyList<ICashRegisterInfo> IOperationServiceInternal.GetCashRegisterInfos()
		{
			var projector = new IxteMex.Api.V7.Data.Projector();
			return Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.ICashRegister>()
				.Select(e => projector.CreateFrom(e)).ToList();
		}

		/// <summary>
		/// Получить список кассовых смен
		/// </summary>
		IReadOnlyList<ICafeSession> IOperationServiceInternal.GetCafeSessions()
		{
			var projector = new IxteMex.Api.V7.Data.Projector();
			// Cafe sessions, like product stocks lists, come from FrontEntities with no deleted
			// filter.
			return Brarovo.CashServer.Services.ServiceFactory.Instance.FrontEntities.GetAll<Brarovo.CashServer.Services.Data.ICafeSession>()
				.Select(e => projector.CreateFrom(e)).ToList();
		}

		/// <summary>
		/// Получить схему зала по отделению ресторана
		/// </summary>
		ISectionSchema IOperationServiceInternal.TryGetSectionSchemaByRestaurantSection(IRestaurantSection restaurantSection)
		{
			// A null argument is a caller error and throws, whereas a section that cannot be
			// resolved to a server source is a normal miss and yields null.
			if (restaurantSection == null)
			{
				throw new ArgumentNullException("restaurantSection");
			}

			var restaurantSectionSource = TryGetRestaurantSectionSource(restaurantSection);
			if (restaurantSectionSource == null)
			{
				return null;
			}

			var projector = new IxteMex.Api.V7.Data.Projector();
			// The schema attached to the resolved section is projected as it is, and the projector
			// is created only after the lookup succeeds.
			return projector.CreateFrom(restaurantSectionSource.SectionSchema);
		}

		/// <summary>
		/// Попытка получить родительскую группу для заданного товара.
		/// </summary>
		IProductGroup IOperationServiceInternal.TryGetParentByProduct(IProduct product)
		{
			if(product == null)
				throw new ArgumentNullException("product");

			// A null result from TryGetProductSource means the product has no matching server
			// entity, and in that case null is returned instead of a group.
			var productSource = TryGetProductSource(product);
			if(productSource == null)
				return null;

			var projector = new Data.Projector();
			return projector.CreateFrom(productSource.Parent);
		}

		/// <summary>
		/// Получить список разделов меню, в которых включен выбранный товар
		/// </summary>
		IReadOnlyList<IRestaurantSection> IOperationServiceInternal.GetIncludedInMenuSectionsByProduct(IProduct product)
		{
			if(product == null)
				throw new ArgumentNullException("product");

			// Unlike the Try variant below, this method uses the result of GetProductSource
			// without a null check, so it depends on that helper to either return a source or fail
			// itself.
			var source = GetProductSource(product);

			var projector = new IxteMex.Api.V7.Data.Projector();
			return source.GetIncludedInMenuSections().Select(e => projector.CreateFrom(e)).ToList();
		}

		/// <summary>
		/// Попытка получить список разделов меню, в которых включен выбранный товар
		/// </summary>
		IReadOnlyList<IRestaurantSection> IOperationServiceInternal.TryGetIncludedInMenuSectionsByProduct(IProduct product)
		{
			if(product == null)
				throw new ArgumentNullException("product");

			// Runs the same query as GetIncludedInMenuSectionsByProduct, but an unresolved product
			// returns null rather than a list, so callers can tell an unknown product from one
			// that is in no sections.
			var source = TryGetProductSource(product);
			if (source == null)
				return null;

			var projector = new IxteMex.Api.V7.Data.Projector();
			return source.GetIncludedInMenuSections().Select(e => projector.CreateFrom(e)).ToList();
		}

		/// <summary>
		/// Получить отключенные размеры для выбранного товара
		/// </summary>
		IReadOnlyList<IProductSize> IOperationServiceInternal.GetDisabledSizesByProduct(IProduct product)
		{
			if(product == null)
				throw new ArgumentNullException("product");

			var source = GetProductSource(product);

			var projector = new Data.Projector();
			// Disabled sizes come straight from the source product. The Try variant below differs
			// only by returning null when the product cannot be resolved.
			return source.GetDisabledSizes()
				.Select(e => projector.CreateFrom(e))
				.ToList();
		}

		/// <summary>
		/// Попытка получить отключенные размеры для выбранного товара
		/// </summary>
		IReadOnlyList<IProductSize> IOperationServiceInternal.TryGetDisabledSizesByProduct(IProduct product)
		{
			if (product == null)
			{
				throw new ArgumentNullException("product");
			}

			var source = TryGetProductSource(product);
			if (source == null)
			{
				return null;
			}

			var projector = new Data.Projector();
			return source.GetDisabledSizes()
				.Select(e => projector.CreateFrom(e))
				.ToList();
		}

		/// <summary>
		/// Получить модификаторы/шаблонные модификаторы для выбранного товара
		/// </summary>
		IReadOnlyList<ITemplatedModifierParams> IOperationServiceInternal.GetTemplatedModifiersParamsByProduct(IProduct product)
		{
			if(product == null)
				throw new ArgumentNullException("product");

			var source = GetProductSource(product);
			var projector = new Data.Projector();
			// The product's ModifierSchemaAdditions are projected one to one, in their existing
			// order, into templated modifier parameter objects.
			return source.ModifierSchemaAdditions
				.Select(e => projector.CreateFrom(e))
				.ToList();
		}

		/// <summary>
		/// Попытка получить модификаторы/шаблонные модификаторы для выбранного товара
		/// </summary>
		IReadOnlyList<ITemplatedModifierParams> IOperationServiceInternal.TryGetTemplatedModifiersParamsByProduct(IProduct product)
		{
			if(product == null)
				throw new ArgumentNullException("product");

			var source = TryGetProductSource(product);
			if(source == null)
				return null;

			var projector = new Data.Projector();
			return source.ModifierSchemaAdditions
				.Select(e => projector.CreateFrom(e))
				.ToList();
		}

		/// <summary>
		/// Попытка получить родительскую группу для заданной группы товаров.
		/// </summary>
		IProductGroup IOperationServiceInternal.TryGetParentByProductGroup(IProductGroup productGroup)
		{
			if(productGroup == null)
				throw new ArgumentNullException("productGroup");

			// Works like TryGetParentByProduct but for groups: it returns null on a failed lookup
			// and otherwise the projected Parent of the group source.
			var productGroupSource = TryGetProductGroupSource(productGroup);
			if (productGroupSource == null)
			{
				return null;
			}

			var projector = new IxteMex.Api.V7.Data.Projector();
			return projector.CreateFrom(productGroupSource.Parent);
		}

		/// <summary>
		/// Получить список товаров, принадлежащих выбранной группе
		/// </summary>
		IReadOnlyList<IProduct> IOperationServiceInternal.GetChildProductsByProductGroup(IProductGroup productGroup)
		{
			if(productGroup == null)
				throw new ArgumentNullException("productGroup");

			var source = GetProductGroupSource(productGroup);

			var projector = new Data.Projector();
			// Deleted products are filtered out here explicitly, then sorted by Position and,
			// where positions are equal, by Name. For example, positions 2 'Tea', 1 'Soup' and 1
			// 'Bread' come out as Bread, Soup, Tea.
			return Services.Products
				.GetChildProducts(source)
				.Where(product => !product.Deleted)
				.OrderBy(product => product.Position)
				.ThenBy(product => product.Name)
				.Select(e => projector.CreateFrom(e))
				.ToList();
		}
		
		/// <summary>
		/// Попытка получить список товаров, принадлежащих выбранной группе
		/// </summary>
		IReadOnlyList<IProduct> IOperationServiceInternal.TryGetChildProductsByProductGroup(IProductGroup productGroup)
		{
			if(productGroup == null)
				throw new ArgumentNullException("productGroup");

			var source = TryGetProductGroupSource(productGroup);
			if(source == null)
				return null;

			var projector = new Data.Projector();
			// Uses the same filtering and ordering as the plain variant, so both return identical
			// lists whenever the group resolves.
			return Services.Products
				.GetChildProducts(source)
				.Where(product => !product.Deleted)
				.OrderBy(product => product.Position)
				.ThenBy(product => product.Name)
				.Select(e => projector.CreateFrom(e))
				.ToList();
		}

		/// <summary>
		/// Получить список дочерних групп выбранной группы товаров.
		/// </summary>
		IReadOnlyList<IProductGroup> IOperationServiceInternal.GetChildGroupsByProductGroup(IProductGroup productGroup)
		{
			if (productGroup == null)
				throw new ArgumentNullException("productGroup");

			var source = GetProductGroupSource(productGroup);

			var projector = new Data.Projector();
			// Child groups are found by scanning every not-deleted product group and keeping those
			// whose Parent equals the resolved source. The cost therefore grows with the total
			// number of groups, not with the number of children.
			var query =
				from subGroup in Services.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IProductGroup>()
				where subGroup.Parent == source
				orderby subGroup.Position, subGroup.Name
				select projector.CreateFrom(subGroup);
			// ToList forces the query expression to run here, applying the Position-then-Name
			// ordering before the list is returned.
			return query.ToList();
		}

		/// <summary>
		/// Попытка получить список дочерних групп выбранной группы товаров.
		/// </summary>
		IReadOnlyList<IProductGroup> IOperationServiceInternal.TryGetChildGroupsByProductGroup(IProductGroup productGroup)
		{
			if(productGroup == null)
				throw new ArgumentNullException("productGroup");

			var source = TryGetProductGroupSource(productGroup);
			if(source == null)
				return null;

			var projector = new Data.Projector();
			// Uses the same scan-and-compare as GetChildGroupsByProductGroup, reached only after
			// the group source was found.
			var query =
				from subGroup in Services.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IProductGroup>()
				where subGroup.Parent == source
				orderby subGroup.Position, subGroup.Name
				select projector.CreateFrom(subGroup);
			return query.ToList();
		}

		/// <summary>
		/// Аутентифицирует пользователя по пин-коду и возвращает его учетные данные.
		/// </summary>
		ICredentials IOperationServiceInternal.AuthenticateByPin(string pin)
		{
			// Only null is rejected here; an empty pin is passed on to the authentication logic
			// unchanged.
			if (pin == null)
				throw new ArgumentNullException(nameof(pin));

			// The metric, the log line and the call all run inside this using block. The object
			// returned by PreventDisposing is disposed when the block exits, including when
			// authentication throws.
			using (PreventDisposing())
			{
				// The metric is recorded before authentication runs, so failed attempts are
				// counted too. The tags carry the API version and the calling plugin's name and
				// version.
				BrarovoMetrics.RecordWithTags("AuthenticateByPin", new Dictionary<string, object> { { "ApiVersion", "V7" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
				Log.DebugFormat("Plugin “{0}” is calling AuthenticateByPin operation", plugin.Name);
				// An explicit interface implementation cannot be called by its simple name, so
				// this call binds to a separate AuthenticateByPin member of the class rather than
				// recursing.
				return AuthenticateByPin(pin);
			}
		}

		/// <summary>
		/// Проверяет переданные учетные данные и, в случае удачи, возвращает информацию пользователя.
		/// </summary>
		IUser IOperationServiceInternal.GetUser(ICredentials credentials)
		{
			if (credentials == null)
			{
				throw new ArgumentNullException("credentials");
			}

			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags("GetUser", new Dictionary<string, object> { { "ApiVersion", "V7" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
				// As with authentication, this call resolves to a class member named GetUser, not
				// to this interface method, and its result is then mapped to the V7 user type.
				var user = GetUser(credentials);
				var projector = new Data.Projector();
				return projector.CreateFrom(user);
			}
		}

		/// <summary>
		/// Получить информацию о всех заказах
		/// </summary>
		IReadOnlyList<IOrder> IOperationServiceInternal.GetOrders(bool includeDeleted, bool excludeDeliveryOrders)
		{
			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags("GetOrders", new Dictionary<string, object> { { "ApiVersion", "V7" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
				var projector = new Data.Projector();
				// Both flags are forwarded unchanged. Projection and ToList run inside the using
				// block, so no deferred enumeration happens after the PreventDisposing scope ends.
				return GetOrders(includeDeleted, excludeDeliveryOrders).Select(e => projector.CreateFrom(e)).ToList();
			}
		}

		/// <summary>
		/// Получить информацию о всех доставках
		/// </summary>
		IReadOnlyList<IDeliveryOrder> IOperationServiceInternal.GetDeliveryOrders(bool includeDeleted)
		{
			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags("GetDeliveryOrders", new Dictionary<string, object> { { "ApiVersion", "V7" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
				var projector = new Data.Projector();
				// The explicit cast gives the list IDeliveryOrder elements to match the interface
				// return type. As in GetOrders, the list is fully built before the scope is left.
				return GetDeliveryOrders(includeDeleted).Select(e => (IDeliveryOrder)projector.CreateFrom(e)).ToList();
			}
		}

		#endregion Методы интерфейса IOperationServiceInternal
	}
}
