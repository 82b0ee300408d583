/*
 * Converts cash-server domain entities into the V4 API data objects through extension methods that
 * are all named CreateFrom. Most source types get two overloads. The first starts a fresh
 * Guid-keyed dictionary. The second takes a dictionary shared by a whole projection, so an entity
 * reached twice through different paths maps to one API instance. Cached projectors look up the
 * source Id first, then construct the API object, add it to the dictionary, and only then fill its
 * fields and recurse into related entities. Small value-like parts are built fresh each time
 * without touching the dictionary. Order-owned parts such as items, guests, modifiers and payment
 * items need their parent API object and source order, and they throw on null instead of returning
 * null.
 */
extern alias IxteMexApiV4;
using IxteMexApiV4::IxteMex.Api.V4;
using System;
using System.Collections.Generic;
using System.Linq;

using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PreliminaryOrders;
using Brarovo.CashServer.Services.Data.ProductStocks;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Data.Survey;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common;
using IxteMex.Api.Data;
using IxteMex.Api.Extensions;
using IxteMex.Api.V4.Extensions;

namespace IxteMex.Api.V4.Data
{
	internal static class Projector
	{
		/// <summary>
		/// Reads ServiceFactory.Instance on every access rather than holding it in a field, so each
		/// projection uses whatever factory instance is current at call time. Prices, sums, session
		/// state, discounts and payment enablement are all fetched through it while mapping.
		/// </summary>
		private static Brarovo.CashServer.Services.IServiceFactory Services
		{
			get { return Brarovo.CashServer.Services.ServiceFactory.Instance; }
		}

		/// <summary>
		/// Entry overload used when a single user is projected on its own. A null source gives
		/// null. Otherwise it delegates with a new empty dictionary, so two separate calls never
		/// share API instances even for the same user Id. Every other one-argument overload below
		/// follows this same shape.
		/// </summary>
		internal static IxteMexApiV4::IxteMex.Api.V4.Data.Security.IUser CreateFrom(this Brarovo.CashServer.Services.Data.IUser source)
		{
			if (source == null)
			{
				return null;
			}
			return CreateFrom(source, new Dictionary<Guid, Entity>());
		}

		/// <summary>
		/// Cached overload: a user already projected in this dictionary is returned as is, and its
		/// fields are not refreshed from the source.
		/// </summary>
		internal static IxteMexApiV4::IxteMex.Api.V4.Data.Security.IUser CreateFrom(this Brarovo.CashServer.Services.Data.IUser source, IDictionary<Guid, Entity> cache)
		{
			if (source == null)
			{
				return null;
			}
			Entity result;
			// The dictionary holds entities of every kind keyed only by Guid. Ids must therefore
			// be unique across kinds within one projection. A hit that holds an object of another
			// kind makes the cast below throw InvalidCastException.
			if (cache.TryGetValue(source.Id, out result))
			{
				return (IxteMexApiV4::IxteMex.Api.V4.Data.Security.IUser)result;
			}

			var user = new Security.User(source.Id);
			// The new object is registered before any field is set. Any nested projection that
			// reaches the same Id during this call then gets this instance instead of building a
			// second one or recursing without end. Because TryGetValue above found nothing, Add
			// cannot meet a duplicate key here.
			cache.Add(user.Id, user);

			user.Name = source.Name;
			// Session state is queried live from the Users service, so the result is a snapshot
			// taken at projection time and does not follow later changes.
			user.IsSessionOpen = Services.Users.HasPersonalSession(source);
			user.CellPhone = source.CellPhone;

			return user;
		}

		/// <summary>
		/// The schema's tables, but those of deleted tables, as V5's converter does it.
		/// </summary>
		internal static System.Collections.ObjectModel.ReadOnlyCollection<IxteMexApiV4::IxteMex.Api.V4.Data.View.RestaurantSectionTable> TableElementsToApiTableElements(this IEnumerable<IRestaurantSectionObject> items)
		{
			// Only elements that are IRestaurantSectionTable survive OfType, and tables flagged
			// Deleted are dropped. Each table is projected with the one-argument overload, so it
			// gets its own dictionary. Two elements pointing at the same table therefore yield two
			// distinct Table objects, not shared ones. ToList takes a snapshot before wrapping it
			// read-only, so later changes to the source objects do not show through.
			return items.OfType<IRestaurantSectionTable>()
				.Where(rsTable => !rsTable.Table.Deleted)
				.Select(item => new IxteMexApiV4::IxteMex.Api.V4.Data.View.RestaurantSectionTable(
					item.Table.CreateFrom(),
					item.X, item.Y, item.Z, item.Angle, item.Width, item.Height)).ToList().AsReadOnly();
		}

		internal static IxteMexApiV4::IxteMex.Api.V4.Data.Organization.Sections.ITable CreateFrom(this Brarovo.CashServer.Services.Data.ITable source)
		{
			if (source == null)
			{
				return null;
			}
			return CreateFrom(source, new Dictionary<Guid, Entity>());
		}

		/// <summary>
		/// Table projection copies only the Id and the number, so repeated tables within one
		/// dictionary resolve to a single instance.
		/// </summary>
		internal static IxteMexApiV4::IxteMex.Api.V4.Data.Organization.Sections.ITable CreateFrom(this Brarovo.CashServer.Services.Data.ITable source, IDictionary<Guid, Entity> cache)
		{
			if (source == null)
			{
				return null;
			}
			Entity result;
			if (cache.TryGetValue(source.Id, out result))
			{
				return (IxteMexApiV4::IxteMex.Api.V4.Data.Organization.Sections.ITable)result;
			}

			var table = new Organization.Sections.Table(source.Id);
			cache.Add(table.Id, table);

			table.Number = source.Num;

			return table;
		}

		internal static IxteMexApiV4::IxteMex.Api.V4.Data.Organization.Sections.IRestaurantSection CreateFrom(this Brarovo.CashServer.Services.Data.IRestaurantSection source)
		{
			if (source == null)
			{
				return null;
			}
			return CreateFrom(source, new Dictionary<Guid, Entity>());
		}

		/// <summary>
		/// Projects a section together with its tables and its default order type. All of them go
		/// through the caller's dictionary.
		/// </summary>
		internal static IxteMexApiV4::IxteMex.Api.V4.Data.Organization.Sections.IRestaurantSection CreateFrom(this Brarovo.CashServer.Services.Data.IRestaurantSection source, IDictionary<Guid, Entity> cache)
		{
			if (source == null)
			{
				return null;
			}
			Entity result;
			if (cache.TryGetValue(source.Id, out result))
			{
				return (IxteMexApiV4::IxteMex.Api.V4.Data.Organization.Sections.IRestaurantSection)result;
			}

			var section = new Organization.Sections.RestaurantSection(source.Id);
			cache.Add(section.Id, section);

			section.Name = source.Name;
			// Tables are projected through the shared dictionary. A table that also appears
			// elsewhere in the same projection, for example in an order or a reserve, is the same
			// API object in both places.
			foreach (var table in source.Tables)
			{
				section.Tables.Add(CreateFrom(table, cache));
			}
			section.OrderItemCommentsEnabled = source.OrderItemCommentEnabled;
			section.OrderItemsGroupingEnabled = source.MixEnabled;
			section.KitchenCoursesEnabled = source.ShowCourses;
			// A section without a default order type gets null here, because the order type
			// projector returns null for a null source.
			section.DefaultOrderType = CreateFrom(source.DefaultOrderType, cache);

			return section;
		}

		internal static IxteMexApiV4::IxteMex.Api.V4.Data.Organization.Sections.ISectionSchema CreateFrom(this Brarovo.CashServer.Services.Data.IRestaurantSectionSchema source)
		{
			if (source == null)
			{
				return null;
			}
			return CreateFrom(source, new Dictionary<Guid, Entity>());
		}

		/// <summary>
		/// Projects the geometry of a section schema. Width and height are copied, and each kind of
		/// drawn element is rebuilt from the source Objects collection.
		/// </summary>
		internal static IxteMexApiV4::IxteMex.Api.V4.Data.Organization.Sections.ISectionSchema CreateFrom(this Brarovo.CashServer.Services.Data.IRestaurantSectionSchema source, IDictionary<Guid, Entity> cache)
		{
			if (source == null)
			{
				return null;
			}
			Entity result;
			if (cache.TryGetValue(source.Id, out result))
			{
				return (IxteMexApiV4::IxteMex.Api.V4.Data.Organization.Sections.ISectionSchema)result;
			}

			var sectionSchema = new Organization.Sections.SectionSchema(source.Id);
			cache.Add(sectionSchema.Id, sectionSchema);

			sectionSchema.Width = source.Width;
			sectionSchema.Height = source.Height;

			// Each element list is derived from the same Objects sequence by its own conversion.
			// TableElements uses the filter defined above, so deleted tables do not appear in the
			// schema even though they remain in Objects.
			sectionSchema.MarkElements = source.Objects.MarkElementsToApiMarkElements();
			sectionSchema.ImageElements = source.Objects.ImageElementsToApiImageElements();
			sectionSchema.TableElements = source.Objects.TableElementsToApiTableElements();
			sectionSchema.RectangleElements = source.Objects.ItemElementsToApiRectangleElements();
			sectionSchema.EllipseElements = source.Objects.ItemElementsToApiEllipseElements();

			return sectionSchema;
		}

		internal static IxteMexApiV4::IxteMex.Api.V4.Data.Organization.ITerminalsGroup CreateFrom(this Brarovo.CashServer.Services.Data.IGroup source)
		{
			if (source == null)
			{
				return null;
			}
			return CreateFrom(source, new Dictionary<Guid, Entity>());
		}

		/// <summary>
		/// Maps a terminal group. Its client price category is taken from the section of the
		/// group's default table, not from the group itself.
		/// </summary>
		internal static IxteMexApiV4::IxteMex.Api.V4.Data.Organization.ITerminalsGroup CreateFrom(this Brarovo.CashServer.Services.Data.IGroup source, IDictionary<Guid, Entity> cache)
		{
			if (source == null)
			{
				return null;
			}
			Entity result;
			if (cache.TryGetValue(source.Id, out result))
			{
				return (IxteMexApiV4::IxteMex.Api.V4.Data.Organization.ITerminalsGroup)result;
			}

			var terminalsGroup = new Organization.TerminalsGroup(source.Id);
			cache.Add(terminalsGroup.Id, terminalsGroup);

			terminalsGroup.Name = source.Name;
			terminalsGroup.ServicePrintOvaldeNexit = source.ServicePrintOvaldeNexit;
			// GetSection is evaluated twice, and both calls are expected to return the same
			// section. If that section has no DefaultPriceCategory the Id is null. If it has one,
			// the Id of that category is used. For example, a section whose default category has
			// Id X yields X.
			terminalsGroup.ClientPriceCategoryId = source.DefaultTable.GetSection().DefaultPriceCategory == null
				? null
                : source.DefaultTable.GetSection().DefaultPriceCategory.Id;
			terminalsGroup.MaxCourseNumber = source.MaxCourseNumber;

			return terminalsGroup;
		}

