/*
 * Builds a printable bill for an order, with a room number and a guest name, as a tree of
 * print-tag objects. The constructor turns the order once into a Bill, which holds prices,
 * discounts and per-guest Product and Modifier lines, each with its own DiscountIncrease rows. It
 * also works out the payment totals. GetPrintItem later walks that model to produce a header, a
 * three-column product table and a footer. Flyer discounts whose type does not allow precheque
 * printing are left out of the visible rows and folded into the printed sums. Subclasses choose
 * which payment type counts toward the final total and whether a signature line appears, and can
 * add extra cells through GetChequeAdditionalInfo.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using Brarovo.CashServer.Services.Config;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Print.Tags.Xml;
using IxteMex.Api.UI;
using IxteMex.Localization.Resources;
using IxteMex.PrintTemplates;
using Table = Brarovo.Framework.Common.Print.Tags.Xml.Table;

namespace Brarovo.CashServer.Cheques
{

	public abstract class CustomBillChequeBase : ChequeBase
	{
		/// <summary>
		/// Calculates all figures once in the constructor, so later rendering reads a fixed set of
		/// values and does not go back to the order or its services.
		/// </summary>
		private sealed class Bill
		{
			public Bill(IBaseOrder order)
			{
				if (order == null)
				{
					throw new ArgumentNullException(nameof(order));
				}
				SectionName = order.RestaurantSection.Name;
				// Only the first table's number is kept, even when the order has several tables.
				TableNumber = order.Tables.First.Num;
				WaiterName = order.Waiter == null ? string.Empty : order.Waiter.Name;
				OrderNumber = order.Number;
				OrderOpenTime = order.OpenTime;
				// The order of these three calls matters: discounts need the prices, and taxes
				// need both the prices and the discounts. ToList makes sure the discount sequence
				// is computed only once and then reused by every later query.
				var orderPrices = Services.PriceList.CalculateOrGetFixedPriceInfos(order);
				var discounts = Services.Discounts.ApplyOrGetFixedDiscounts(order, orderPrices).ToList();
				var orderTaxes = Services.PriceList.CalculateOrGetFixedTaxInfos(order, orderPrices, discounts);
				// Only card discounts add a line, and card owner text that is blank or whitespace
				// is dropped.
				guestCardsInfo = discounts.Select(item => item.Discount).OfType<ICardDiscountItem>().Select(discount => discount.Card.GetOwnerInformation()).Where(ownerInformation => !ownerInformation.IsNullOrWhiteSpace()).ToList().AsReadOnly();
				// Discounts with a zero sum and hidden flyer discounts are removed first. The rest
				// are then split in two: one part is shown per order item and summed before the
				// subtotal, and the other part is applied after it.
				var (categorizedDiscountItems, nonCategorizedDiscountItems) = discounts.Where(discount => discount.HasNonZeroDiscountSum()).Where(discount => DiscountToPrintFilter(discount.Discount)).Split(discount => discount.ShouldDisplayAsCategorized());
				// Leaves out deleted items and product items whose flyer discount is hidden; an
				// item with no flyer discount passes. A guest whose list ends up empty is dropped
				// completely.
				Guests = order.Guests.Select(guest => new { guest, products = order.Items.Where(item => item.GuestId == guest.Id).Where(item => !item.IsDeleted()).Where(item => !(item is IProductOrderItem) || DiscountToPrintFilter(((IProductOrderItem) item).FlyerDiscount)).ToList() }).Where(pair => pair.products.Count > 0).Select(pair => new Guest(pair.guest, categorizedDiscountItems, nonCategorizedDiscountItems, order.RestaurantSection.OrderItemCommentInCheque, pair.products, orderPrices)).ToList().AsReadOnly();
				// Hidden discounts are subtracted here, so they vanish into the full sum. For
				// example, a full sum of 1000 with a hidden flyer discount of 100 prints as 900.
				FullSum = Services.Orders.GetFullSum(order, orderPrices) - discounts.Where(discount => !DiscountToPrintFilter(discount.Discount)).GetDiscountSum();
				// Takes only the visible categorized discounts off FullSum. For example, 900 less
				// a categorized discount of 90 gives 810.
				SubTotal = FullSum - discounts.Where(discount => DiscountToPrintFilter(discount.Discount)).Where(discount => discount.ShouldDisplayAsCategorized()).GetDiscountSum();
				TotalWithoutDiscounts = Services.Orders.GetResultSumWithoutExcludedVat(order, discounts, orderPrices);
				Prepay = order.GetPrepaySum();
				var resultSum = Services.Orders.GetResultSum(order, orderPrices, discounts, orderTaxes);
				// The amount still due never goes below zero. A result of 800 with a prepay of
				// 1000 gives a Total of 0, not -200.
				Total = Math.Max(resultSum - Prepay, 0);
				// Percents are taken against FullSum and printed without a sign. Sorting on the
				// boolean in descending order puts discounts before increases. Each row is
				// detailed only if its discount type asks for that.
				categorizedDiscountsAndIncreases = categorizedDiscountItems.Select(provider => new DiscountIncrease(provider.IsDiscount(), Math.Abs(DiscountHelper.CalculateDiscountPercent(FullSum, provider.GetDiscountSum(), round: true)), Math.Abs(provider.GetDiscountSum()), provider.Discount.Type.PrintableName, provider.Discount.ShouldBeDetailedInPrecheque())).OrderByDescending(provider => provider.IsDiscount).ToList().AsReadOnly();
				// These rows use the default printDetailed value of true, so the footer always
				// shows their percent.
				nonCategorizedDiscountsAndIncreases = nonCategorizedDiscountItems.Select(provider => new DiscountIncrease(provider.IsDiscount(), Math.Abs(DiscountHelper.CalculateDiscountPercent(FullSum, provider.GetDiscountSum(), round: true)), Math.Abs(provider.GetDiscountSum()), provider.Discount.Type.PrintableName)).OrderByDescending(provider => provider.IsDiscount).ToList().AsReadOnly();
			}

			public string SectionName { get; }

			public int TableNumber { get; }

			public string WaiterName { get; }

			public int OrderNumber { get; }

			public DateTime OrderOpenTime { get; }

			public IEnumerable<string> GuestCardsInfo => guestCardsInfo;

			public ReadOnlyCollection<Guest> Guests { get; }

			public decimal FullSum { get; }

			public decimal SubTotal { get; }

			public decimal TotalWithoutDiscounts { get; }

			public decimal Prepay { get; }

			public decimal Total { get; }

			public IEnumerable<DiscountIncrease> CategorizedDiscountsAndIncreases => categorizedDiscountsAndIncreases;

			public IEnumerable<DiscountIncrease> NonCategorizedDiscountsAndIncreases => nonCategorizedDiscountsAndIncreases;

			private readonly ReadOnlyCollection<string> guestCardsInfo;

			private readonly ReadOnlyCollection<DiscountIncrease> categorizedDiscountsAndIncreases;

			private readonly ReadOnlyCollection<DiscountIncrease> nonCategorizedDiscountsAndIncreases;
		}

		private sealed class Guest
		{
			/// <summary>
			/// Subtotal and Total are worked out over each item plus its included children, so
			/// modifier costs and the discounts on them count too.
			/// </summary>
			public Guest(IBaseOrderGuest guest, ICollection<IAppliedDiscountItem> categorisedDiscountInfoProviders, ICollection<IAppliedDiscountItem> nonCategorisedDiscountInfoProviders, bool orderItemCommentInCheque, ICollection<IRootOrderItem> guestProducts, IOrderPrices orderPrices)
			{
				if (guest == null)
				{
					throw new ArgumentNullException(nameof(guest));
				}
				Name = guest.Name;
				// Builds one Product per order item, then merges products that the grouping
				// comparer treats as equal. A group with a single member keeps its original
				// Product, and a larger group is folded into one merged line.
				products = guestProducts.Select(product => new Product(product, categorisedDiscountInfoProviders, orderItemCommentInCheque, orderPrices)).Select(product => product).GroupBy(product => product, ProductGroupingEqualityComparer.Instance).Select(group => group.AtMost(1) ? group.Key : new Product(group)).ToList().AsReadOnly();
				// Takes each item's cost with children, minus the categorized discounts on the
				// item and on each included child.
				Subtotal = guestProducts.Sum(product => product.CalculateCostWithChildren(orderPrices) - product.WithIncludedChildren().Sum(orderEntry => categorisedDiscountInfoProviders.Sum(provider => provider.GetDiscountSumFor(orderEntry))));
				// The undiscounted guest total is the base for this guest's non-categorized
				// percents.
				var guestTotal = guestProducts.Sum(product => product.CalculateCostWithChildren(orderPrices));
				Total = Subtotal - guestProducts.SelectMany(product => product.WithIncludedChildren()).Sum(orderEntry => nonCategorisedDiscountInfoProviders.Sum(provider => provider.GetDiscountSumFor(orderEntry)));
				// Each non-categorized discount gets a row with this guest's share of it. A
				// provider that does not touch this guest still gets a row, with a sum of zero.
				nonCategorisedDiscountsAndIncreases = nonCategorisedDiscountInfoProviders.Select(provider =>
				{
					var sum = guestProducts.SelectMany(product => product.WithIncludedChildren()).Sum(provider.GetDiscountSumFor);
					return new DiscountIncrease(provider.IsDiscount(), Math.Abs(DiscountHelper.CalculateDiscountPercent(guestTotal, sum, round: true)), Math.Abs(sum), provider.Discount.Type.PrintableName, true);
				}).OrderByDescending(di => di.IsDiscount).ToList().AsReadOnly();
			}

			public string Name { get; }

			public IEnumerable<Product> Products => products;

			public IEnumerable<DiscountIncrease> NonCategorisedDiscountsAndIncreases => nonCategorisedDiscountsAndIncreases;

			public decimal Subtotal { get; }

			public decimal Total { get; }

			private readonly ReadOnlyCollection<Product> products;

			private readonly ReadOnlyCollection<DiscountIncrease> nonCategorisedDiscountsAndIncreases;
		}

		/// <summary>
		/// Holds the fields shared by product and modifier lines. The constructor enforces the
		/// rules: a non-blank name, an amount above zero and a sum that is not negative. The
		/// grouping comparer relies on the positive amount when it divides Sum by Amount.
		/// </summary>
		private abstract class OrderItem
		{
			protected OrderItem(decimal amount, decimal sum, string name, IEnumerable<DiscountIncrease> categorisedDiscountsAndIncreases)
			{
				if (name == null)
				{
					throw new ArgumentNullException(nameof(name));
				}
				if (name.Trim().Length == 0)
				{
					throw new ArgumentOutOfRangeException(nameof(name), name, "name is empty");
				}
				if (categorisedDiscountsAndIncreases == null)
				{
					throw new ArgumentNullException(nameof(categorisedDiscountsAndIncreases));
				}
				if (amount <= 0)
				{
					throw new ArgumentOutOfRangeException(nameof(amount), amount, "amount must be greater than zero");
				}
				if (sum < 0)
				{
					throw new ArgumentOutOfRangeException(nameof(sum), sum, "sum must be greater or equal to zero");
				}
				Amount = amount;
				Sum = sum;
				Name = name;
				// Discount rows are stored sorted with discounts before increases, so callers get
				// them in print order.
				this.categorisedDiscountsAndIncreases = categorisedDiscountsAndIncreases.OrderByDescending(di => di.IsDiscount).ToList().AsReadOnly();
			}

			/// <summary>
			/// Entries with a zero discount sum, or whose discount type is not detailed in the
			/// precheque, are skipped. A positive sum is treated as a discount and a negative one
			/// as an increase, and the percent is taken against the cost passed in.
			/// </summary>
			protected static IEnumerable<DiscountIncrease> GetCategorisedDiscountsAndIncreasesFor(IDishOrderEntry orderItem, IEnumerable<IAppliedDiscountItem> categorisedDiscountInfoProviders, decimal cost)
			{
				return categorisedDiscountInfoProviders.Select(provider => new
				{
					provider,
					discountSum = provider.GetDiscountSumFor(orderItem)
				}).Where(a => a.discountSum != 0 && a.provider.Discount.ShouldBeDetailedInPrecheque()).Select(a => new DiscountIncrease(a.discountSum > 0, Math.Abs(DiscountHelper.CalculateDiscountPercent(cost, a.discountSum, round: true)), Math.Abs(a.discountSum), a.provider.Discount.Type.PrintableName, true));
			}

			public decimal Amount { get; }

			public decimal Sum { get; }

			public string Name { get; }

			public IEnumerable<DiscountIncrease> CategorisedDiscountsAndIncreases => categorisedDiscountsAndIncreases;

			private readonly ReadOnlyCollection<DiscountIncrease> categorisedDiscountsAndIncreases;
		}

		private sealed class Product : OrderItem
		{
			public bool CommentExists => !comment.IsNullOrWhiteSpace();

			public IEnumerable<Modifier> Modifiers => modifiers;

			/// <summary>
			/// Builds a merged line from a group. Amounts and sums are added, and the name comes
			/// from the group key. The comparer only groups products that have no modifiers and no
			/// comment, so the empty modifier list and the missing comment lose nothing.
			/// </summary>
			internal Product(IGrouping<Product, Product> group) : base(group.Sum(p => p.Amount), group.Sum(p => p.Sum), group.Key.Name, GetProductDiscounts(group))
			{
				modifiers = new List<Modifier>().AsReadOnly();
			}

			/// <summary>
			/// Sum here is the cost including children, while modifier rows show their own costs
			/// separately underneath.
			/// </summary>
			public Product(IRootOrderItem product, ICollection<IAppliedDiscountItem> categorisedDiscountInfoProviders, bool orderItemCommentInCheque, IOrderPrices orderPrices) : base(product.GetAmount(), product.CalculateCostWithChildren(orderPrices), product.GetName(), GetCategorisedDiscountsAndIncreasesFor(product, categorisedDiscountInfoProviders, orderPrices))
			{
				// Only included children that are choice bindings become modifier rows, and only
				// after they pass OrderItemChildrenFilter.
				modifiers =
					(from child in product.WithIncludedChildren().OfType<IChoiceBindingEntry>()
			         where OrderItemChildrenFilter(child, product, orderPrices)
			         select new Modifier(child, categorisedDiscountInfoProviders, orderPrices)).ToList().AsReadOnly();
				// Comments are printed only when the restaurant section allows it, and a deleted
				// comment is ignored.
				if (!orderItemCommentInCheque)
				{
					return;
				}
				var comment = product.GetComment();
				if (comment == null || comment.Deleted)
				{
					return;
				}
				this.comment = comment.Comment;
			}

			/// <summary>
			/// Hides a child whose dish is not precheque-printable and whose cost is zero. It also
			/// hides a child that IsPayFreeModifierThatMustBeHidden reports as hidden for the
			/// parent's amount, the cost and the default amount.
			/// </summary>
			private static bool OrderItemChildrenFilter(IChildOrderEntry child, IRootOrderItem parent, IOrderPrices orderPrices)
			{
				decimal cost = orderPrices[child].Cost;
				if (!child.Dish.PrechequePrintable && cost == 0)
				{
					return false;
				}
				return !(child is IChoiceBindingEntry childChoiceBindingEntry) || !childChoiceBindingEntry.IsPayFreeModifierThatMustBeHidden(parent.GetAmount(), cost, childChoiceBindingEntry.GetDefaultAmount(parent));
			}

			/// <summary>
			/// Items that are not dish entries, and items that cost zero, get no discount rows, so
			/// no percent is ever computed against a zero cost.
			/// </summary>
			private static IEnumerable<DiscountIncrease> GetCategorisedDiscountsAndIncreasesFor(IRootOrderItem product, IEnumerable<IAppliedDiscountItem> categorisedDiscountInfoProviders, IOrderPrices orderPrices)
			{
				if (!(product is IDishOrderEntry orderEntry))
				{
					return Array.Empty<DiscountIncrease>();
				}
				decimal cost = orderPrices[orderEntry].Cost;
				if (cost == 0)
				{
					return Array.Empty<DiscountIncrease>();
				}
				return GetCategorisedDiscountsAndIncreasesFor(orderEntry, categorisedDiscountInfoProviders, cost);
			}

			/// <summary>
			/// Merges discount rows by name across the group. Sums are added, while the sign and
			/// percent come from the first row. For example, two lines each showing 10% worth 15
			/// become one 10% row worth 30. The comparer has already required matching discount
			/// names and unit prices.
			/// </summary>
			private static IEnumerable<DiscountIncrease> GetProductDiscounts(IEnumerable<Product> group)
			{
				return (from x in @group.SelectMany(x => x.CategorisedDiscountsAndIncreases) group x by x.Name into x select new DiscountIncrease(isDiscount: x.First().IsDiscount, percent: x.First().Percent, sum: x.Sum(y => y.Sum), name: x.Key, printDetailed: true));
			}

			private readonly ReadOnlyCollection<Modifier> modifiers;

			private readonly string comment;
		}

		private sealed class Modifier : OrderItem
		{
			/// <summary>
			/// The amount is rounded with WeightRound, and Sum is only this modifier's own cost.
			/// </summary>
			public Modifier(IChildOrderEntry modifier, IEnumerable<IAppliedDiscountItem> categorisedDiscountInfoProviders, IOrderPrices orderPrices) : base(modifier.Amount.WeightRound(), orderPrices[modifier].Cost, modifier.Dish.Name, GetCategorisedDiscountsAndIncreasesFor(modifier, categorisedDiscountInfoProviders, orderPrices))
			{
			}

			/// <summary>
			/// A modifier that costs zero carries no discount rows.
			/// </summary>
			private static IEnumerable<DiscountIncrease> GetCategorisedDiscountsAndIncreasesFor(IChildOrderEntry modifier, IEnumerable<IAppliedDiscountItem> categorisedDiscountInfoProviders, IOrderPrices orderPrices)
			{
				decimal cost = orderPrices[modifier].Cost;
				if (cost == 0)
				{
					return Array.Empty<DiscountIncrease>();
				}
				return GetCategorisedDiscountsAndIncreasesFor(modifier, categorisedDiscountInfoProviders, cost);
			}
		}

		/// <summary>
		/// Stores a size that is never negative together with a direction flag. The sign is added
		/// only when the row is formatted as text.
		/// </summary>
		private sealed class DiscountIncrease
		{
			public DiscountIncrease(bool isDiscount, decimal percent, decimal sum, string name, bool printDetailed = true)
			{
				if (name == null)
				{
					throw new ArgumentNullException(nameof(name));
				}
				if (percent < 0)
				{
					throw new ArgumentOutOfRangeException(nameof(percent), percent, "percent must be nonnegative");
				}
				if (sum < 0)
				{
					throw new ArgumentOutOfRangeException(nameof(sum), sum, "sum must be nonnegative");
				}
				IsDiscount = isDiscount;
				Percent = percent;
				Sum = sum;
				Name = name;
				this.printDetailed = printDetailed;
			}

			public bool IsDiscount { get; }

			public string Name { get; }

			public decimal Sum { get; }

			public decimal Percent { get; }

			/// <summary>
			/// For example, a discount of 15 is shown as "-" followed by the formatted 15, and an
			/// increase is shown with "+".
			/// </summary>
			public string SumString => GetSign() + PrintUtils.FormatPrice(Sum);

			/// <summary>
			/// Returns null when the row is not detailed. Every item-level row in this class is
			/// built with printDetailed set to true, so in the paths shown it always returns the
			/// name followed by the signed percent.
			/// </summary>
			public string DescriptionStringForOrderItem
			{
				get
				{
					if (!printDetailed)
					{
						return null;
					}
					return Name + " (" + GetSign() + PrintUtils.FormatPercent(Percent) + ")";
				}
			}

			/// <summary>
			/// Used in footer rows. The short pattern leaves out the percent, and the detailed
			/// pattern includes it.
			/// </summary>
			public string DescriptionString
			{
				get
				{
					if (!printDetailed)
					{
						return string.Format(IsDiscount ? ChequeLocalResources.BillFooterDiscountNamePatternShort : ChequeLocalResources.BillFooterIncreaseNamePatternShort, Name);
					}
					return string.Format(IsDiscount ? ChequeLocalResources.BillFooterDiscountNamePatternDetailed : ChequeLocalResources.BillFooterIncreaseNamePatternDetailed, Name, PrintUtils.FormatPercent(Percent));
				}
			}

			private string GetSign()
			{
				if (!IsDiscount)
				{
					return "+";
				}
				return "-";
			}

			private readonly bool printDetailed;
		}

		/// <summary>
		/// Treats two product lines as one only when both have whole-number amounts, the same name,
		/// no modifiers, no comment, the same set of discount names and the same unit price.
		/// </summary>
		private sealed class ProductGroupingEqualityComparer : IEqualityComparer<Product>
		{
			private ProductGroupingEqualityComparer()
			{
			}

			public bool Equals(Product x, Product y)
			{
				if (ReferenceEquals(x, y))
				{
					return true;
				}
				if (x == null)
				{
					return false;
				}
				if (y == null)
				{
					return false;
				}
				if (x.Amount.IsIntegral() && y.Amount.IsIntegral() && x.Name == y.Name && x.Modifiers.IsEmpty() && y.Modifiers.IsEmpty() && !x.CommentExists && !y.CommentExists)
				{
					// Discount sets are compared by name only, so rows with different sums still
					// count as equal here.
					if (!x.CategorisedDiscountsAndIncreases.ToHashSetImplicit(discountsComparer).SetEquals(y.CategorisedDiscountsAndIncreases))
					{
						return false;
					}
					// Compares unit prices. For example, 2 items costing 300 and 1 item costing
					// 150 both give 150, so they merge into an amount of 3 with a sum of 450.
					return x.Sum / x.Amount == y.Sum / y.Amount;
				}
				return false;
			}

			public int GetHashCode(Product product)
			{
				if (product == null)
				{
					throw new ArgumentNullException(nameof(product));
				}
				// Hashes the name, whether the amount is a whole number, and the unit price. All
				// three are the same for products that Equals accepts, so equal products always
				// get equal hash codes.
				return ((product.Name.GetHashCode() * 397 ^ product.Amount.IsIntegral().GetHashCode()) * 397) ^ (product.Sum / product.Amount).GetHashCode();
			}

			private readonly IEqualityComparer<DiscountIncrease> discountsComparer = EqualityComparerByKey<DiscountIncrease>.Create(discount => discount.Name);

			public static readonly IEqualityComparer<Product> Instance = new ProductGroupingEqualityComparer();
		}

		/// <summary>
		/// Reads PaymentItemType through GetSum while the base constructor is still running. An
		/// override must therefore not depend on anything the subclass constructor sets.
		/// </summary>
		protected CustomBillChequeBase(IBaseOrder order, string chequeNumber, string roomNumber, string guestName)
		{
			billData = new Bill(order);
			section = order.RestaurantSection;
			this.chequeNumber = chequeNumber;
			this.roomNumber = roomNumber;
			this.guestName = guestName;
			// Adds up the payment items for each payment type name, so each name gets a single
			// row.
			additionalPayments = order.GetPaymentItems().GroupBy(payment => payment.Type.Name, payment => payment.Sum).ToDictionary(group => group.Key, group => group.Sum());
			totalSum = GetSum(order);
		}

		/// <summary>
		/// The column headers and product table appear only when some guest has a product, but the
		/// separator and the summary are always printed.
		/// </summary>
		private IEnumerable<Cell> GetBodyCells(Bill bill)
		{
			if (bill.Guests.SelectMany(x => x.Products).Any())
			{
				foreach (var cl in GetBodyTableHeader())
				{
					yield return cl;
				}
				foreach (var guestProductsCell in GetBodyTable(bill))
				{
					yield return guestProductsCell;
				}
			}
			yield return PrintUtils.NewLineRow();
			foreach (var summaryCell in GetBodySummary(bill))
			{
				yield return summaryCell;
			}
		}

		private static IEnumerable<Cell> GetBodyTableHeader()
		{
			yield return PrintUtils.NewLineRow();
			yield return new TextCell(ChequeLocalResources.NameColumnHeader);
			yield return new TextCell(ChequeLocalResources.ProductAmount);
			yield return new TextCell(ChequeLocalResources.ResultSum);
			yield return PrintUtils.NewLineRow();
		}

		private static IEnumerable<Cell> GetBodyTable(Bill bill)
		{
			// GetBodyTable is only reached when there is at least one product, so there is at
			// least one guest and Single cannot fail.
			if (bill.Guests.AtMost(1))
			{
				foreach (var cl in GetBodyTableForSingleGuest(bill.Guests.Single()))
				{
					yield return cl;
				}
			}
			else
			{
				foreach (var cl2 in GetBodyTableForMultipleGuests(bill.Guests))
				{
					yield return cl2;
				}
			}
		}

		private static IEnumerable<Cell> GetBodyTableForSingleGuest(Guest guest)
		{
			foreach (var product in guest.Products)
			{
				yield return new TextCell(product.Name);
				yield return PrintUtils.NewAmountCell(product.Amount);
				yield return PrintUtils.NewPriceCell(product.Sum);
				foreach (var di in product.CategorisedDiscountsAndIncreases)
				{
					// The description takes up the name and amount columns, and its signed sum
					// goes in the price column.
					yield return new Cell(IndentSubItemText(di.DescriptionStringForOrderItem), new ColSpanAttr(2));
					yield return new TextCell(di.SumString);
				}
				foreach (var modifier in product.Modifiers)
				{
					yield return new TextCell(IndentSubItemText(modifier.Name));
					// A modifier amount of 1 and a modifier sum of 0 are shown as blank cells
					// rather than as numbers.
					yield return (modifier.Amount != 1) ? PrintUtils.NewAmountCell(modifier.Amount) : new TextCell(string.Empty);
					yield return (modifier.Sum != 0) ? PrintUtils.NewPriceCell(modifier.Sum) : new TextCell(string.Empty);
					foreach (var di2 in modifier.CategorisedDiscountsAndIncreases)
					{
						yield return new Cell(IndentSubItemText(di2.DescriptionStringForOrderItem), new ColSpanAttr(2));
						yield return new TextCell(di2.SumString);
					}
				}
			}
		}

		/// <summary>
		/// The first guest is written directly, and each later guest is preceded by a row spanning
		/// all three columns.
		/// </summary>
		private static IEnumerable<Cell> GetBodyTableForMultipleGuests(ICollection<Guest> guests)
		{
			foreach (var c in GetPartOfTableForOneOfMultipleGuests(guests.First()))
			{
				yield return c;
			}
			foreach (var guest in guests.Skip(1))
			{
				yield return new Cell(new Np(), new ColSpanAttr(3));
				foreach (var c2 in GetPartOfTableForOneOfMultipleGuests(guest))
				{
					yield return c2;
				}
			}
		}

		private static IEnumerable<Cell> GetPartOfTableForOneOfMultipleGuests(Guest guest)
		{
			yield return new Cell(guest.Name, new ColSpanAttr(3));
			foreach (var cl in GetBodyTableForSingleGuest(guest))
			{
				yield return cl;
			}
			// Leaves the first two columns empty and draws a line under the price column, above
			// the guest totals.
			yield return new Cell(string.Empty, new ColSpanAttr(2));
			yield return new Cell(new Line());
			// The subtotal and the non-categorized rows appear only when those discounts actually
			// change this guest's total.
			if (guest.Subtotal != guest.Total)
			{
				yield return new Cell(ChequeLocalResources.BillFooterTotalPlain, new ColSpanAttr(2));
				yield return PrintUtils.NewPriceCell(guest.Subtotal);
				foreach (var di in guest.NonCategorisedDiscountsAndIncreases)
				{
					yield return new Cell(di.DescriptionString, new ColSpanAttr(2));
					yield return new TextCell(di.SumString);
				}
			}
			yield return new Cell(string.Format(ChequeLocalResources.BillFooterTotalGuestPattern, guest.Name), new ColSpanAttr(2));
			yield return PrintUtils.NewPriceCell(guest.Total);
		}

		private IEnumerable<Cell> GetBodySummary(Bill bill)
		{
			foreach (Cell guestInfo in GetGuestInfo())
			{
				yield return guestInfo;
			}
			yield return PrintUtils.NewLineRow();
			// Full sum is shown only when it is not the same as what the guest owes, that is, when
			// there is a prepay or a discount.
			if (bill.Prepay != 0 || bill.FullSum != bill.Total)
			{
				yield return new Cell(ChequeLocalResources.BillFooterFullSum, new ColSpanAttr(2));
				yield return PrintUtils.NewPriceCell(bill.FullSum);
			}
			foreach (var di in bill.CategorizedDiscountsAndIncreases)
			{
				yield return new Cell(di.DescriptionString, new ColSpanAttr(2));
				yield return new TextCell(di.SumString);
			}
			// Categorized discounts are listed first, then followed by the subtotal they produce.
			if (bill.CategorizedDiscountsAndIncreases.Any())
			{
				yield return new Cell(ChequeLocalResources.BillFooterTotalPlain, new ColSpanAttr(2));
				yield return PrintUtils.NewPriceCell(bill.SubTotal);
			}
			foreach (var di2 in bill.NonCategorizedDiscountsAndIncreases)
			{
				yield return new Cell(di2.DescriptionString, new ColSpanAttr(2));
				yield return new TextCell(di2.SumString);
			}
			// The total without discounts appears only when some discount row exists and there is
			// also a prepay.
			if (bill.CategorizedDiscountsAndIncreases.Any() || bill.NonCategorizedDiscountsAndIncreases.Any())
			{
				if (bill.Prepay != 0)
				{
					yield return new Cell(ChequeLocalResources.BillFooterTotalWithoutDiscounts, new ColSpanAttr(2));
					yield return PrintUtils.NewPriceCell(bill.TotalWithoutDiscounts);
				}
			}
			foreach (Cell payment in GetPayments(bill))
			{
				yield return payment;
			}
			// The final total is totalSum, taken from the payments, rather than Bill.Total.
			foreach (Cell total in GetTotal())
			{
				yield return total;
			}
		}

		private IEnumerable<Cell> GetPayments(Bill bill)
		{
			if (bill.Prepay != 0)
			{
				yield return new Cell(ChequeLocalResources.Prepay, new ColSpanAttr(2));
				yield return PrintUtils.NewPriceCell(bill.Prepay);
			}
			foreach (Cell additionalPayment in GetAdditionalPayments())
			{
				yield return additionalPayment;
			}
		}

		private IEnumerable<Cell> GetTotal()
		{
			yield return new Cell(ChequeLocalResources.BillFooterTotal, new ColSpanAttr(2));
			yield return PrintUtils.NewPriceCell(totalSum);
		}

		/// <summary>
		/// Every row is three cells in the order name, amount, price, and a ColSpanAttr(2) or
		/// ColSpanAttr(3) cell takes the place of that many columns.
		/// </summary>
		private static Table GetProductTableMarkup(IEnumerable<Cell> cells)
		{
			return new Table(new Columns(new Column(), PrintUtils.NewAmountColumn(), PrintUtils.NewPriceColumn()), new Cells(cells));
		}

		/// <summary>
		/// Indents sub-rows by two spaces. A null argument gives just the two spaces.
		/// </summary>
		private static string IndentSubItemText(string subItemText)
		{
			return "  " + subItemText;
		}

		public PrintItem GetPrintItem()
		{
			return new PrintItem(GetDoc(billData), section, false);
		}

		private Doc GetDoc(Bill bill)
		{
			return new Doc(GetHeader(bill), GetBody(bill), GetFooter());
		}

		private IEnumerable<object> GetHeader(Bill bill)
		{
			// The cafe-wide bill header comes from the CafeSetup singleton and is printed first.
			yield return new Split(Brarovo.CashServer.Data.CafeSetup.Instance.BillHeader);
			yield return new Center(ChequeLocalResources.BillHeaderTitle);
			yield return new Pair(string.Format(ChequeLocalResources.BillHeaderSectionPattern, bill.SectionName), string.Format(ChequeLocalResources.BillHeaderTablePattern, bill.TableNumber));
			// The order open time is formatted using the current culture.
			yield return new Pair(string.Format(CultureInfo.CurrentCulture, ChequeLocalResources.BillHeaderOrderOpenPattern, bill.OrderOpenTime), string.Format(ChequeLocalResources.BillHeaderOrderNumberPattern, bill.OrderNumber));
			yield return new Left(string.Format(ChequeLocalResources.BillHeaderWaiterPattern, bill.WaiterName));
			foreach (string guestCardInfo in bill.GuestCardsInfo)
			{
				yield return new Left(string.Format(ChequeLocalResources.ClientFormat, guestCardInfo));
			}
			yield return new Left(string.Format(ChequeLocalResources.ChequeNumberTemplate, chequeNumber));
		}

		private static IEnumerable<object> GetFooter()
		{
			yield return new Np();
			yield return new Center(new Split(Brarovo.CashServer.Data.CafeSetup.Instance.BillFooter));
			yield return new Np();
			yield return new Np();
			yield return new Np();
		}

		private IEnumerable<object> GetBody(Bill bill)
		{
			yield return GetProductTableMarkup(GetBodyCells(bill));
		}

		/// <summary>
		/// Lets subclasses add cells to the guest info block. Null entries are skipped by
		/// GetGuestInfo.
		/// </summary>
		protected virtual IEnumerable<Cell> GetChequeAdditionalInfo()
		{
			yield break;
		}

		private IEnumerable<Cell> GetGuestInfo()
		{
			// The room line and the guest-name line each take up all three columns.
			yield return new Cell(string.Format(ChequeLocalResources.RoomTemplate, roomNumber), new ColSpanAttr(3));
			yield return new Cell(new Split(string.Format(ChequeLocalResources.GuestNameTemplate, guestName)), new ColSpanAttr(3));
			foreach (var cl in GetChequeAdditionalInfo().Where(extenralInfo => extenralInfo != null))
			{
				yield return cl;
			}
			// The signature row puts the label in the first column and an underscore line across
			// the other two.
			if (PrintGuestSignature)
			{
				yield return new Cell(new Np(), new ColSpanAttr(3));
				yield return new TextCell(ChequeLocalResources.GuestSign);
				yield return new Cell(new Line("_"), new ColSpanAttr(2));
			}
		}

		/// <summary>
		/// Writes one row per payment type name, with the total taken from the dictionary built in
		/// the constructor.
		/// </summary>
		private IEnumerable<Cell> GetAdditionalPayments()
		{
			foreach (var kvp in additionalPayments)
			{
				yield return new Cell(kvp.Key, new ColSpanAttr(2));
				yield return PrintUtils.NewPriceCell(kvp.Value);
			}
		}

		private decimal GetSum(IBaseOrder order)
		{
			// Counts only payments that are not prepays and whose runtime type is exactly
			// PaymentItemType. Instances of derived types do not match.
			return (from payment in order.Payments where !payment.Prepay && payment.GetType() == PaymentItemType select payment.Sum).Sum();
		}

		/// <summary>
		/// Returns true for no discount and for any discount that is not a flyer discount. A flyer
		/// discount is printed only when its type sets PrintPrecheque.
		/// </summary>
		private static bool DiscountToPrintFilter(IDiscountItem discountItem)
		{
			if (discountItem == null)
			{
				return true;
			}
			return !(discountItem.Type is IFlyerDiscountType flyerDiscountType) || flyerDiscountType.PrintPrecheque;
		}

		private readonly Bill billData;

		private readonly IRestaurantSection section;

		private readonly string chequeNumber;

		private readonly string roomNumber;

		private readonly string guestName;

		/// <summary>
		/// Maps each payment type name to its summed amount, and each entry becomes one footer row.
		/// </summary>
		private readonly Dictionary<string, decimal> additionalPayments;

		/// <summary>
		/// Holds the amount printed as the final total, fixed at construction time.
		/// </summary>
		private readonly decimal totalSum;

		/// <summary>
		/// Chooses the payment class whose non-prepay sums make up totalSum.
		/// </summary>
		protected abstract Type PaymentItemType { get; }

		/// <summary>
		/// When true, the guest info block ends with a labelled signature line.
		/// </summary>
		protected abstract bool PrintGuestSignature { get; }
	}
}
