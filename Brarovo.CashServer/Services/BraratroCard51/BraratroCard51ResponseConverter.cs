/*
 * Converts loyalty-service result objects from the POS contract types into the cash server's own
 * contract types. The main path starts with FromApi on a loyalty result. It maps every
 * non-deleted, non-outer product by Num. Then, for each program, it gathers every product code
 * used by upsales, free products and combos, and keeps only the products selectable for the
 * order's menu section and price category. Codes are resolved against that filtered cache:
 * unresolved codes are dropped with a warning, and combos, upsales and free-product groups left
 * empty are discarded. The other public methods map smaller results field by field, and the enum
 * mappings throw on values they do not list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SqlTypes;
using System.Linq;
using Quarimex.Pos.Contracts.Exceptions;
using log4net;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.BraratroCard51.Contracts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Common;

namespace Brarovo.CashServer.Services.BraratroCard51
{
	using Contracts = Brarovo.CashServer.Services.Data.BraratroCard51.Contracts;
	using Brarovo.CashServer.Control;

	/// <summary>
	/// Apart from the logger the class keeps no state, but product resolution reads
	/// ServiceFactory.Instance, so results depend on the current product catalog and configuration.
	/// </summary>
	public static class BraratroCard51ResponseConverter
	{
		/// <summary>
		/// Skipped products, sizes and combos are reported here as warnings instead of failing the
		/// whole conversion.
		/// </summary>
		private static readonly ILog Log = LogFactory.Instance.GetLogger(typeof(BraratroCard51ResponseConverter));

		/// <exception cref="ArgumentNullException">Параметр <paramref name="loyaltyResultDto" /> равен null.</exception>
		public static LoyaltyResult FromApi([NotNull] this Quarimex.Pos.Contracts.Data.LoyaltyResult loyaltyResultDto, IBaseOrder order)
		{
			if (order == null)
				throw new ArgumentNullException("order");

			if (loyaltyResultDto == null)
				throw new ArgumentNullException("loyaltyResultDto");

			// Categories are materialized once so every program's combos can look one up by id; a
			// null element throws ArgumentNullException.
			var comboCategories = loyaltyResultDto.ComboCategories.Select(FromApi).ToList();
			// The whole product catalog is read once per call and shared by all programs below.
			var products = ServiceFactory.Instance.ServerEntities.GetAll<IProduct>().Where(p => !p.Deleted && !p.IsOuter()).ToArray();

			var numToProducts = new Dictionary<string, IProduct>();
			// A later product with the same Num overwrites an earlier one, so for two non-deleted
			// products sharing Num "100" only the one enumerated last is used.
			products.ForEach(p => { numToProducts[p.Num] = p; });

			// Select is deferred, so each program is converted, with its availability checks and
			// service lookups, only when the sequence is enumerated, and again on each
			// enumeration.
			var programResults = loyaltyResultDto.ProgramResults.Select(programResult => programResult.FromApi(comboCategories, order, numToProducts));
			// CouponsFromApi returns an empty list when ActivatedCoupons is null.
			var couponsResults = loyaltyResultDto.ActivatedCoupons.CouponsFromApi();

			return new LoyaltyResult(programResults, couponsResults);
		}

		[NotNull]
		private static Contracts.ComboCategory FromApi([NotNull] this Quarimex.Pos.Contracts.Data.ComboCategory comboCategoryDto)
		{
			if (comboCategoryDto == null)
				throw new ArgumentNullException("comboCategoryDto");

			return new Contracts.ComboCategory(comboCategoryDto.Id, comboCategoryDto.Name);
		}

		[NotNull]
		private static LoyaltyProgram FromApi([NotNull] this Quarimex.Pos.Contracts.Data.LoyaltyProgramResult loyaltyProgramResultDto, IReadOnlyCollection<Contracts.ComboCategory> comboCategories, IBaseOrder order, IReadOnlyDictionary<string, IProduct> numToProducts)
		{
			if (loyaltyProgramResultDto == null)
				throw new ArgumentNullException("loyaltyProgramResultDto");

			if (comboCategories == null)
				throw new ArgumentNullException("comboCategories");

			// Codes from all three sources go into one set, so each product is checked for menu
			// availability once even if several upsales, free groups and combos name it.
			var productNumsSet = loyaltyProgramResultDto.Upsales.SelectMany(u => u.ProductCodes).Concat(loyaltyProgramResultDto.FreeProducts.SelectMany(fp => fp.Products.Select(p => p.Code))).
									Concat(loyaltyProgramResultDto.Combos.SelectMany(c => c.Groups).SelectMany(g => g.Products).Select(p => p.Code)).ToHashSetImplicit();
			// The cache holds only products that exist in numToProducts and are selectable for
			// this order; every lookup for upsales, free products and combo products goes through
			// it.
			var productsCache = CreateProductsCacheByNums(productNumsSet, order, numToProducts);

			// Forbidden modifiers are resolved against the full product map, not the
			// availability-filtered cache, so a modifier need not be selectable in the menu to be
			// forbidden; unknown codes are dropped silently.
			var forbiddenModifierCodesSet =
				loyaltyProgramResultDto.Combos.SelectMany(c => c.Groups)
					.SelectMany(g => g.Products)
					.SelectMany(p => p.ForbiddenModifiersCodes)
					.ToHashSetImplicit();
			var forbiddenModifiers =
				forbiddenModifierCodesSet.Select(n => numToProducts.TryGetValue(n, out var p) ? p : null)
					.Where(p => p != null)
					.ToArray();
			// This drops combos rejected for an empty group (null) as well as combos that have no
			// groups at all.
			var combos = loyaltyProgramResultDto.Combos.Select(c => c.FromApi(comboCategories, productsCache, forbiddenModifiers)).Where(cs => cs != null && cs.Groups.Count > 0);
			// Groups whose products all failed to resolve are removed before Distinct, which then
			// removes repeats under FreeProductsGroup's own equality.
			var freeProducts = loyaltyProgramResultDto.FreeProducts.Select(fpg => fpg.FromApi(productsCache)).Where(fpg => fpg.Products.Count > 0).Distinct();
			// Null marks an upsale whose listed codes all failed to resolve; an upsale with no
			// codes at all is kept with an empty product list.
			var upsales = loyaltyProgramResultDto.Upsales.Select(u => u.FromApi(productsCache)).Where(u => u != null);
			// Keeping only operations with an OrderItemId meets the converter's precondition; a
			// null Amount still throws InvalidOperationException.
			var operations = loyaltyProgramResultDto.Operations.Where(i => i.OrderItemId != null).Select(FromApiToLoyaltyOperationForOrderItem);

			var availableCombos = loyaltyProgramResultDto.AvailableCombos.Select(FromApi);
			var manualConditions = loyaltyProgramResultDto.ManualConditions.Select(FromApi);

			return new LoyaltyProgram(loyaltyProgramResultDto.MarketingCampaignId, loyaltyProgramResultDto.Name, combos, freeProducts, upsales, operations, availableCombos, manualConditions, loyaltyProgramResultDto.NeedActivateCertificate);
		}

		/// <summary>
		/// Resolves each group's product codes through the filtered cache. It drops unresolved
		/// products and products with a rate schedule, and returns null as soon as any group ends
		/// up empty.
		/// </summary>
		[CanBeNull]
		private static ComboSpecification FromApi([NotNull] this Quarimex.Pos.Contracts.Data.ComboSpecification comboDto, IReadOnlyCollection<Contracts.ComboCategory> comboCategories,
			IReadOnlyCollection<IProduct> productsCache, IReadOnlyCollection<IProduct> forbiddenModifiers)
		{
			if (comboDto == null)
				throw new ArgumentNullException("comboDto");

			if (comboCategories == null)
				throw new ArgumentNullException("comboCategories");

			if (productsCache == null)
				throw new ArgumentNullException("productsCache");

			// Each combo product is looked up in the cache twice, once for the product and once to
			// pass to the size lookup, and each lookup is a linear scan. A group listing codes "A"
			// and "B" where only "A" is selectable keeps one ComboProduct; if neither is
			// selectable the group is empty.
			var comboGroups =
				comboDto.Groups.Select(
					g =>
						new ComboGroup(g.Id, g.Name,
							g.Products.Select(comboProduct => new { Product = TryGetProductFromCache(comboProduct.Code, productsCache),
																	PriceModificationAmount = comboProduct.PriceModificationAmount,
																	ProductSize = TryGetProductSizeByName(comboProduct.Size, TryGetProductFromCache(comboProduct.Code, productsCache)),
																	ForbiddenModifiers = comboProduct.ForbiddenModifiersCodes.Select(num => TryGetProductFromCache(num, forbiddenModifiers)).Where(m => m != null).ToArray()})
											.Where(p => p.Product != null && IsAvailableForCombo(p.Product))
											.Select(p => new ComboProduct(p.Product, p.PriceModificationAmount, p.ProductSize, p.ForbiddenModifiers, p.Product.Position, null))
											.ToList(), g.SkipStep, false, null)).ToList();

			// A CategoryId missing from the list gives a null category; two categories with the
			// same id make SingleOrDefault throw.
			var comboCategory = comboDto.CategoryId.HasValue ? comboCategories.SingleOrDefault(cc => cc.Id == comboDto.CategoryId) : null;

			// One empty group rejects the whole combo, and only the first empty group is named in
			// the log.
			var emptyGroup = comboGroups.FirstOrDefault(g => g.Products.IsEmpty());
			if (emptyGroup != null)
			{
				Log.WarnFormat("Combo '{0}' contains empty group '{1}'", comboDto.Name, emptyGroup.Name);
				return null;
			}

			return new ComboSpecification(comboDto.SourceActionId, comboDto.ProgramId, comboCategory, comboDto.Name, comboDto.PriceModification, comboDto.PriceModificationType.FromApi(), comboGroups, comboDto.SortOrder, false, null, null);
		}

		[NotNull]
		private static Contracts.ComboPriceModificationType FromApi(this Quarimex.Pos.Contracts.Data.ComboSpecification.ComboPriceModificationType priceModificationType)
		{
			// Members map by matching names, except ReplaceAmountPerMinute, which becomes
			// ReplacePerMinuteAmount; an unlisted value throws InvalidEnumArgumentException.
			switch (priceModificationType)
			{
				case Quarimex.Pos.Contracts.Data.ComboSpecification.ComboPriceModificationType.ToAmount:
					return Contracts.ComboPriceModificationType.ToAmount;

				case Quarimex.Pos.Contracts.Data.ComboSpecification.ComboPriceModificationType.ToPercentage:
					return Contracts.ComboPriceModificationType.ToPercentage;

				case Quarimex.Pos.Contracts.Data.ComboSpecification.ComboPriceModificationType.PerMinuteToAmount:
					return Contracts.ComboPriceModificationType.PerMinuteToAmount;

				case Quarimex.Pos.Contracts.Data.ComboSpecification.ComboPriceModificationType.PerMinuteToPercentage:
					return Contracts.ComboPriceModificationType.PerMinuteToPercentage;

				case Quarimex.Pos.Contracts.Data.ComboSpecification.ComboPriceModificationType.ReplaceAmount:
					return Contracts.ComboPriceModificationType.ReplaceAmount;

				case Quarimex.Pos.Contracts.Data.ComboSpecification.ComboPriceModificationType.ReplaceAmountPerMinute:
					return Contracts.ComboPriceModificationType.ReplacePerMinuteAmount;

				default:
					throw new InvalidEnumArgumentException("priceModificationType", (int)priceModificationType,
						typeof(Quarimex.Pos.Contracts.Data.ComboSpecification.ComboPriceModificationType));
			}
		}

		[NotNull]
		private static ManualCondition FromApi([NotNull] this Quarimex.Pos.Contracts.Data.ManualCondition manualCondition)
		{
			if (manualCondition == null)
				throw new ArgumentNullException("manualCondition");

			return new ManualCondition(manualCondition.Id, manualCondition.Name, manualCondition.IsActivated, manualCondition.IsDynamicDiscount, manualCondition.IsApplicableOnCashierScreen);
		}

		[CanBeNull]
		private static Upsale FromApi([NotNull] this Quarimex.Pos.Contracts.Data.Upsale upsaleDto, IEnumerable<IProduct> productsCache)
		{
			if (upsaleDto == null)
				throw new ArgumentNullException("upsaleDto");

			if (productsCache == null)
				throw new ArgumentNullException("productsCache");

			// An empty code list is a valid upsale with no products. A non-empty list is handled
			// below, so ["X"] with X not selectable returns null and is filtered out by the
			// caller.
			if (upsaleDto.ProductCodes.Length == 0)
				return new Upsale(upsaleDto.SourceActionId, upsaleDto.SuggestionText, Enumerable.Empty<IProduct>());

			var products = upsaleDto.ProductCodes.Select(code => TryGetProductFromCache(code, productsCache)).Where(p => p != null).ToArray();

			if (products.Length == 0)
				return null;

			return new Upsale(upsaleDto.SourceActionId, upsaleDto.SuggestionText, products);
		}

		[NotNull]
		private static Contracts.LoyaltyOperationForOrderItem FromApiToLoyaltyOperationForOrderItem([NotNull] this Quarimex.Pos.Contracts.Data.LoyaltyOperation operation)
		{
			if (operation == null)
				throw new ArgumentNullException("operation");

			if (operation.OrderItemId == null)
				throw new InvalidOperationException("LoyaltyOperationForOrderItem must contain not null OrderItemId.");

			if (operation.Amount == null)
				throw new InvalidOperationException("LoyaltyOperationForOrderItem must contain not null Amount.");

			return new Contracts.LoyaltyOperationForOrderItem(operation.OrderItemId.Value, operation.DiscountSum, operation.Amount.Value);
		}

		[NotNull]
		private static FreeProductsGroup FromApi([NotNull] this Quarimex.Pos.Contracts.Data.FreeProductsGroup freeProductsGroupDto, IReadOnlyCollection<IProduct> productsCache)
		{
			if (freeProductsGroupDto == null)
				throw new ArgumentNullException("freeProductsGroupDto");

			if (productsCache == null)
				throw new ArgumentNullException("productsCache");

			// Each free product is skipped when its code does not resolve, or when sizes are
			// listed but none match. With no sizes listed it is added with null sizes.
			var freeProducts = new List<FreeProduct>();
			foreach (var freeProductDto in freeProductsGroupDto.Products)
			{
				var product = TryGetProductFromCache(freeProductDto.Code, productsCache);
				if (product == null) continue;

				if (freeProductDto.Sizes != null && !freeProductDto.Sizes.IsEmpty())
				{
					// Sizes are matched by name within the product's scale, and Distinct removes
					// repeats under IProductSize's equality.
					var sizes = freeProductDto.Sizes.Select(s => TryGetProductSizeByName(s, product))
												.Where(size => size != null).Distinct().ToList();

					if (sizes.IsEmpty())
					{
						Log.Warn($"There are no suitable sizes for expected: {string.Join(", ", freeProductDto.Sizes)}. Free product with num={product.Num}, id={product.Id}, name={product.Name} will be skipped.");
						continue;
					}
					freeProducts.Add(new FreeProduct(product, sizes));
				}
				else
				{
					freeProducts.Add(new FreeProduct(product, null));
				}
			}
			return new FreeProductsGroup(freeProductsGroupDto.SourceActionId, freeProductsGroupDto.DescriptionForUser, freeProducts);
		}

		[NotNull]
		private static Contracts.AvailableCombo FromApi([NotNull] this Quarimex.Pos.Contracts.Data.AvailableCombo availableCombo)
		{
			if (availableCombo == null)
				throw new ArgumentNullException("availableCombo");

			return new Contracts.AvailableCombo(availableCombo.SpecificationId, availableCombo.OrderItemIds);
		}

		[CanBeNull]
		public static Contracts.UserWalletsInfo FromApi([NotNull] this Quarimex.Pos.Contracts.Data.Guests.UserWalletsResult userWalletsResult)
		{
			if (userWalletsResult == null)
				throw new ArgumentNullException("userWalletsResult");

			// UserData is converted without a null check, so a null value throws
			// ArgumentNullException from the UserData converter, and so does a null wallet
			// element.
			return new Contracts.UserWalletsInfo(userWalletsResult.UserData.FromApi(), userWalletsResult.UserWallets.Select(FromApi).ToList());
		}

		public static Contracts.CertificateInfo FromApi([NotNull] this Quarimex.Pos.Contracts.Data.Guests.CertificateInfoResult certificateInfoResult)
		{
			if (certificateInfoResult == null)
				throw new ArgumentNullException("certificateInfoResult");

			var userDataDto = certificateInfoResult.UserData;
			// User data is optional for a certificate, while CardData is read unconditionally.
			var userData = userDataDto == null ? null : userDataDto.FromApi();
			var certificateInfo = certificateInfoResult.CardData;

			return new Contracts.CertificateInfo(
				certificateInfoResult.Balance,
				certificateInfo.IsDeleted,
				certificateInfo.IsExpired,
				!certificateInfo.IsInactive,
				certificateInfo.IsBlocked,
				certificateInfo.BlockReason,
				userData,
				certificateInfo.Number);
		}

		public static Contracts.BraratroCard5PosState FromApi([NotNull] this ConnectionState state)
		{
			return new Contracts.BraratroCard5PosState(
				state.IsPosServerAvailable,
				state.IsOffline,
				state.LastExchangeDate,
				state.RabbitMqAvailable,
				state.IsLastVersion,
				state.IsDataExchangeEnabled);
		}

		/// <summary>
		/// Unlike the other converters, this one returns null for null input instead of throwing.
		/// </summary>
		[CanBeNull]
		public static CustomerReferrerInfo FromApi(this Quarimex.Pos.Contracts.Data.Guests.ReferrerInfo info) =>
			info != null ? new CustomerReferrerInfo(info.FullName, info.Phone, info.Email) : null;

		[NotNull]
		private static Contracts.UserData FromApi([NotNull] this Quarimex.Pos.Contracts.Data.UserData userData)
		{
			if (userData == null)
				throw new ArgumentNullException("userData");

			DateTime? birth = null;
			// Both SqlDateTime bounds are exclusive, so a birthday on or outside them, such as
			// default(DateTime), becomes null.
			if (userData.Birthday > SqlDateTime.MinValue.Value && userData.Birthday < SqlDateTime.MaxValue.Value)
			{
				birth = userData.Birthday;
			}

			return new Contracts.UserData(userData.FullName, birth, userData.Name, userData.LastName, userData.Phone, userData.Sex.FromApi());
		}

		[CanBeNull]
		public static Contracts.AuthorizeResult FromApi([NotNull] this Quarimex.Pos.Contracts.Data.AuthorizeResult authorizeResult)
		{
			if (authorizeResult == null)
				throw new ArgumentNullException("authorizeResult");

			// An authorization without user data still yields a result carrying the card number.
			return new Contracts.AuthorizeResult(authorizeResult.UserData?.FromApi(), authorizeResult.CardNumber);
		}

		[NotNull]
		private static Gender FromApi([NotNull] this Quarimex.Pos.Contracts.Data.Sex sex)
		{
			// Unspecified maps to NotSelected; any other unlisted value throws
			// ArgumentOutOfRangeException.
			switch (sex)
			{
				case Quarimex.Pos.Contracts.Data.Sex.Male:
					return Gender.Male;
				case Quarimex.Pos.Contracts.Data.Sex.Female:
					return Gender.Female;
				case Quarimex.Pos.Contracts.Data.Sex.Unspecified:
					return Gender.NotSelected;
				default:
					throw new ArgumentOutOfRangeException("sex", sex, null);
			}
		}

		[NotNull]
		private static Contracts.UserWallet FromApi([NotNull] this Quarimex.Pos.Contracts.Data.UserWallet userWallet)
		{
			if (userWallet == null)
				throw new ArgumentNullException("userWallet");

			return new Contracts.UserWallet(userWallet.Name, userWallet.Balance, userWallet.IsInteger);
		}

		/// <summary>
		/// Products with a rate schedule are rejected for combos with a warning; every other
		/// product passes.
		/// </summary>
		private static bool IsAvailableForCombo([NotNull] IProduct product)
		{
			if (product == null)
				throw new ArgumentNullException("product");

			if (product.RateSchedule != null)
			{
				Log.WarnFormat("Product with num={0}, id={1}, name={2} is time pay service product which cannot be selected in combo.", product.Num, product.Id, product.Name);
				return false;
			}

			return true;
		}

		[NotNull, ItemNotNull]
		private static IReadOnlyCollection<IProduct> CreateProductsCacheByNums([NotNull] HashSet<string> uniqueNums, [NotNull] IBaseOrder order, [NotNull] IReadOnlyDictionary<string, IProduct> numToProducts)
		{
			if (uniqueNums == null)
				throw new ArgumentNullException("uniqueNums");
			if (order == null)
				throw new ArgumentNullException("order");

			// Codes missing from the full product map are logged and dropped before the
			// availability check.
			var productsById = uniqueNums.Select(n =>
			{
				if (numToProducts.TryGetValue(n, out var p))
					return p;

				Log.WarnFormat("Can't find product with num={0}.", n);
				return null;
			}).Where(p => p != null).ToList();
			// Keyed by Num so the returned array holds at most one product per Num, which keeps
			// SingleOrDefault lookups on it from throwing.
			var productsCache = new Dictionary<string, IProduct>();

			IRestaurantSection section;
			// With the terminal menu enabled, availability is checked against the local terminal's
			// section, falling back to the default table's section; otherwise the order's own
			// section is used.
			if (ServiceFactory.Instance.Config.Group.Current.UseTerminalMenu)
				section = ServiceFactory.Instance.LocalDevices.GetSectionForLocalTerminal() ?? ServiceFactory.Instance.Orders.GetDefaultTable().GetSection();
			else
				section = order.RestaurantSection;

			var priceCategory = order.GetPriceCategory();
			var productService = ServiceFactory.Instance.Products;

			productsById.ForEach(product =>
			{
				// A product not selectable for the section, the order's price category and its
				// fast-food flag is logged and left out of the cache.
				if (!productService.IsAvailableForSelectionInOrder(product, section, priceCategory, null, order.IsFastFoodOrder()))
				{
					Log.WarnFormat("Product with num={0}, id={1}, name={2} not available for selection in menu. Product will be skipped.", product.Num, product.Id, product.Name);
					return;
				}

				productsCache[product.Num] = product;
			});

			return productsCache.Values.ToArray();
		}

		private static IProduct TryGetProductFromCache(string num, [NotNull] IEnumerable<IProduct> productsCache)
		{
			if (productsCache == null)
				throw new ArgumentNullException("productsCache");

			// The comparison is case-sensitive and ordinal, and SingleOrDefault throws if two
			// entries share a Num.
			return productsCache.SingleOrDefault(p => p.Num.Equals(num));
		}

		private static IProductSize TryGetProductSizeByName(string size, IProduct product)
		{
			// No size is resolved without a size name or a resolved product.
			if (size.IsNullOrEmpty()) return null;
			if (product == null) return null;

			var productScale = ServiceFactory.Instance.Products.GetProductScale(product);
			// Only sizes of the product's own scale are considered.
			var productSizes = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<IProductSize>(ps => ps.Scale == productScale);
			// An exact name match wins over a case-insensitive one, so "m" finds a size named "M"
			// only when no size is named exactly "m".
			var productSize = productSizes.FirstOrDefault(ps => ps.Name == size) ??
							  productSizes.FirstOrDefault(ps => string.Equals(ps.Name, size, StringComparison.OrdinalIgnoreCase));

			return productSize;
		}

		public static Contracts.Payment PaymentFromApi(Quarimex.Pos.Contracts.Data.ApplicableMarketingCampaignInfo amc)
		{
			// Only wallets with a payment limit are kept, which is what lets PaymentFromApi read
			// PaymentLimit.MaxSum.
			return new Contracts.Payment(amc.MarketingCampaignId, amc.WalletInfos.Where(wi => wi.PaymentLimit != null).Select(PaymentFromApi).ToArray());
		}

		public static Refill RefillFromApi(Quarimex.Pos.Contracts.Data.ApplicableMarketingCampaignInfo amc)
		{
			// Only wallets with a refill are kept, which is what lets RefillFromApi read
			// Refill.Sum.
			return new Refill(amc.MarketingCampaignId, amc.WalletInfos.Where(wi => wi.Refill != null).Select(RefillFromApi).ToArray());
		}

		public static IEnumerable<Coupon> CouponsFromApi(this IEnumerable<Quarimex.Pos.Contracts.Data.Coupon> coupons)
		{
			var result = new List<Coupon>();
			if (coupons == null)
				return result;

			foreach (var coupon in coupons)
			{
				// A missing series name gives UnknownSeries whatever the Id is. With a series
				// name, an empty Guid gives UnknownCoupon and any other Id gives Applied. For
				// example, series "S" with Id Guid.Empty becomes UnknownCoupon.
				var bindingResult =
					string.IsNullOrEmpty(coupon.SeriesName)
						? CouponBindingResult.UnknownSeries
						: (coupon.Id == Guid.Empty
							? CouponBindingResult.UnknownCoupon
							: CouponBindingResult.Applied);
				result.Add(new Coupon(coupon.Number, coupon.SeriesName, bindingResult));
			}

			return result;
		}

		private static PaymentWalletInfo PaymentFromApi(Quarimex.Pos.Contracts.Data.WalletInfo wi)
		{
			return new PaymentWalletInfo(wi.Id, wi.Name, wi.PaymentLimit.MaxSum, wi.ProgramType.FromApi());
		}

		private static RefillWalletInfo RefillFromApi(Quarimex.Pos.Contracts.Data.WalletInfo wi)
		{
			return new RefillWalletInfo(wi.Id, wi.Name, wi.Refill.Sum, wi.ProgramType.FromApi());
		}

		/// <summary>
		/// Unlisted program types throw ArgumentOutOfRangeException.
		/// </summary>
		private static ProgramType FromApi(this Quarimex.Pos.Contracts.Data.ProgramType programType)
		{
			switch (programType)
			{
				case Quarimex.Pos.Contracts.Data.ProgramType.Bonus:
					return ProgramType.Bonus;
				case Quarimex.Pos.Contracts.Data.ProgramType.Discount:
					return ProgramType.Discount;
				case Quarimex.Pos.Contracts.Data.ProgramType.AdvertisingCampaign:
					return ProgramType.AdvertisingCampaign;
				case Quarimex.Pos.Contracts.Data.ProgramType.Yandex:
					return ProgramType.Yandex;
				default:
					throw new ArgumentOutOfRangeException("programType", programType, null);
			}
		}

		public static Contracts.CalculateComboPriceInfo FromApi([NotNull] this Quarimex.Pos.Contracts.Data.CalculateComboPriceResult calculateComboPriceResult)
		{
			if (calculateComboPriceResult == null)
				throw new ArgumentNullException("calculateComboPriceResult");

			return new Contracts.CalculateComboPriceInfo(calculateComboPriceResult.Price, calculateComboPriceResult.IncorrectlyFilledGroups);
		}

		public static Contracts.OptimalCombosResult FromApi([NotNull] this Quarimex.Pos.Contracts.Data.OptimalCombosResult optimalCombosResultDto)
		{
			if (optimalCombosResultDto == null)
				throw new ArgumentNullException("optimalCombosResultDto");

			return new Contracts.OptimalCombosResult(optimalCombosResultDto.ProgramResults.Select(FromApi));
		}

		[NotNull]
		private static Contracts.OptimalProgramCombosResult FromApi([NotNull] this Quarimex.Pos.Contracts.Data.OptimalProgramCombosResult optimalProgramCombosResultDto)
		{
			if (optimalProgramCombosResultDto == null)
				throw new ArgumentNullException("optimalProgramCombosResultDto");

			// Both the combos and the optimal combination are mapped with the single-argument
			// combo converter, so they carry groups without products.
			return new Contracts.OptimalProgramCombosResult(optimalProgramCombosResultDto.ProgramId, optimalProgramCombosResultDto.Combos.Select(FromApi).ToList(),
				optimalProgramCombosResultDto.OptimalCombosCombination.Select(FromApi).ToList());
		}

		[NotNull]
		public static Contracts.ComboSpecification FromApi([NotNull] this Quarimex.Pos.Contracts.Data.ComboSpecification comboDto)
		{
			if (comboDto == null)
				throw new ArgumentNullException("comboDto");

			// Groups get no products, and the category gets an empty name and id 0 when CategoryId
			// is null. The private overload, which needs the cache and categories, is not chosen
			// by single-argument calls.
			return new Contracts.ComboSpecification(comboDto.SourceActionId, comboDto.ProgramId, new Contracts.ComboCategory(comboDto.CategoryId.GetValueOrDefault(), ""),
				comboDto.Name, comboDto.PriceModification, comboDto.PriceModificationType.FromApi(),
					comboDto.Groups.Select(g => new ComboGroup(g.Id, g.Name, Array.Empty<ComboProduct>(), g.SkipStep, false, null)).ToList(), comboDto.SortOrder, false, null, null);

		}

		[NotNull]
		public static IReadOnlyCollection<Contracts.CouponValidationStatusResult> FromApi([NotNull] this Quarimex.Pos.Contracts.Data.ValidateCouponsResult validateCouponsResultDto)
		{
			if (validateCouponsResultDto == null)
				throw new ArgumentNullException("validateCouponsResultDto");

			// Each coupon entry keeps its key and validity flag, and its reason is translated by
			// ConvertToCouponValidationFaultResult.
			return validateCouponsResultDto.Coupons.Select(couponResult =>
				new Contracts.CouponValidationStatusResult(couponResult.Key, couponResult.Value.IsValid, ConvertToCouponValidationFaultResult(couponResult.Value.Reason))
			).ToList();
		}

		/// <summary>
		/// A null reason yields a null fault regardless of the IsValid flag passed alongside it.
		/// </summary>
		private static CouponValidationFaultResult? ConvertToCouponValidationFaultResult(QuarimexFaultReason? faultReason)
		{
			// Fault reasons map by name pairs that are not one-to-one in wording (an invalid
			// coupon becomes Expired, an expired one becomes Overdue); any reason not listed
			// becomes OtherInvalidReason.
			return
				faultReason == null
					? null
                    : (faultReason == QuarimexFaultReason.CouponIsNotValid
						? CouponValidationFaultResult.Expired
						: (faultReason == QuarimexFaultReason.CouponExpired
							? CouponValidationFaultResult.Overdue
							: (faultReason == QuarimexFaultReason.CouponPurchaseIsProhibited
								? CouponValidationFaultResult.PurchaseForbidden
								: (faultReason == QuarimexFaultReason.CouponIsNotAvailableForPurchase
									? CouponValidationFaultResult.NotAvilableForPurchase
									: CouponValidationFaultResult.OtherInvalidReason))));
		}
	}
}