		internal static IxteMexApiV4::IxteMex.Api.V4.Data.Organization.IRestaurant CreateFrom(this Brarovo.CashServer.Services.Data.IFrontCorporatedProperties source)
		{
			if (source == null)
			{
				return null;
			}
			return CreateFrom(source, new Dictionary<Guid, Entity>());
		}

		/// <summary>
		/// Maps the restaurant properties. The currency is mapped by the non-cached currency
		/// projector, so a fresh settings object is produced on every call.
		/// </summary>
		internal static IxteMexApiV4::IxteMex.Api.V4.Data.Organization.IRestaurant CreateFrom(this Brarovo.CashServer.Services.Data.IFrontCorporatedProperties source, IDictionary<Guid, Entity> cache)
		{
			if (source == null)
			{
				return null;
			}
			Entity result;
			if (cache.TryGetValue(source.Id, out result))
			{
				return (IxteMexApiV4::IxteMex.Api.V4.Data.Organization.IRestaurant)result;
			}

			var restaurant = new Organization.Restaurant(source.Id);
			cache.Add(restaurant.Id, restaurant);

			restaurant.CompanyName = source.CompanyName;
			restaurant.DepartmentId = source.DepartmentId;
			restaurant.Currency = CreateFrom(source.Currency, cache);

			return restaurant;
		}

		/// <summary>
		/// This overload has no null check of its own. The cached overload returns null for a null
		/// source, so the outcome is the same.
		/// </summary>
		internal static IxteMexApiV4::IxteMex.Api.V4.Data.Organization.IDeliverySettings CreateFrom(this Brarovo.CashServer.Services.Data.IDeliverySettings source)
		{
			return CreateFrom(source, new Dictionary<Guid, Entity>());
		}

		internal static IxteMexApiV4::IxteMex.Api.V4.Data.Organization.IDeliverySettings CreateFrom(this Brarovo.CashServer.Services.Data.IDeliverySettings source, IDictionary<Guid, Entity> cache)
		{
			if (source == null)
			{
				return null;
			}

			// Delivery settings carry no Id and are never put in the dictionary. Every call builds
			// a new instance, and the service type is converted through an enum mapping extension.
			return new Organization.DeliverySettings
			{
				SmsNotificationSettings = source.GetNotificationSettings(),
				DefaultSelfServiceDeliveryDuration = source.DefaultSelfServiceDeliveryDuration,
				ServiceType = source.ServiceType.ToApiDeliverySettingsServiceType(),
				BeepOnDeliveriesUpdate = source.BeepOnDeliveriesUpdate,
				MarketingSourceRequired = source.MarketingSourceRequired,
			};
		}

		internal static IxteMexApiV4::IxteMex.Api.V4.Data.Organization.ICurrencySettings CreateFrom(this Brarovo.Framework.Common.Currency.ICurrency source)
		{
			return CreateFrom(source, new Dictionary<Guid, Entity>());
		}

		/// <summary>
		/// Currency settings are value-like. No dictionary lookup is done, and the number format,
		/// the minimum denomination and the fractional flag are recomputed on each call.
		/// </summary>
		internal static IxteMexApiV4::IxteMex.Api.V4.Data.Organization.ICurrencySettings CreateFrom(this Brarovo.Framework.Common.Currency.ICurrency source, IDictionary<Guid, Entity> cache)
		{
			if (source == null)
			{
				return null;
			}

			return new Organization.CurrencySettings
			{
				FormatInfo = source.ToNumberFormatInfo(),
				MinimumDenomination = source.GetMinimumDenomination(),
				ShowFractionalPart = source.ShowFractionalPart,
			};
		}

		internal static IxteMexApiV4::IxteMex.Api.V4.Data.Organization.IConception CreateFrom(this Brarovo.CashServer.Services.Data.IConception source)
		{
			if (source == null)
			{
				return null;
			}
			return CreateFrom(source, new Dictionary<Guid, Entity>());
		}

		internal static IxteMexApiV4::IxteMex.Api.V4.Data.Organization.IConception CreateFrom(this Brarovo.CashServer.Services.Data.IConception source, IDictionary<Guid, Entity> cache)
		{
			if (source == null)
			{
				return null;
			}
			Entity result;
			if (cache.TryGetValue(source.Id, out result))
			{
				return (IxteMexApiV4::IxteMex.Api.V4.Data.Organization.IConception)result;
			}

			var conception = new Organization.Conception(source.Id);
			cache.Add(conception.Id, conception);

			conception.Name = source.Name;
			conception.Code = source.Code;

			return conception;
		}

		internal static IxteMexApiV4::IxteMex.Api.V4.Data.Organization.IPointOfSale CreateFrom(this Brarovo.CashServer.Services.Data.IPointOfSale source)
		{
			if (source == null)
			{
				return null;
			}
			return CreateFrom(source, new Dictionary<Guid, Entity>());
		}

		/// <summary>
		/// Maps a point of sale together with its conception. The conception goes through the
		/// shared dictionary, so points of sale that share a conception share one API object.
		/// </summary>
		internal static IxteMexApiV4::IxteMex.Api.V4.Data.Organization.IPointOfSale CreateFrom(this Brarovo.CashServer.Services.Data.IPointOfSale source, IDictionary<Guid, Entity> cache)
		{
			if (source == null)
			{
				return null;
			}
			Entity result;
			if (cache.TryGetValue(source.Id, out result))
			{
				return (IxteMexApiV4::IxteMex.Api.V4.Data.Organization.IPointOfSale)result;
			}

			var pos = new Organization.PointOfSale(source.Id);
			cache.Add(pos.Id, pos);

			// IsMain is computed by an extension method that checks whether this point of sale
			// relates to the main terminal. It is not stored on the source.
			pos.IsMain = source.IsPointOfSaleRelatesToMainTerminal();
			pos.Conception = CreateFrom(source.Conception, cache);

			return pos;
		}

		internal static IxteMexApiV4::IxteMex.Api.V4.Data.Organization.IOrderType CreateFrom(this Brarovo.CashServer.Services.Data.IOrderType source)
		{
			if (source == null)
			{
				return null;
			}
			return CreateFrom(source, new Dictionary<Guid, Entity>());
		}

		/// <summary>
		/// Maps an order type. Deleted order types are still projected, but they are exposed as
		/// inactive.
		/// </summary>
		internal static IxteMexApiV4::IxteMex.Api.V4.Data.Organization.IOrderType CreateFrom(this Brarovo.CashServer.Services.Data.IOrderType source, IDictionary<Guid, Entity> cache)
		{
			if (source == null)
			{
				return null;
			}
			Entity result;
			if (cache.TryGetValue(source.Id, out result))
			{
				return (IxteMexApiV4::IxteMex.Api.V4.Data.Organization.IOrderType)result;
			}

			var orderType = new Organization.OrderType(source.Id);
			cache.Add(orderType.Id, orderType);

			orderType.Name = source.Name;
			orderType.OrderServiceType = source.OrderServiceType.ToApiOrderServiceType();
			orderType.IsDefaultForServiceType = source.DefaultForServiceType;
			// IsActive is the inverse of Deleted. A deleted order type gives false, and any other
			// gives true.
			orderType.IsActive = !source.Deleted;

			return orderType;
		}

		internal static IxteMexApiV4::IxteMex.Api.V4.Data.Assortment.IProduct CreateFrom(this Brarovo.CashServer.Services.Data.IProduct source)
		{
			if (source == null)
			{
				return null;
			}
			return CreateFrom(source, new Dictionary<Guid, Entity>());
		}

		/// <summary>
		/// Maps a product with its text fields, nutrition values, current price and category. The
		/// category is resolved through the shared dictionary.
		/// </summary>
		internal static IxteMexApiV4::IxteMex.Api.V4.Data.Assortment.IProduct CreateFrom(this Brarovo.CashServer.Services.Data.IProduct source, IDictionary<Guid, Entity> cache)
		{
			if (source == null)
			{
				return null;
			}
			Entity result;
			if (cache.TryGetValue(source.Id, out result))
			{
				return (IxteMexApiV4::IxteMex.Api.V4.Data.Assortment.IProduct)result;
			}

			var product = new Assortment.Product(source.Id);
			cache.Add(product.Id, product);

			product.Name = source.Name;
			product.FullName = source.FullName;
			product.Description = source.Description;
			product.ForeignName = source.FullNameEnglish;
			product.DescriptionForeign = source.DescriptionEnglish;
			product.KitchenName = source.KitchenName;
			// Fat, protein and carbohydrate come from extension methods on DefaultFoodValue, while
			// caloricity is read directly from it. DefaultFoodValue is dereferenced for the
			// caloricity, so it has to be set.
			product.FoodValueFat = source.DefaultFoodValue.GetFat();
			product.FoodValueProtein = source.DefaultFoodValue.GetProtein();
			product.FoodValueCarbohydrate = source.DefaultFoodValue.GetCarbohydrate();
			product.FoodValueCaloricity = source.DefaultFoodValue.Caloricity;
			// The price is computed by the PriceList service at projection time, with every
			// optional argument passed as null.
			product.Price = Services.PriceList.GetPrice(source, null, null, null, null);
			product.Type = source.Type.ToApiProductType();
			product.Category = CreateFrom(source.Category, cache);
			product.IsActive = !source.Deleted;

			product.MenuIndex = source.Position;
			product.Number = source.Num;

			// A zero expiration time is exposed as null, meaning none. For example, TimeSpan.Zero
			// gives null, and 30 minutes stays 30 minutes.
			product.ExpirationTime = source.ExpirationTime != TimeSpan.Zero ? source.ExpirationTime : null;

			return product;
		}

		internal static IxteMexApiV4::IxteMex.Api.V4.Data.Assortment.IProductGroup CreateFrom(this Brarovo.CashServer.Services.Data.IProductGroup source)
		{
			if (source == null)
			{
				return null;
			}
			return CreateFrom(source, new Dictionary<Guid, Entity>());
		}

		internal static IxteMexApiV4::IxteMex.Api.V4.Data.Assortment.IProductGroup CreateFrom(this Brarovo.CashServer.Services.Data.IProductGroup source, IDictionary<Guid, Entity> cache)
		{
			if (source == null)
			{
				return null;
			}
			Entity result;
			if (cache.TryGetValue(source.Id, out result))
			{
				return (IxteMexApiV4::IxteMex.Api.V4.Data.Assortment.IProductGroup)result;
			}

			var productGroup = new Assortment.ProductGroup(source.Id);
			cache.Add(productGroup.Id, productGroup);

			productGroup.Name = source.Name;

			productGroup.MenuIndex = source.Position;

			return productGroup;
		}

		internal static IxteMexApiV4::IxteMex.Api.V4.Data.Assortment.IProductCategory CreateFrom(this Brarovo.CashServer.Services.Data.IProductCategory source)
		{
			if (source == null)
			{
				return null;
			}
			return CreateFrom(source, new Dictionary<Guid, Entity>());
		}

		internal static IxteMexApiV4::IxteMex.Api.V4.Data.Assortment.IProductCategory CreateFrom(this Brarovo.CashServer.Services.Data.IProductCategory source, IDictionary<Guid, Entity> cache)
		{
			if (source == null)
			{
				return null;
			}
			Entity result;
			if (cache.TryGetValue(source.Id, out result))
			{
				return (IxteMexApiV4::IxteMex.Api.V4.Data.Assortment.IProductCategory)result;
			}

			var productCategory = new Assortment.ProductCategory(source.Id);
			cache.Add(productCategory.Id, productCategory);

			productCategory.Name = source.Name;

			return productCategory;
		}

		internal static IxteMexApiV4::IxteMex.Api.V4.Data.Assortment.ISimpleModifier CreateFrom(this Brarovo.CashServer.Services.Data.ISimpleChoiceBinding source)
		{
			return CreateFrom(source, new Dictionary<Guid, Entity>());
		}

		/// <summary>
		/// A simple modifier is built fresh and is not cached. Only its product goes through the
		/// shared dictionary.
		/// </summary>
		internal static IxteMexApiV4::IxteMex.Api.V4.Data.Assortment.ISimpleModifier CreateFrom(this Brarovo.CashServer.Services.Data.ISimpleChoiceBinding source, IDictionary<Guid, Entity> cache)
		{
			if (source == null)
			{
				return null;
			}

			return new Assortment.SimpleModifier
			{
				AmountIndependentOfParentAmount = source.Product.AmountIndependentOfParentAmount,
				Product = CreateFrom(source.Product, cache),
				MinimumAmount = source.MinimumAmount,
				MaximumAmount = source.MaximumAmount,
				DefaultAmount = source.DefaultAmount,
			};
		}

		internal static IxteMexApiV4::IxteMex.Api.V4.Data.Assortment.IGroupModifier CreateFrom(this Brarovo.CashServer.Services.Data.IGroupChoiceBinding source)
		{
			return CreateFrom(source, new Dictionary<Guid, Entity>());
		}

		/// <summary>
		/// A group modifier is not cached. Its product group and its child products go through the
		/// shared dictionary.
		/// </summary>
		internal static IxteMexApiV4::IxteMex.Api.V4.Data.Assortment.IGroupModifier CreateFrom(this Brarovo.CashServer.Services.Data.IGroupChoiceBinding source, IDictionary<Guid, Entity> cache)
		{
			if (source == null)
			{
				return null;
			}

			var result = new Assortment.GroupModifier();
			result.ProductGroup = CreateFrom(source.ProductGroup, cache);
			// The child bindings are fetched from the Products service, with null filter arguments
			// and false, rather than read from the binding itself. The fixed group variant further
			// down reads ChildBindings directly instead.
			foreach (var item in Services.Products.GetChildBindings(source, null, null, null, false))
			{
				result.Items.Add(CreateFrom(item, cache));
			}
			result.MinimumAmount = source.MinimumAmount;
			result.MaximumAmount = source.MaximumAmount;
			return result;
		}

		internal static IxteMexApiV4::IxteMex.Api.V4.Data.Assortment.IChildModifier CreateFrom(this Brarovo.CashServer.Services.Data.IChildChoiceBinding source)
		{
			return CreateFrom(source, new Dictionary<Guid, Entity>());
		}

		internal static IxteMexApiV4::IxteMex.Api.V4.Data.Assortment.IChildModifier CreateFrom(this Brarovo.CashServer.Services.Data.IChildChoiceBinding source, IDictionary<Guid, Entity> cache)
		{
			if (source == null)
			{
				return null;
			}

			// As with simple modifiers, the flag comes from source.Product, which must be
			// non-null.
			return new Assortment.ChildModifier
			{
				AmountIndependentOfParentAmount = source.Product.AmountIndependentOfParentAmount,
				Product = CreateFrom(source.Product, cache),
				DefaultAmount = source.DefaultAmount,
				HideIfDefaultAmount = source.HideIfDefaultAmount,
				MinimumAmount = source.MinimumAmount,
				MaximumAmount = source.MaximumAmount,
			};
		}

		internal static IxteMexApiV4::IxteMex.Api.V4.Data.Orders.IRemovalType CreateFrom(this Brarovo.CashServer.Services.Data.IRemovalType source)
		{
			if (source == null)
			{
				return null;
			}
			return CreateFrom(source, new Dictionary<Guid, Entity>());
		}

		/// <summary>
		/// Maps a removal type. Its write-off type is converted through an enum mapping extension,
		/// and ReasonRequired becomes CommentRequired.
		/// </summary>
		internal static IxteMexApiV4::IxteMex.Api.V4.Data.Orders.IRemovalType CreateFrom(this Brarovo.CashServer.Services.Data.IRemovalType source, IDictionary<Guid, Entity> cache)
		{
			if (source == null)
			{
				return null;
			}
			Entity result;
			if (cache.TryGetValue(source.Id, out result))
			{
				return (IxteMexApiV4::IxteMex.Api.V4.Data.Orders.IRemovalType)result;
			}

			var removalType = new Orders.RemovalType(source.Id);
			cache.Add(removalType.Id, removalType);

			removalType.Name = source.Name;
			removalType.WriteoffType = source.WriteoffType.ToApiWriteoffType();
			removalType.CommentRequired = source.ReasonRequired;

			return removalType;
		}

		internal static IxteMexApiV4::IxteMex.Api.V4.Data.Orders.IDeletionMethod CreateFrom(this IOrderDeletionMethod source)
		{
			return CreateFrom(source, new Dictionary<Guid, Entity>());
		}

		/// <summary>
		/// A deletion method is not cached even though it carries an Id. Each call builds a new
		/// object, while its removal type is shared through the dictionary.
		/// </summary>
		internal static IxteMexApiV4::IxteMex.Api.V4.Data.Orders.IDeletionMethod CreateFrom(this Brarovo.CashServer.Services.Data.IOrderDeletionMethod source, IDictionary<Guid, Entity> cache)
		{
			if (source == null)
			{
				return null;
			}

			return new Orders.DeletionMethod
			{
				Id = source.Id,
				RemovalType = CreateFrom(source.RemovalType, cache),
				Comment = source.Comment,
			};
		}

		internal static IxteMexApiV4::IxteMex.Api.V4.Data.Orders.IOrderItemProductComment CreateFrom(this Brarovo.CashServer.Services.Data.IProductOrderItemComment source)
		{
			return CreateFrom(source, new Dictionary<Guid, Entity>());
		}

		/// <summary>
		/// An item comment is a plain value copy with no Id, so each call gives a new object.
		/// </summary>
		internal static IxteMexApiV4::IxteMex.Api.V4.Data.Orders.IOrderItemProductComment CreateFrom(this Brarovo.CashServer.Services.Data.IProductOrderItemComment source, IDictionary<Guid, Entity> cache)
		{
			if (source == null)
			{
				return null;
			}

			return new Orders.OrderItemProductComment
			{
				Comment = source.Comment,
				Deleted = source.Deleted,
			};
		}

		/// <summary>
		/// A guest only exists within an order, so every argument is mandatory and null throws
		/// ArgumentNullException. On a cache hit the stored guest is returned even if it was
		/// created under a different parent.
		/// </summary>
		internal static IxteMexApiV4::IxteMex.Api.V4.Data.Orders.IOrderItemGuest CreateFrom(this IBaseOrderGuest source, IDictionary<Guid, Entity> cache, IxteMexApiV4::IxteMex.Api.V4.Data.Orders.IOrder parent, IBaseOrderEntity sourceOrder)
		{
			if (source == null)
			{
				throw new ArgumentNullException("source");
			}
			if (parent == null)
			{
				throw new ArgumentNullException("parent");
			}
			if (sourceOrder == null)
			{
				throw new ArgumentNullException("sourceOrder");
			}
			Entity result;
			if (cache.TryGetValue(source.Id, out result))
			{
				return (IxteMexApiV4::IxteMex.Api.V4.Data.Orders.IOrderItemGuest)result;
			}

			var guest = new Orders.OrderItemGuest(source.Id, parent);
			cache.Add(guest.Id, guest);

			guest.Name = source.Name;
			guest.Rank = source.OrderRank;

			return guest;
		}

		/// <summary>
		/// Projects one order line. This covers its product, amounts, money values, guest, kitchen
		/// timings, status, deletion details, comment, course, kitchen, assigned and available
		/// modifiers, and waiter. It needs the API order as parent and the source order for price,
		/// discount and guest lookups, and null for any of them throws.
		/// </summary>
		internal static IxteMexApiV4::IxteMex.Api.V4.Data.Orders.IOrderItemProduct CreateFrom(this IRootOrderItem source, IDictionary<Guid, Entity> cache, IxteMexApiV4::IxteMex.Api.V4.Data.Orders.IOrder parent, IBaseOrderEntity sourceOrder)
		{
			if (source == null)
			{
				throw new ArgumentNullException("source");
			}
			if (parent == null)
			{
				throw new ArgumentNullException("parent");
			}
			if (sourceOrder == null)
			{
				throw new ArgumentNullException("sourceOrder");
			}
			Entity result;
			if (cache.TryGetValue(source.Id, out result))
			{
				return (IxteMexApiV4::IxteMex.Api.V4.Data.Orders.IOrderItemProduct)result;
			}

			var item = new Orders.OrderItemProduct(source.Id, parent);
			cache.Add(item.Id, item);

			// The source is cast to IDishOrderEntry to reach Dish. A root item that does not
			// implement it throws InvalidCastException here.
			item.Product = CreateFrom(((IDishOrderEntry)source).Dish, cache);
			item.Amount = source.GetAmount();

			// Price and cost are computed by extension methods against the whole source order.
			// Their values can therefore depend on order-level state as well as on the item.
			item.Price = source.CalculatePrice(sourceOrder);
			item.Cost = source.CalculateCost(sourceOrder);
			// The result sum uses the order's applied or fixed discounts and its price infos. Both
			// are fetched from services again for each item, so an order with five items asks for
			// them five times.
			item.ResultSum = source.CalculateOrderItemResultSum(
				sourceOrder,
				Services.Discounts.ApplyOrGetFixedDiscounts(sourceOrder).ToArray(),
				Services.PriceList.CalculateOrGetFixedPriceInfos(sourceOrder));
			// Single requires exactly one guest in the source order with this item's GuestId. Zero
			// matches or several matches throw InvalidOperationException. The guest is created
			// with the item's Order as its parent.
			item.Guest = CreateFrom(sourceOrder.Guests.Single(guest => guest.Id == source.GuestId), cache, item.Order, sourceOrder);
			item.PrintTime = source.PrintTime;
			item.CookingStartTime = source.GetCookingStartTime();
			item.CookingFinishTime = source.GetCookingFinishTime();
			// The cooking time is set only when the source also implements ICookingOrderItem.
			// Otherwise it is null.
			item.CookingTime = (source as ICookingOrderItem)?.CookingRequiredTime;
			item.ServeTime = source.GetServeTime();
			item.Status = source.CalculateOrderItemProductStatus();
			item.Deleted = source.IsDeleted();
			item.DeletionMethod = CreateFrom(source.DeletionMethod, cache);
			item.Comment = CreateFrom(source.GetComment(), cache);
			// The course is converted by a numeric enum cast, so the two course enums must keep
			// matching underlying values.
			item.Course = (IxteMexApiV4::IxteMex.Api.V4.Data.Orders.OrderItemCourse)source.GetCourse();
			item.Kitchen = CreateFrom(source.CookingPlace, cache);

			// Assigned modifiers are projected after PrintTime has been set, because the modifier
			// projector prices each entry using parent.PrintTime. Moving this loop above the
			// PrintTime assignment would price modifiers with an unset time.
			foreach (var modifier in source.GetChoiceBindingEntries())
			{
				item.AssignedModifiers.Add(CreateFrom(modifier, cache, item, sourceOrder));
			}

			// The available simple and group modifiers come from the item's fixed bindings. Each
			// one is built fresh, and only its products and groups are shared through the
			// dictionary.
			foreach (var modifier in source.GetFixedSimpleModifiers())
			{
				item.AvailableSimpleModifiers.Add(CreateFrom(modifier, cache));
			}

			foreach (var modifier in source.GetFixedGroupModifiers())
			{
				item.AvailableGroupModifiers.Add(CreateFrom(modifier, cache));
			}

			item.Waiter = CreateFrom(source.Waiter, cache);

			return item;
		}

		internal static IxteMexApiV4::IxteMex.Api.V4.Data.Orders.IFixedSimpleModifier CreateFrom(this IFixedSimpleChoiceBinding source)
		{
			return CreateFrom(source, new Dictionary<Guid, Entity>());
		}

		/// <summary>
		/// A fixed simple modifier is copied from the binding's own fields. Unlike the non-fixed
		/// variant, AmountIndependentOfParentAmount comes from the binding, not from the product.
		/// </summary>
		internal static IxteMexApiV4::IxteMex.Api.V4.Data.Orders.IFixedSimpleModifier CreateFrom(this IFixedSimpleChoiceBinding source, IDictionary<Guid, Entity> cache)
		{
			if (source == null)
			{
				return null;
			}

			return new Orders.FixedSimpleModifier
			{
				Product = CreateFrom(source.Product, cache),
				MinimumAmount = source.MinimumAmount,
				MaximumAmount = source.MaximumAmount,
				DefaultAmount = source.DefaultAmount,
				AmountIndependentOfParentAmount = source.AmountIndependentOfParentAmount,
			};
		}

		internal static IxteMexApiV4::IxteMex.Api.V4.Data.Orders.IFixedGroupModifier CreateFrom(this IFixedGroupChoiceBinding source)
		{
			return CreateFrom(source, new Dictionary<Guid, Entity>());
		}

		internal static IxteMexApiV4::IxteMex.Api.V4.Data.Orders.IFixedGroupModifier CreateFrom(this IFixedGroupChoiceBinding source, IDictionary<Guid, Entity> cache)
		{
			if (source == null)
			{
				return null;
			}

			var result = new Orders.FixedGroupModifier();
			result.ProductGroup = CreateFrom(source.ProductGroup, cache);
			// Child items come straight from the fixed binding's ChildBindings list, with no
			// service call.
			foreach (var item in source.ChildBindings)
			{
				result.Items.Add(CreateFrom(item, cache));
			}
			result.MinimumAmount = source.MinimumAmount;
			result.MaximumAmount = source.MaximumAmount;
			return result;
		}

		internal static IxteMexApiV4::IxteMex.Api.V4.Data.Orders.IFixedChildModifier CreateFrom(this IFixedChildChoiceBinding source)
		{
			return CreateFrom(source, new Dictionary<Guid, Entity>());
		}

		internal static IxteMexApiV4::IxteMex.Api.V4.Data.Orders.IFixedChildModifier CreateFrom(this IFixedChildChoiceBinding source, IDictionary<Guid, Entity> cache)
		{
			if (source == null)
			{
				return null;
			}

			return new Orders.FixedChildModifier
			{
				Product = CreateFrom(source.Product, cache),
				DefaultAmount = source.DefaultAmount,
				HideIfDefaultAmount = source.HideIfDefaultAmount,
				MinimumAmount = source.MinimumAmount,
				MaximumAmount = source.MaximumAmount,
				AmountIndependentOfParentAmount = source.AmountIndependentOfParentAmount,
			};
		}

		/// <summary>
		/// Projects a modifier entry attached to an order line. The parent must be the API product
		/// item, and both it and the source order are required. Its price depends on the parent's
		/// PrintTime, so the parent must already have that set.
		/// </summary>
		internal static IxteMexApiV4::IxteMex.Api.V4.Data.Orders.IOrderItemModifier CreateFrom(this IChoiceBindingEntry source, IDictionary<Guid, Entity> cache, IxteMexApiV4::IxteMex.Api.V4.Data.Orders.IOrderItemProduct parent, IBaseOrderEntity sourceOrder)
		{
			if (source == null)
			{
				throw new ArgumentNullException("source");
			}
			if (parent == null)
			{
				throw new ArgumentNullException("parent");
			}
			if (sourceOrder == null)
			{
				throw new ArgumentNullException("sourceOrder");
			}
			Entity result;
			if (cache.TryGetValue(source.Id, out result))
			{
				return (IxteMexApiV4::IxteMex.Api.V4.Data.Orders.IOrderItemModifier)result;
			}

			var item = new Orders.OrderItemModifier(source.Id, parent);
			cache.Add(item.Id, item);

			item.Product = CreateFrom(source.Dish, cache);
			item.ProductGroup = CreateFrom(source.ParentGroupModifer, cache);
			item.Amount = source.Amount;
			// The price uses the source order's price category and the parent line's PrintTime. It
			// therefore reflects the category and time in force when the parent line was printed.
			item.Price = Services.PriceList.GetPriceWithCategory(source, null, sourceOrder.GetPriceCategory(), parent.PrintTime);
			// Cost is looked up in the order's price infos under this entry. The infos are fetched
			// once here and fetched again for the result sum below.
			item.Cost = Services.PriceList.CalculateOrGetFixedPriceInfos(sourceOrder)[source].Cost;

			// The result sum is computed the same way as for product lines, from the order's
			// discounts and price infos.
			item.ResultSum = source.CalculateOrderItemResultSum(sourceOrder, Services.Discounts.ApplyOrGetFixedDiscounts(sourceOrder).ToArray(), Services.PriceList.CalculateOrGetFixedPriceInfos(sourceOrder));
			item.Deleted = source.IsDeleted();
			item.DeletionMethod = CreateFrom(source.DeletionMethod, cache);
			item.AmountIndependentOfParentAmount = source.IsAmountIndependentOfParentAmount();

			return item;
		}

		internal static IxteMexApiV4::IxteMex.Api.V4.Data.Orders.IDiscountItem CreateFrom(this Brarovo.CashServer.Services.Data.Discounts.IDiscountItem source)
		{
			return CreateFrom(source, new Dictionary<Guid, Entity>());
		}

		/// <summary>
		/// A discount item is not cached. Its discount type is shared through the dictionary, and
		/// the selective flag is computed by an extension method.
		/// </summary>
		internal static IxteMexApiV4::IxteMex.Api.V4.Data.Orders.IDiscountItem CreateFrom(this Brarovo.CashServer.Services.Data.Discounts.IDiscountItem source, System.Collections.Generic.IDictionary<Guid, Entity> cache)
		{
			if (source == null)
			{
				return null;
			}

			return new Orders.DiscountItem
			{
				DiscountType = CreateFrom(source.Type, cache),
				IsSelectivelyApplied = source.IsSelectivelyApplied(),
			};
		}

		internal static IxteMexApiV4::IxteMex.Api.V4.Data.Orders.IOrder CreateFrom(this IBaseOrderEntity source)
		{
			if (source == null)
			{
				return null;
			}
			return CreateFrom(source, new Dictionary<Guid, Entity>());
		}

		/// <summary>
		/// Projects an order header, meaning its sums, discounts, customers, times, fiscal number,
		/// tables, staff, flags, type and revision. Line items are not added here.
		/// </summary>
		internal static IxteMexApiV4::IxteMex.Api.V4.Data.Orders.IOrder CreateFrom(this IBaseOrderEntity source, IDictionary<Guid, Entity> cache)
		{
			if (source == null)
			{
				return null;
			}

			Entity entityFromCache;
			if (cache.TryGetValue(source.Id, out entityFromCache))
			{
				return (IxteMexApiV4::IxteMex.Api.V4.Data.Orders.IOrder)entityFromCache;
			}
			
			// A source that is an IDeliveryOrderEntity becomes a DeliveryOrder, and any other
			// becomes a plain Order. Both branches set the same fields, and the delivery-specific
			// overload below repeats them as well. A field added to one of the three places has to
			// be added to the other two to keep the outputs consistent.
			if (source is IDeliveryOrderEntity)
			{
				var order = new Orders.DeliveryOrder(source.Id);
				cache.Add(order.Id, order);

				// The full sum and the result sum are computed by the Orders service at projection
				// time. They are not read from stored fields.
				order.FullSum = Services.Orders.GetFullSum(source);
				order.ResultSum = Services.Orders.GetResultSum(source);

				foreach (var discount in source.Discounts.Items)
				{
					order.Discounts.Add(CreateFrom(discount, cache));
				}

				// Customers are resolved through the Orders service and mapped to clients through
				// the shared dictionary. A customer who is also a delivery's client therefore maps
				// to the same object.
				foreach (var customer in Services.Orders.GetOrderCustomers(source))
				{
					order.Customers.Add(CreateFrom(customer, cache));
				}

				order.Status = source.Status.ToApiOrderStatus();
				order.OpenTime = source.OpenTime;
				order.BillTime = source.PrechequeTime;
				// Without CloseInfo the order counts as not closed, so CloseTime is null. The
				// cashier below is null for the same reason.
				order.CloseTime = source.CloseInfo == null ? null : source.CloseInfo.CloseTime;
				// Casting to int? makes an empty list give null instead of 0. For example, the
				// numbers [101, 102] give 102, and an empty list gives null.
				order.FiscalChequeNumber = source.FiscalChequeNumbers.Cast<int?>().LastOrDefault();
				order.Number = source.Number;
				foreach (var table in source.Tables)
				{
					order.Tables.Add(CreateFrom(table, cache));
				}
				order.Waiter = CreateFrom(source.Waiter, cache);
				order.Cashier = CreateFrom(source.CloseInfo == null ? null : source.CloseInfo.Cashier, cache);
				order.IsBanquetOrder = source.IsBanquetOrder();
				order.ProcessedPaymentsSum = source.ProcessedPaymentsSum();
				order.EstimatedGuestsCount = source.InitialGuestsAmount;
				order.Type = CreateFrom(source.OrderType, cache);
				order.OriginName = source.OriginName;
				// The revision comes from SyncRevision on the source.
				order.Revision = source.SyncRevision;

				return order;
			}
			else
			{
				// Non-delivery path. It fills the same fields as the branch above, and only the
				// constructed type differs.
				var order = new Orders.Order(source.Id);
				cache.Add(order.Id, order);

				order.FullSum = Services.Orders.GetFullSum(source);
				order.ResultSum = Services.Orders.GetResultSum(source);

				foreach (var discount in source.Discounts.Items)
				{
					order.Discounts.Add(CreateFrom(discount, cache));
				}

				foreach (var customer in Services.Orders.GetOrderCustomers(source))
				{
					order.Customers.Add(CreateFrom(customer, cache));
				}

				order.Status = source.Status.ToApiOrderStatus();
				order.OpenTime = source.OpenTime;
				order.BillTime = source.PrechequeTime;
				order.CloseTime = source.CloseInfo == null ? null : source.CloseInfo.CloseTime;
				order.FiscalChequeNumber = source.FiscalChequeNumbers.Cast<int?>().LastOrDefault();
				order.Number = source.Number;
				foreach (var table in source.Tables)
				{
					order.Tables.Add(CreateFrom(table, cache));
				}
				order.Waiter = CreateFrom(source.Waiter, cache);
				order.Cashier = CreateFrom(source.CloseInfo == null ? null : source.CloseInfo.Cashier, cache);
				order.IsBanquetOrder = source.IsBanquetOrder();
				order.ProcessedPaymentsSum = source.ProcessedPaymentsSum();
				order.EstimatedGuestsCount = source.InitialGuestsAmount;
				order.Type = CreateFrom(source.OrderType, cache);
				order.OriginName = source.OriginName;
				order.Revision = source.SyncRevision;

				return order;
			}
		}

		internal static IxteMexApiV4::IxteMex.Api.V4.Data.Orders.IDeliveryOrder CreateFrom(this IDeliveryOrderEntity source)
		{
			if (source == null)
			{
				return null;
			}
			return CreateFrom(source, new Dictionary<Guid, Entity>());
		}

		/// <summary>
		/// Direct projection for a source already known to be a delivery order. The base-order
		/// overload above also builds a DeliveryOrder for such a source. The cast on a cache hit
		/// therefore holds whichever of the two overloads stored the Id first.
		/// </summary>
		internal static IxteMexApiV4::IxteMex.Api.V4.Data.Orders.IDeliveryOrder CreateFrom(this IDeliveryOrderEntity source, IDictionary<Guid, Entity> cache)
		{
			if (source == null)
			{
				return null;
			}

			Entity entityFromCache;
			if (cache.TryGetValue(source.Id, out entityFromCache))
			{
				return (IxteMexApiV4::IxteMex.Api.V4.Data.Orders.IDeliveryOrder)entityFromCache;
			}

			var order = new Orders.DeliveryOrder(source.Id);
			cache.Add(order.Id, order);

			order.FullSum = Services.Orders.GetFullSum(source);
			order.ResultSum = Services.Orders.GetResultSum(source);

			foreach (var discount in source.Discounts.Items)
			{
				order.Discounts.Add(CreateFrom(discount, cache));
			}

			foreach (var customer in Services.Orders.GetOrderCustomers(source))
			{
				order.Customers.Add(CreateFrom(customer, cache));
			}

			order.Status = source.Status.ToApiOrderStatus();
			order.OpenTime = source.OpenTime;
			order.BillTime = source.PrechequeTime;
			order.CloseTime = source.CloseInfo == null ? null : source.CloseInfo.CloseTime;
			order.FiscalChequeNumber = source.FiscalChequeNumbers.Cast<int?>().LastOrDefault();
			order.Number = source.Number;
			foreach (var table in source.Tables)
			{
				order.Tables.Add(CreateFrom(table, cache));
			}
			order.Waiter = CreateFrom(source.Waiter, cache);
			order.Cashier = CreateFrom(source.CloseInfo == null ? null : source.CloseInfo.Cashier, cache);
			order.IsBanquetOrder = source.IsBanquetOrder();
			order.ProcessedPaymentsSum = source.ProcessedPaymentsSum();
			order.EstimatedGuestsCount = source.InitialGuestsAmount;
			order.Type = CreateFrom(source.OrderType, cache);
			order.OriginName = source.OriginName;
			order.Revision = source.SyncRevision;

			return order;
		}

		internal static IxteMexApiV4::IxteMex.Api.V4.Data.Orders.ICookingPlaceType CreateFrom(this Brarovo.CashServer.Services.Data.ICookingPlaceType source)
		{
			return CreateFrom(source, new Dictionary<Guid, Entity>());
		}

		internal static IxteMexApiV4::IxteMex.Api.V4.Data.Orders.ICookingPlaceType CreateFrom(this Brarovo.CashServer.Services.Data.ICookingPlaceType source, IDictionary<Guid, Entity> cache)
		{
			if (source == null)
			{
				return null;
			}

			// A cooking place type is built fresh on each call with its Id and name, and it is not
			// added to the dictionary.
			return new Orders.CookingPlaceType
			{
				Id = source.Id,
				Name = source.Name,
			};
		}

		internal static IxteMexApiV4::IxteMex.Api.V4.Data.Orders.IDeliveryTerminalWorkload CreateFrom(this Brarovo.CashServer.Services.Data.IDeliveryTerminalWorkload source)
		{
			return CreateFrom(source, new Dictionary<Guid, Entity>());
		}

		/// <summary>
		/// Maps a terminal's workload as one entry per kitchen, a courier count and the peak flag.
		/// </summary>
		internal static IxteMexApiV4::IxteMex.Api.V4.Data.Orders.IDeliveryTerminalWorkload CreateFrom(this Brarovo.CashServer.Services.Data.IDeliveryTerminalWorkload source, IDictionary<Guid, Entity> cache)
		{
			if (source == null)
			{
				return null;
			}

			var result = new Orders.DeliveryTerminalWorkload();
			foreach (var workload in source.KitchenWorkload)
			{
				result.KitchenWorkload.Add(CreateFrom(workload, cache));
			}
			// Only the number of courier workload entries is exposed. The per-courier details are
			// not projected.
			result.CouriersCount = source.CourierWorkload.Count;
			result.IsTimePeak = source.IsTimePeak;
			return result;
		}

		internal static IxteMexApiV4::IxteMex.Api.V4.Data.Orders.IKitchenWorkload CreateFrom(this Brarovo.CashServer.Services.Data.IKitchenWorkload source)
		{
			return CreateFrom(source, new Dictionary<Guid, Entity>());
		}

		internal static IxteMexApiV4::IxteMex.Api.V4.Data.Orders.IKitchenWorkload CreateFrom(this Brarovo.CashServer.Services.Data.IKitchenWorkload source, IDictionary<Guid, Entity> cache)
		{
			if (source == null)
			{
				return null;
			}

			// The cooking place type is built fresh, because its projector does not use the
			// dictionary.
			return new Orders.KitchenWorkload
			{
				CookingPlaceType = CreateFrom(source.CookingPlaceType, cache),
				KitchenWorkloadInMinutes = source.KitchenWorkloadInMinutes,
				CookCount = source.CookCount,
			};
		}

		internal static IxteMexApiV4::IxteMex.Api.V4.Data.Orders.IPriceCategory CreateFrom(this Brarovo.CashServer.Services.Data.IClientPriceCategory source)
		{
			if (source == null)
			{
				return null;
			}
			return CreateFrom(source, new Dictionary<Guid, Entity>());
		}

		internal static IxteMexApiV4::IxteMex.Api.V4.Data.Orders.IPriceCategory CreateFrom(this Brarovo.CashServer.Services.Data.IClientPriceCategory source, IDictionary<Guid, Entity> cache)
		{
			if (source == null)
			{
				return null;
			}
			Entity result;
			if (cache.TryGetValue(source.Id, out result))
			{
				return (IxteMexApiV4::IxteMex.Api.V4.Data.Orders.IPriceCategory)result;
			}

			var priceCategory = new Orders.PriceCategory(source.Id);
			cache.Add(priceCategory.Id, priceCategory);

			priceCategory.Name = source.Name;
			priceCategory.Deleted = source.Deleted;
			priceCategory.Code = source.Code;
			priceCategory.CanApplyManually = source.AssignableManually;

			return priceCategory;
		}

		internal static IxteMexApiV4::IxteMex.Api.V4.Data.Orders.IDiscountType CreateFrom(this Brarovo.CashServer.Services.Data.IBaseDiscountType source)
		{
			if (source == null)
			{
				return null;
			}
			return CreateFrom(source, new Dictionary<Guid, Entity>());
		}

		/// <summary>
		/// Maps a discount type. The applicability flags are partly copied and partly computed by
		/// extension methods.
		/// </summary>
		internal static IxteMexApiV4::IxteMex.Api.V4.Data.Orders.IDiscountType CreateFrom(this Brarovo.CashServer.Services.Data.IBaseDiscountType source, IDictionary<Guid, Entity> cache)
		{
			if (source == null)
			{
				return null;
			}
			Entity result;
			if (cache.TryGetValue(source.Id, out result))
			{
				return (IxteMexApiV4::IxteMex.Api.V4.Data.Orders.IDiscountType)result;
			}

			var discountType = new Orders.DiscountType(source.Id);
			cache.Add(discountType.Id, discountType);

			discountType.Name = source.Name;
			discountType.Deleted = source.Deleted;
			discountType.IsActive = source.IsActive;
			discountType.CanApplyManually = source.IsManual;
			// Applying by card number needs both a card discount and the card-number flag. For
			// example, IsCard true with CanApplyByCardNumber false gives false.
			discountType.CanApplyByCardNumber = source.IsCard && source.CanApplyByCardNumber;
			discountType.DiscountByFlexibleSum = source.DiscountByFlexibleSum();
			discountType.CanApplyByDiscountCard = source.CanApplyByDiscountCard();
			discountType.CanApplySelectively = source.CanApplySelectively();

			return discountType;
		}

		internal static IxteMexApiV4::IxteMex.Api.V4.Data.Orders.IDiscountCard CreateFrom(this Brarovo.CashServer.Services.Data.IDiscountCard source)
		{
			if (source == null)
			{
				return null;
			}
			return CreateFrom(source, new Dictionary<Guid, Entity>());
		}

		internal static IxteMexApiV4::IxteMex.Api.V4.Data.Orders.IDiscountCard CreateFrom(this Brarovo.CashServer.Services.Data.IDiscountCard source, IDictionary<Guid, Entity> cache)
		{
			if (source == null)
			{
				return null;
			}
			Entity result;
			if (cache.TryGetValue(source.Id, out result))
			{
				return (IxteMexApiV4::IxteMex.Api.V4.Data.Orders.IDiscountCard)result;
			}

			var discountCard = new Orders.DiscountCard(source.Id);
			cache.Add(discountCard.Id, discountCard);
			// The card's discount type is resolved through the dictionary. It is the same object
			// as that type when it also appears on the order's discounts in the same projection.
			discountCard.DiscountType = CreateFrom(source.Type, cache);
			discountCard.CardNumber = source.Card;

			return discountCard;
		}

		internal static IxteMexApiV4::IxteMex.Api.V4.Data.Kitchen.IKitchenOrder CreateFrom(this Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder source)
		{
			if (source == null)
			{
				return null;
			}
			return CreateFrom(source, new Dictionary<Guid, Entity>());
		}

		/// <summary>
		/// Maps a kitchen order with its number, table, waiter and product lines. All of them are
		/// shared through the dictionary.
		/// </summary>
		internal static IxteMexApiV4::IxteMex.Api.V4.Data.Kitchen.IKitchenOrder CreateFrom(this Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder source, IDictionary<Guid, Entity> cache)
		{
			if (source == null)
			{
				return null;
			}
			Entity result;
			if (cache.TryGetValue(source.Id, out result))
			{
				return (IxteMexApiV4::IxteMex.Api.V4.Data.Kitchen.IKitchenOrder)result;
			}

			var kitchenOrder = new Kitchen.KitchenOrder(source.Id);
			cache.Add(kitchenOrder.Id, kitchenOrder);
			kitchenOrder.Number = source.Number;
			kitchenOrder.Table = CreateFrom(source.Table, cache);
			kitchenOrder.Waiter = CreateFrom(source.Waiter, cache);
			// Only the product items produced by ToApiProductOrderItems from source.Items are
			// projected as lines.
			foreach (var orderItem in source.Items.ToApiProductOrderItems())
			{
				kitchenOrder.Items.Add(CreateFrom(orderItem, cache));
			}
			return kitchenOrder;
		}

		internal static IxteMexApiV4::IxteMex.Api.V4.Data.Kitchen.IKitchenOrderItemProduct CreateFrom(this Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrderProductItem source)
		{
			if (source == null)
			{
				return null;
			}
			return CreateFrom(source, new Dictionary<Guid, Entity>());
		}

		internal static IxteMexApiV4::IxteMex.Api.V4.Data.Kitchen.IKitchenOrderItemProduct CreateFrom(this Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrderProductItem source, IDictionary<Guid, Entity> cache)
		{
			if (source == null)
			{
				return null;
			}
			Entity result;
			if (cache.TryGetValue(source.Id, out result))
			{
				return (IxteMexApiV4::IxteMex.Api.V4.Data.Kitchen.IKitchenOrderItemProduct)result;
			}

			var kitchenItem = new Kitchen.KitchenOrderItemProduct(source.Id);
			cache.Add(kitchenItem.Id, kitchenItem);
			kitchenItem.Amount = source.Amount;
			kitchenItem.Product = CreateFrom(source.Dish, cache);
			kitchenItem.Kitchen = CreateFrom(source.Kitchen, cache);
			kitchenItem.Deleted = source.Deleted;
			// The course is converted by a numeric enum cast between the kitchen and API course
			// enums, so their values must line up.
			kitchenItem.Course = (IxteMexApiV4::IxteMex.Api.V4.Data.Orders.OrderItemCourse)source.Course;
			kitchenItem.ServeGroupNumber = source.ServeGroupNumber;
			kitchenItem.IsCookingStarted = source.IsCookingStarted;
			kitchenItem.PrintTime = source.PrintTime;
			kitchenItem.EstimatedCookingBeginTime = source.EstimatedCookingBeginTime;
			// The four processing stage start times are copied as they are, and each can be unset
			// independently.
			kitchenItem.Processing1BeginTime = source.Processing1BeginTime;
			kitchenItem.Processing2BeginTime = source.Processing2BeginTime;
			kitchenItem.Processing3BeginTime = source.Processing3BeginTime;
			kitchenItem.Processing4BeginTime = source.Processing4BeginTime;
			kitchenItem.ProcessingCompleteTime = source.ProcessingCompletedTime;
			kitchenItem.ServeTime = source.ServeTime;
			kitchenItem.ProcessingStatus = source.ProcessingStatus.ToApiProcessingStatus();
			kitchenItem.CookingTime = source.GetCookingTime();
			// Each comment is built fresh. Modifiers are projected through the dictionary, keyed
			// by their own Ids.
			kitchenItem.Comment = CreateFrom(source.Comment, cache);
			foreach (var modifier in source.Modifiers)
			{
				kitchenItem.Modifiers.Add(CreateFrom(modifier, cache));
			}
			return kitchenItem;
		}

		internal static IxteMexApiV4::IxteMex.Api.V4.Data.Kitchen.IKitchenOrderItemProductComment CreateFrom(this Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrderProductItemComment source)
		{
			return CreateFrom(source, new Dictionary<Guid, Entity>());
		}

		internal static IxteMexApiV4::IxteMex.Api.V4.Data.Kitchen.IKitchenOrderItemProductComment CreateFrom(this Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrderProductItemComment source, IDictionary<Guid, Entity> cache)
		{
			if (source == null)
			{
				return null;
			}

			return new Kitchen.KitchenOrderItemProductComment
			{
				Comment = source.Comment,
				Deleted = source.Deleted,
			};
		}

		internal static IxteMexApiV4::IxteMex.Api.V4.Data.Kitchen.IKitchenOrderItemModifier CreateFrom(this Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrderModifierItem source)
		{
			if (source == null)
			{
				return null;
			}
			return CreateFrom(source, new Dictionary<Guid, Entity>());
		}

		/// <summary>
		/// Maps a kitchen modifier line. Its timings mirror those of the product line.
		/// </summary>
		internal static IxteMexApiV4::IxteMex.Api.V4.Data.Kitchen.IKitchenOrderItemModifier CreateFrom(this Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrderModifierItem source, IDictionary<Guid, Entity> cache)
		{
			if (source == null)
			{
				return null;
			}
			Entity result;
			if (cache.TryGetValue(source.Id, out result))
			{
				return (IxteMexApiV4::IxteMex.Api.V4.Data.Kitchen.IKitchenOrderItemModifier)result;
			}

			var kitchenItem = new Kitchen.KitchenOrderItemModifier(source.Id);
			cache.Add(kitchenItem.Id, kitchenItem);
			kitchenItem.Amount = source.Amount;
			kitchenItem.AmountIndependentOfParentAmount = source.AmountIndependentOfParentAmount;
			kitchenItem.Product = CreateFrom(source.Dish, cache);
			kitchenItem.Kitchen = CreateFrom(source.Kitchen, cache);
			kitchenItem.Deleted = source.Deleted;
			kitchenItem.EstimatedCookingBeginTime = source.EstimatedCookingBeginTime;
			kitchenItem.Processing1BeginTime = source.Processing1BeginTime;
			kitchenItem.Processing2BeginTime = source.Processing2BeginTime;
			kitchenItem.Processing3BeginTime = source.Processing3BeginTime;
			kitchenItem.Processing4BeginTime = source.Processing4BeginTime;
			kitchenItem.ProcessingCompleteTime = source.ProcessingCompletedTime;
			kitchenItem.ServeTime = source.ServeTime;
			kitchenItem.ProcessingStatus = source.ProcessingStatus.ToApiProcessingStatus();
			// A cooking time is given only for modifiers that are cooked separately. For any other
			// modifier it is null.
			kitchenItem.CookingTime = source.IsSeparate ? source.GetCookingTime() : null;
			kitchenItem.IsSeparate = source.IsSeparate;
			return kitchenItem;
		}

		internal static IxteMexApiV4::IxteMex.Api.V4.Data.PreliminaryOrders.IPreliminaryOrderItemModifier CreateFrom(this PreliminaryOrderModifierItem source)
		{
			return CreateFrom(source, new Dictionary<Guid, Entity>());
		}

		/// <summary>
		/// Preliminary order parts have no Id. This modifier and the product item below are built
		/// fresh on every call, and only their dishes are shared.
		/// </summary>
		internal static IxteMexApiV4::IxteMex.Api.V4.Data.PreliminaryOrders.IPreliminaryOrderItemModifier CreateFrom(this PreliminaryOrderModifierItem source, IDictionary<Guid, Entity> cache)
		{
			if (source == null)
			{
				return null;
			}

			return new PreliminaryOrders.PreliminaryOrderItemModifier
			{
				Dish = CreateFrom(source.Dish, cache),
				Amount = source.Amount,
				IsChildModifier = source.IsChildModifier,
			};
		}

		internal static IxteMexApiV4::IxteMex.Api.V4.Data.PreliminaryOrders.IPreliminaryOrderItemProduct CreateFrom(this PreliminaryOrderProductItem source)
		{
			return CreateFrom(source, new Dictionary<Guid, Entity>());
		}

		internal static IxteMexApiV4::IxteMex.Api.V4.Data.PreliminaryOrders.IPreliminaryOrderItemProduct CreateFrom(this PreliminaryOrderProductItem source, IDictionary<Guid, Entity> cache)
		{
			if (source == null)
			{
				return null;
			}

			var preliminaryOrderItemProduct = new IxteMexApiV4::IxteMex.Api.V4.Data.PreliminaryOrders.PreliminaryOrderItemProduct();
			preliminaryOrderItemProduct.Dish = CreateFrom(source.Dish, cache);
			preliminaryOrderItemProduct.Amount = source.Amount;
			foreach (var modifier in source.Modifiers)
			{
				preliminaryOrderItemProduct.Modifiers.Add(CreateFrom(modifier, cache));
			}

			return preliminaryOrderItemProduct;
		}

		internal static IxteMexApiV4::IxteMex.Api.V4.Data.PreliminaryOrders.IPreliminaryOrder CreateFrom(this Brarovo.CashServer.Services.Data.PreliminaryOrders.IPreliminaryOrder source)
		{
			if (source == null)
			{
				return null;
			}
			return CreateFrom(source, new Dictionary<Guid, Entity>());
		}

		/// <summary>
		/// Maps a preliminary order. Its product lines are built fresh, while their dishes are
		/// shared through the dictionary.
		/// </summary>
		internal static IxteMexApiV4::IxteMex.Api.V4.Data.PreliminaryOrders.IPreliminaryOrder CreateFrom(this Brarovo.CashServer.Services.Data.PreliminaryOrders.IPreliminaryOrder source, IDictionary<Guid, Entity> cache)
		{
			if (source == null)
			{
				return null;
			}
			Entity result;
			if (cache.TryGetValue(source.Id, out result))
			{
				return (IxteMexApiV4::IxteMex.Api.V4.Data.PreliminaryOrders.IPreliminaryOrder)result;
			}

			var preliminaryOrder = new PreliminaryOrders.PreliminaryOrder(source.Id);
			cache.Add(preliminaryOrder.Id, preliminaryOrder);
			preliminaryOrder.CreateTime = source.CreateTime;
			preliminaryOrder.Number = source.Number;
			preliminaryOrder.OriginName = source.OriginName;
			foreach (var product in source.Products)
			{
				preliminaryOrder.Products.Add(CreateFrom(product, cache));
			}

			return preliminaryOrder;
		}

		internal static IxteMexApiV4::IxteMex.Api.V4.Data.ProductStocks.IProductBatch CreateFrom(this ProductBatch source)
		{
			return CreateFrom(source, new Dictionary<Guid, Entity>());
		}

		/// <summary>
		/// A batch is a plain copy of its cooking time and amount.
		/// </summary>
		internal static IxteMexApiV4::IxteMex.Api.V4.Data.ProductStocks.IProductBatch CreateFrom(this ProductBatch source, IDictionary<Guid, Entity> cache)
		{
			if (source == null)
			{
				return null;
			}

			return new ProductStocks.ProductBatch
			{
				CookingTime = source.CookingTime,
				Amount = source.Amount,
			};
		}

		internal static IxteMexApiV4::IxteMex.Api.V4.Data.ProductStocks.IProductStock CreateFrom(this ProductStock source)
		{
			return CreateFrom(source, new Dictionary<Guid, Entity>());
		}

		/// <summary>
		/// A product stock is not cached. Its product is shared, its batches are copied, and the
		/// cook debt is computed.
		/// </summary>
		internal static IxteMexApiV4::IxteMex.Api.V4.Data.ProductStocks.IProductStock CreateFrom(this ProductStock source, IDictionary<Guid, Entity> cache)
		{
			if (source == null)
			{
				return null;
			}

			var productStock = new ProductStocks.ProductStock();
			productStock.Product = CreateFrom(source.Product, cache);
			foreach (var batch in source.Batches)
			{
				productStock.Batches.Add(CreateFrom(batch, cache));
			}
			// CookDebt is the total amount not yet distributed, as computed by an extension method
			// on the stock.
			productStock.CookDebt = source.GetTotalUndistributedAmount();

			return productStock;
		}

		internal static IxteMexApiV4::IxteMex.Api.V4.Data.ProductStocks.IProductStocksList CreateFrom(this IProductStocksContainer source)
		{
			if (source == null)
			{
				return null;
			}
			return CreateFrom(source, new Dictionary<Guid, Entity>());
		}

		/// <summary>
		/// A stocks list is cached by the container's Id, and every stock under
		/// ProductStocks.Stocks is projected.
		/// </summary>
		internal static IxteMexApiV4::IxteMex.Api.V4.Data.ProductStocks.IProductStocksList CreateFrom(this IProductStocksContainer source, IDictionary<Guid, Entity> cache)
		{
			if (source == null)
			{
				return null;
			}
			Entity result;
			if (cache.TryGetValue(source.Id, out result))
			{
				return (IxteMexApiV4::IxteMex.Api.V4.Data.ProductStocks.IProductStocksList)result;
			}

			var productStocksList = new ProductStocks.ProductStocksList(source.Id);
			cache.Add(productStocksList.Id, productStocksList);

			foreach (var stock in source.ProductStocks.Stocks)
			{
				productStocksList.Stocks.Add(CreateFrom(stock, cache));
			}

			return productStocksList;
		}

		internal static IxteMexApiV4::IxteMex.Api.V4.Data.Brd.IDelivery CreateFrom(this Brarovo.CashServer.Services.Data.IDelivery source)
		{
			if (source == null)
			{
				return null;
			}
			return CreateFrom(source, new Dictionary<Guid, Entity>());
		}

		/// <summary>
		/// Maps a delivery with its order, client, courier, operator, cancel cause, address,
		/// contact data, time fields, problem state, marketing source, coordinates and route index.
		/// </summary>
		internal static IxteMexApiV4::IxteMex.Api.V4.Data.Brd.IDelivery CreateFrom(this Brarovo.CashServer.Services.Data.IDelivery source, IDictionary<Guid, Entity> cache)
		{
			if (source == null)
			{
				return null;
			}
			Entity result;
			if (cache.TryGetValue(source.Id, out result))
			{
				return (IxteMexApiV4::IxteMex.Api.V4.Data.Brd.IDelivery)result;
			}

			var delivery = new Brd.Delivery(source.Id);
			cache.Add(delivery.Id, delivery);

			delivery.SourceId = source.SourceId;
			// The order is fetched with GetOrder and projected through the dictionary. Number,
			// SourceKey and PersonsCount dereference GetOrder() again, so it must return an order
			// for every delivery passed here.
			delivery.Order = CreateFrom(source.GetOrder(), cache);
			delivery.Client = CreateFrom(source.GetCustomer(), cache);
			delivery.Number = source.GetOrder().Number;
			delivery.Courier = CreateFrom(source.Courier, cache);
			delivery.DeliveryOperator = CreateFrom(source.DeliveryOperator, cache);
			delivery.IsCourierSelectedManually = source.IsCourierSelectedManually;
			delivery.Status = source.Status.ToApiDeliveryStatus();
			delivery.CancelCause = CreateFrom(source.CancelCause, cache);
			delivery.CancelTime = source.CancelTime;
			delivery.Phone = source.Phone;
			delivery.Email = source.Email;
			delivery.Comment = source.Comment;
			delivery.Address = CreateFrom(source.Address, cache);
			delivery.CreateTime = source.CreateTime;
			delivery.ExpectedDeliverTime = source.DeliverTime;
			delivery.ConfirmTime = source.ConfirmTime;
			delivery.BillTime = source.BillDateTime;
			delivery.PrintTime = source.PrintTime;
			delivery.SendTime = source.SendTime();
			delivery.ActualDeliverTime = source.ActualTime;
			delivery.CloseTime = source.CloseTime;
			delivery.PredictedCookingCompleteTime = source.PredictedCookingCompleteTime;
			delivery.PredictedDeliveryTime = source.PredictedDeliveryTime;
			delivery.IsPrintedBillActual = source.IsPrintedBillActual;
			// Minutes are turned into a TimeSpan. For example, 45 gives 00:45:00, and a missing
			// value gives null.
			delivery.Duration = source.DeliveryDurationInMinutes.HasValue ? TimeSpan.FromMinutes(source.DeliveryDurationInMinutes.Value) : null;
			delivery.HasProblem = source.HasProblem;
			delivery.ProblemComment = source.ProblemComment;
			delivery.SourceKey = source.GetOrder().OriginName;
			delivery.SplitBetweenPersons = source.SplitBetweenPersons;
			delivery.PersonsCount = source.GetOrder().InitialGuestsAmount;
			delivery.MarketingSource = CreateFrom(source.MarketingSource, cache);
			delivery.Latitude = source.Latitude;
			delivery.Longitude = source.Longitude;
			delivery.IndexInCourierRoute = source.IndexInCourierRoute;
			delivery.IsCustomerAuthorizedInBraratroNet = source.IsCustomerAuthorizedInBraratroBiz;
			delivery.IsCustomerAuthorizedInBraratroBiz = source.IsCustomerAuthorizedInBraratroBiz;
			// Revision is always set to 0 here and is not read from the source.
			delivery.Revision = 0;

			return delivery;
		}

		internal static IxteMexApiV4::IxteMex.Api.V4.Data.Brd.IDeliveryCancelCause CreateFrom(this Brarovo.CashServer.Services.Data.IDeliveryCancelCause source)
		{
			if (source == null)
			{
				return null;
			}
			return CreateFrom(source, new Dictionary<Guid, Entity>());
		}

		internal static IxteMexApiV4::IxteMex.Api.V4.Data.Brd.IDeliveryCancelCause CreateFrom(this Brarovo.CashServer.Services.Data.IDeliveryCancelCause source, IDictionary<Guid, Entity> cache)
		{
			if (source == null)
			{
				return null;
			}
			Entity result;
			if (cache.TryGetValue(source.Id, out result))
			{
				return (IxteMexApiV4::IxteMex.Api.V4.Data.Brd.IDeliveryCancelCause)result;
			}

			var deliveryCancelCause = new Brd.DeliveryCancelCause(source.Id);
			cache.Add(deliveryCancelCause.Id, deliveryCancelCause);

			deliveryCancelCause.Name = source.Name;

			return deliveryCancelCause;
		}

		internal static IxteMexApiV4::IxteMex.Api.V4.Data.Brd.IReserve CreateFrom(this Brarovo.CashServer.Services.Data.IReserveEntity source)
		{
			if (source == null)
			{
				return null;
			}
			return CreateFrom(source, new Dictionary<Guid, Entity>());
		}

		/// <summary>
		/// Maps a table reservation with its order, client, times, status, tables and flags.
		/// </summary>
		internal static IxteMexApiV4::IxteMex.Api.V4.Data.Brd.IReserve CreateFrom(this Brarovo.CashServer.Services.Data.IReserveEntity source, IDictionary<Guid, Entity> cache)
		{
			if (source == null)
			{
				return null;
			}
			Entity result;
			if (cache.TryGetValue(source.Id, out result))
			{
				return (IxteMexApiV4::IxteMex.Api.V4.Data.Brd.IReserve)result;
			}

			var reserve = new Brd.Reserve(source.Id);
			cache.Add(reserve.Id, reserve);

			// TryGetOrder may give no order, and then Order is null.
			reserve.Order = CreateFrom(source.TryGetOrder(), cache);
			reserve.Client = CreateFrom(source.GetCustomer(), cache);
			reserve.GuestsComingTime = source.GuestComing;
			reserve.EstimatedStartTime = source.DateTime;
			reserve.Comment = source.Comment;
			reserve.Status = source.Status.ToApiReserveStatus();
			// Reserved tables are shared through the dictionary with any section or order tables
			// in the same projection.
			foreach (var table in source.ReservedTables)
			{
				reserve.Tables.Add(CreateFrom(table, cache));
			}
			reserve.GuestsCount = source.GuestsCount;
			reserve.Duration = source.Duration;
			reserve.ShouldRemind = source.ShouldRemind;

			return reserve;
		}

		internal static IxteMexApiV4::IxteMex.Api.V4.Data.Brd.IRegion CreateFrom(this Brarovo.CashServer.Services.Data.IRegion source)
		{
			if (source == null)
			{
				return null;
			}
			return CreateFrom(source, new Dictionary<Guid, Entity>());
		}

		internal static IxteMexApiV4::IxteMex.Api.V4.Data.Brd.IRegion CreateFrom(this Brarovo.CashServer.Services.Data.IRegion source, IDictionary<Guid, Entity> cache)
		{
			if (source == null)
			{
				return null;
			}
			Entity result;
			if (cache.TryGetValue(source.Id, out result))
			{
				return (IxteMexApiV4::IxteMex.Api.V4.Data.Brd.IRegion)result;
			}

			var region = new Brd.Region(source.Id);
			cache.Add(region.Id, region);

			region.Name = source.Name;

			return region;
		}

		internal static IxteMexApiV4::IxteMex.Api.V4.Data.Brd.ICity CreateFrom(this Brarovo.CashServer.Services.Data.ICity source)
		{
			if (source == null)
			{
				return null;
			}
			return CreateFrom(source, new Dictionary<Guid, Entity>());
		}

		/// <summary>
		/// Maps a city. Deleted cities are still projected, but they are marked inactive.
		/// </summary>
		internal static IxteMexApiV4::IxteMex.Api.V4.Data.Brd.ICity CreateFrom(this Brarovo.CashServer.Services.Data.ICity source, IDictionary<Guid, Entity> cache)
		{
			if (source == null)
			{
				return null;
			}
			Entity result;
			if (cache.TryGetValue(source.Id, out result))
			{
				return (IxteMexApiV4::IxteMex.Api.V4.Data.Brd.ICity)result;
			}

			var city = new Brd.City(source.Id);
			cache.Add(city.Id, city);

			city.Name = source.Name;
			city.IsActive = !source.Deleted;

			return city;
		}

		internal static IxteMexApiV4::IxteMex.Api.V4.Data.Brd.IStreet CreateFrom(this IStreetEntity source)
		{
			if (source == null)
			{
				return null;
			}
			return CreateFrom(source, new Dictionary<Guid, Entity>());
		}

		/// <summary>
		/// Maps a street with its city. IsActive inverts IsDeleted, and the revision is taken from
		/// LocalRevision.
		/// </summary>
		internal static IxteMexApiV4::IxteMex.Api.V4.Data.Brd.IStreet CreateFrom(this IStreetEntity source, IDictionary<Guid, Entity> cache)
		{
			if (source == null)
			{
				return null;
			}
			Entity result;
			if (cache.TryGetValue(source.Id, out result))
			{
				return (IxteMexApiV4::IxteMex.Api.V4.Data.Brd.IStreet)result;
			}

			var street = new Brd.Street(source.Id);
			cache.Add(street.Id, street);

			street.Name = source.Name;
			street.IsActive = !source.IsDeleted;
			street.City = CreateFrom(source.City, cache);
			street.Revision = source.LocalRevision;

			return street;
		}

		internal static IxteMexApiV4::IxteMex.Api.V4.Data.Brd.IAddress CreateFrom(this Address source)
		{
			return CreateFrom(source, new Dictionary<Guid, Entity>());
		}

		/// <summary>
		/// An address is built fresh and not cached. Its region and street are shared, and the
		/// street is fetched through GetStreet.
		/// </summary>
		internal static IxteMexApiV4::IxteMex.Api.V4.Data.Brd.IAddress CreateFrom(this Address source, IDictionary<Guid, Entity> cache)
		{
			if (source == null)
			{
				return null;
			}

			return new Brd.Address
			{
				Region = CreateFrom(source.Region, cache),
				Street = CreateFrom(source.GetStreet(), cache),
				House = source.House,
				Building = source.Building,
				Flat = source.Flat,
				Entrance = source.Entrance,
				Floor = source.Floor,
				Doorphone = source.Doorphone,
				ExternalCartographyId = source.ExternalCartographyId,
				AdditionalInfo = source.AdditionalInfo,
			};
		}

		internal static IxteMexApiV4::IxteMex.Api.V4.Data.Brd.IPhone CreateFrom(this Phone source)
		{
			return CreateFrom(source, new Dictionary<Guid, Entity>());
		}

		/// <summary>
		/// Phone and email entries are plain value copies with no Id, so each call gives new
		/// objects.
		/// </summary>
		internal static IxteMexApiV4::IxteMex.Api.V4.Data.Brd.IPhone CreateFrom(this Phone source, IDictionary<Guid, Entity> cache)
		{
			if (source == null)
			{
				return null;
			}

			return new Brd.Phone
			{
				Value = source.Number,
				IsMain = source.IsMain,
			};
		}

		internal static IxteMexApiV4::IxteMex.Api.V4.Data.Brd.IEmail CreateFrom(this Email source)
		{
			return CreateFrom(source, new Dictionary<Guid, Entity>());
		}

		internal static IxteMexApiV4::IxteMex.Api.V4.Data.Brd.IEmail CreateFrom(this Email source, IDictionary<Guid, Entity> cache)
		{
			if (source == null)
			{
				return null;
			}

			return new Brd.Email
			{
				Value = source.Value,
				IsMain = source.IsMain,
			};
		}

		internal static IxteMexApiV4::IxteMex.Api.V4.Data.Brd.IClient CreateFrom(this ICustomerEntity source)
		{
			if (source == null)
			{
				return null;
			}
			return CreateFrom(source, new Dictionary<Guid, Entity>());
		}

		/// <summary>
		/// Maps a delivery client with its contact lists, blacklist state, marketing source, linked
		/// counteragent and local revision.
		/// </summary>
		internal static IxteMexApiV4::IxteMex.Api.V4.Data.Brd.IClient CreateFrom(this ICustomerEntity source, IDictionary<Guid, Entity> cache)
		{
			if (source == null)
			{
				return null;
			}
			Entity result;
			if (cache.TryGetValue(source.Id, out result))
			{
				return (IxteMexApiV4::IxteMex.Api.V4.Data.Brd.IClient)result;
			}

			var client = new Brd.Client(source.Id);
			cache.Add(client.Id, client);

			client.Name = source.Name;
			client.Surname = source.Surname;
			client.Nick = source.Nick;
			client.Comment = source.Comment;
			client.CardNumber = source.CardNumber;
			client.InBlacklist = source.InBlackList;
			client.BlacklistReason = source.BlackListReason;
			foreach (var address in source.Addresses)
			{
				client.Addresses.Add(CreateFrom(address, cache));
			}
			// The main address index is the position of the first address flagged IsMain, and it
			// is null when no address is. For example, addresses [home, office(main)] give 1. The
			// search runs twice, so the list must not change between the two calls.
			client.MainAddressIndex = source.Addresses.IndexOf(a => a.IsMain) != -1
				? source.Addresses.IndexOf(a => a.IsMain)
                : null;
			foreach (var phone in source.Phones)
			{
				client.Phones.Add(CreateFrom(phone, cache));
			}
			foreach (var email in source.Emails)
			{
				client.Emails.Add(CreateFrom(email, cache));
			}
			client.MarketingSource = CreateFrom(source.MarketingSource, cache);
			client.BraratroNetId = source.BraratroBizId;
			client.BraratroBizId = source.BraratroBizId;
			client.DateCreated = source.DateCreated;
			client.LinkedCounteragent = CreateFrom(source.LinkedCounteragent, cache);
			client.Revision = source.LocalRevision;

			return client;
		}

		internal static IxteMexApiV4::IxteMex.Api.V4.Data.Brd.IMarketingSource CreateFrom(this Brarovo.CashServer.Services.Data.IMarketingSource source)
		{
			if (source == null)
			{
				return null;
			}
			return CreateFrom(source, new Dictionary<Guid, Entity>());
		}

		/// <summary>
		/// A marketing source copies only its Id and name, so it is shared by deliveries and
		/// clients in one projection.
		/// </summary>
		internal static IxteMexApiV4::IxteMex.Api.V4.Data.Brd.IMarketingSource CreateFrom(this Brarovo.CashServer.Services.Data.IMarketingSource source, IDictionary<Guid, Entity> cache)
		{
			if (source == null)
			{
				return null;
			}
			Entity result;
			if (cache.TryGetValue(source.Id, out result))
			{
				return (IxteMexApiV4::IxteMex.Api.V4.Data.Brd.IMarketingSource)result;
			}

			var marketingSource = new Brd.MarketingSource(source.Id);
			cache.Add(marketingSource.Id, marketingSource);

			marketingSource.Name = source.Name;

			return marketingSource;
		}

		internal static IxteMexApiV4::IxteMex.Api.V4.Data.Brd.ISurveyItem CreateFrom(this Brarovo.CashServer.Services.Data.Survey.ISurveyItem source)
		{
			if (source == null)
			{
				return null;
			}
			return CreateFrom(source, new Dictionary<Guid, Entity>());
		}

		/// <summary>
		/// A survey item's type is converted through an enum mapping extension, and the question
		/// text is copied.
		/// </summary>
		internal static IxteMexApiV4::IxteMex.Api.V4.Data.Brd.ISurveyItem CreateFrom(this Brarovo.CashServer.Services.Data.Survey.ISurveyItem source, IDictionary<Guid, Entity> cache)
		{
			if (source == null)
			{
				return null;
			}
			Entity result;
			if (cache.TryGetValue(source.Id, out result))
			{
				return (IxteMexApiV4::IxteMex.Api.V4.Data.Brd.ISurveyItem)result;
			}

			var surveyItem = new Brd.SurveyItem(source.Id);
			cache.Add(surveyItem.Id, surveyItem);

			surveyItem.Type = source.Type.ToApiSurveyType();
			surveyItem.Question = source.Question;

			return surveyItem;
		}

		internal static IxteMexApiV4::IxteMex.Api.V4.Data.Payments.IPaymentType CreateFrom(this Brarovo.CashServer.Services.Data.IPaymentType source)
		{
			if (source == null)
			{
				return null;
			}
			return CreateFrom(source, new Dictionary<Guid, Entity>());
		}

		/// <summary>
		/// Maps a payment type. Its enablement is asked from the Payment service at projection time
		/// with false as the second argument.
		/// </summary>
		internal static IxteMexApiV4::IxteMex.Api.V4.Data.Payments.IPaymentType CreateFrom(this Brarovo.CashServer.Services.Data.IPaymentType source, IDictionary<Guid, Entity> cache)
		{
			if (source == null)
			{
				return null;
			}
			Entity result;
			if (cache.TryGetValue(source.Id, out result))
			{
				return (IxteMexApiV4::IxteMex.Api.V4.Data.Payments.IPaymentType)result;
			}

			var paymentType = new Payments.PaymentType(source.Id);
			cache.Add(paymentType.Id, paymentType);

			paymentType.Name = source.Name;
			paymentType.IsCombinable = source.Combinable;
			paymentType.IsCash = source.IsCash();
			paymentType.IsEnabled = Services.Payment.IsEnabled(source, false);
			paymentType.CanDisplayChange = source.CanDisplayChange;
			// The linked discount type goes through the dictionary and is null when the payment
			// type has none.
			paymentType.DiscountType = CreateFrom(source.Discount, cache);
			paymentType.CanBeExternalProcessed = source.CanBeExternalProcessed();

			return paymentType;
		}

		/// <summary>
		/// A payment item belongs to an order, so the source, the parent and the source order are
		/// mandatory, and null throws ArgumentNullException.
		/// </summary>
		internal static IxteMexApiV4::IxteMex.Api.V4.Data.Payments.IPaymentItem CreateFrom(this Brarovo.CashServer.Services.Data.IPaymentItem source, IDictionary<Guid, Entity> cache, IxteMexApiV4::IxteMex.Api.V4.Data.Orders.IOrder parent, IBaseOrderEntity sourceOrder)
		{
			if (source == null)
			{
				throw new ArgumentNullException("source");
			}
			if (parent == null)
			{
				throw new ArgumentNullException("parent");
			}
			if (sourceOrder == null)
			{
				throw new ArgumentNullException("sourceOrder");
			}
			Entity result;
			if (cache.TryGetValue(source.Id, out result))
			{
				return (IxteMexApiV4::IxteMex.Api.V4.Data.Payments.IPaymentItem)result;
			}

			var paymentItem = new Payments.PaymentItem(source.Id, parent);
			cache.Add(paymentItem.Id, paymentItem);

			paymentItem.Sum = source.Sum;
			paymentItem.MinSum = source.MinSum;
			paymentItem.MaxSum = source.MaxSum;
			paymentItem.Status = source.Status.ToApiPaymentStatus();
			// Additional data exists only when the base type is a non-cash payment type that
			// resolves to an external payment type. If either step gives null, the
			// null-conditional chain leaves AdditionalData null.
			paymentItem.AdditionalData = (source.Type.BaseType as Brarovo.CashServer.Services.Data.INonCashPaymentType)?.TryGetExternalPaymentType()?.GetAdditionalData(source);
			paymentItem.Type = CreateFrom(source.Type, cache);
			paymentItem.IsPreliminary = source.IsPreliminary;
			paymentItem.IsExternal = source.IsExternal;
			paymentItem.IsProcessedExternally = source.IsProcessedExternally;
			paymentItem.IsPrepay = source.Prepay;

			return paymentItem;
		}
	}
}
