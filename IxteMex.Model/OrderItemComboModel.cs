/*
 * A combo line in an order is modelled here: its name, amount, guest, price and related values are
 * WPF dependency properties, filled from an order combo builder by Update. Its children are the
 * order's products and compounds whose Combo is this instance, sorted with comments first, mixes
 * last and the rest by order rank. A static tracker derives State, ShowPriceBorder and the
 * discount summary from those children and narrows the base edit permissions. Guest changes made
 * outside Update are written back to the builder's GuestId; the InUpdate flag blocks that
 * write-back while Update assigns the guest itself.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Reactive.Disposables;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.DependencyTracking;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using Brarovo.Framework;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.ObjectPaths;

namespace IxteMex.Model
{
	internal sealed class OrderItemComboModel : OrderItemModel, IOrderItemComboModel
	{
		/// <summary>
		/// Built once in the static constructor and shared by all instances; each instance attaches
		/// to it through StartTracking in the constructor.
		/// </summary>
		private static readonly IDependenciesTrackerInheritanceWrapper<OrderItemComboModel> Tracker;

		/// <summary>
		/// Keeps only items whose product or compound Combo is this model, and re-tests an item
		/// when its Combo property changes; OrderChanged swaps its source.
		/// </summary>
		private readonly ReadOnlyFilterCollection<IOrderItemModel> productsWithCompounds;

		/// <summary>
		/// Sorted view over productsWithCompounds; this is what Children returns and what every
		/// tracker rule reads.
		/// </summary>
		private readonly ReadOnlySortingObservableCollection<IOrderItemModel> children;

		private static readonly System.Windows.DependencyPropertyKey NamePropertyKey;

		public static readonly System.Windows.DependencyProperty NameProperty;

		private static readonly System.Windows.DependencyPropertyKey AmountPropertyKey;

		public static readonly System.Windows.DependencyProperty AmountProperty;

		public static readonly System.Windows.DependencyProperty GuestProperty;

		internal static readonly System.Windows.DependencyPropertyKey StatePropertyKey;

		public static readonly System.Windows.DependencyProperty StateProperty;

		private static readonly System.Windows.DependencyPropertyKey PricePropertyKey;

		public static readonly System.Windows.DependencyProperty PriceProperty;

		protected static readonly System.Windows.DependencyPropertyKey ShowPriceBorderPropertyKey;

		public static readonly System.Windows.DependencyProperty ShowPriceBorderProperty;

		private static readonly System.Windows.DependencyPropertyKey SelectivelyAppliedDiscountsPropertyKey;

		public static readonly System.Windows.DependencyProperty SelectivelyAppliedDiscountsProperty;

		/// <summary>
		/// True only between BeginUpdate and disposal of its token; OnGuestChanged reads it to skip
		/// the write-back.
		/// </summary>
		private bool InUpdate { get; set; }

		/// <summary>
		/// Null until the first Update, and ChangeAmount and OnGuestChanged dereference it, so
		/// Update must run first.
		/// </summary>
		public IOrderComboBuilder BaseOrderCombo { get; private set; }

		static OrderItemComboModel()
		{
			NamePropertyKey = DependencyPropertyHelper<OrderItemComboModel>.RegisterReadOnly((OrderItemComboModel o) => o.Name);
			NameProperty = NamePropertyKey.DependencyProperty;
			AmountPropertyKey = DependencyPropertyHelper<OrderItemComboModel>.RegisterReadOnly((OrderItemComboModel o) => o.Amount, 0.0M);
			AmountProperty = AmountPropertyKey.DependencyProperty;
			GuestProperty = DependencyPropertyHelper<OrderItemComboModel>.Register<IOrderItemGuestModel>((OrderItemComboModel o) => o.Guest, GuestChanged_UpdateCache);
			StatePropertyKey = DependencyPropertyHelper<OrderItemComboModel>.RegisterReadOnly((OrderItemComboModel o) => o.State, OrderProductState.Added);
			StateProperty = StatePropertyKey.DependencyProperty;
			PricePropertyKey = DependencyPropertyHelper<OrderItemComboModel>.RegisterReadOnly((OrderItemComboModel o) => o.Price, 0.0M);
			PriceProperty = PricePropertyKey.DependencyProperty;
			ShowPriceBorderPropertyKey = DependencyPropertyHelper<OrderItemComboModel>.RegisterReadOnly((OrderItemComboModel o) => o.ShowPriceBorder, defaultValue: false);
			ShowPriceBorderProperty = ShowPriceBorderPropertyKey.DependencyProperty;
			SelectivelyAppliedDiscountsPropertyKey = DependencyPropertyHelper<OrderItemComboModel>.RegisterReadOnly((OrderItemComboModel o) => o.SelectivelyAppliedDiscounts);
			SelectivelyAppliedDiscountsProperty = SelectivelyAppliedDiscountsPropertyKey.DependencyProperty;
			// Treating Children as a collection-change source and combining it with child State
			// and Amount paths makes the tracker re-run when children are added or removed or when
			// any child's state or amount changes.
			ObjectPath.LinearPath linearPath = ObjectPath.Create((OrderItemComboModel m) => (INotifyCollectionChanged)m.Children);
			// Each override ANDs its combo rule with baseEvaluator, so the base rule still
			// applies. All over an empty child set is true. CanAddOne caps amounts at 999999.999:
			// a child with amount 999999 gives 1000000, so adding is refused. CanRemoveOne needs
			// every child above 1, so a child with amount 1 blocks it. CanCopyOne keeps the base
			// logic but re-evaluates on State and Selected.
			Tracker = GetWrapperFor<OrderItemComboModel>().OverrideDependency(CanChangeAmountPropertyKey, (OrderItemComboModel i, Func<bool> baseEvaluator) => i.Children.OfType<OrderItemProductModel>().All((OrderItemProductModel m) => m.State == OrderProductState.Added && (!m.IsPrinted || m.ProductOrderItem.CanChangeCookedDishAmount)) && DoesNotContainSplitComboItems(i) && i.Children.OfType<OrderItemCompoundModel>().All((OrderItemCompoundModel m) => m.State == OrderProductState.Added) && baseEvaluator(), linearPath.Combine(OrderItemWithChildrenModelBase.StateProperty), linearPath.Combine(OrderItemCompoundModel.StateProperty)).OverrideDependency(CanDeletePropertyKey, (OrderItemComboModel i, Func<bool> baseEvaluator) => i.Children.OfType<OrderItemProductModel>().All((OrderItemProductModel m) => m.State != OrderProductState.Deleted) && DoesNotContainSplitComboItems(i) && i.Children.OfType<OrderItemCompoundModel>().All((OrderItemCompoundModel m) => m.State != OrderProductState.Deleted) && baseEvaluator(), linearPath.Combine(OrderItemWithChildrenModelBase.StateProperty), linearPath.Combine(OrderItemCompoundModel.StateProperty)).OverrideDependency(CanAddOnePropertyKey, (OrderItemComboModel i, Func<bool> baseEvaluator) => i.Children.OfType<OrderItemProductModel>().All((OrderItemProductModel m) => m.Amount + 1.0M <= 999999.999M && m.State != OrderProductState.Deleted && !m.Dish.UseBalanceForSell) && DoesNotContainSplitComboItems(i) && i.Children.OfType<OrderItemCompoundModel>().All((OrderItemCompoundModel m) => m.Amount + 1.0M <= 999999.999M && m.State != OrderProductState.Deleted) && baseEvaluator(), linearPath.Combine(OrderItemWithChildrenModelBase.StateProperty), linearPath.Combine(OrderItemWithChildrenModelBase.AmountProperty), linearPath.Combine(OrderItemCompoundModel.StateProperty), linearPath.Combine(OrderItemCompoundModel.AmountProperty)).OverrideDependency(CanRemoveOnePropertyKey, (OrderItemComboModel i, Func<bool> baseEvaluator) => i.Children.OfType<OrderItemProductModel>().All((OrderItemProductModel m) => m.Amount > 1.0M && m.State == OrderProductState.Added && !m.Dish.UseBalanceForSell) && i.Children.OfType<OrderItemCompoundModel>().All((OrderItemCompoundModel m) => m.Amount > 1.0M && m.State == OrderProductState.Added) && DoesNotContainSplitComboItems(i) && baseEvaluator(), linearPath.Combine(OrderItemWithChildrenModelBase.StateProperty), linearPath.Combine(OrderItemWithChildrenModelBase.AmountProperty), linearPath.Combine(OrderItemCompoundModel.StateProperty), linearPath.Combine(OrderItemCompoundModel.AmountProperty)).OverrideDependency(CanCopyOnePropertyKey, (OrderItemComboModel m, Func<bool> baseEvaluator) => baseEvaluator(), StateProperty, SelectedProperty)

				.AddDependency(StatePropertyKey, (OrderItemComboModel m) => m.CalculateState(), linearPath.Combine(OrderItemWithChildrenModelBase.StateProperty), linearPath.Combine(OrderItemCompoundModel.StateProperty))

				.AddDependency(ShowPriceBorderPropertyKey, (OrderItemComboModel m) => ((m.Order != null && m.Order.IsDeliveryOrder) || (Services.Config.Routine == CashServerRoutine.FastFood || (m.Order != null && m.Order.IsFastFoodOrder) || (m.State != OrderProductState.CookingStarted && m.State != OrderProductState.CookingCompleted))) && !m.Deleted, StateProperty, DeletedProperty)

				.AddDependency(SelectivelyAppliedDiscountsPropertyKey, (OrderItemComboModel m) => m.CalculateSelectiveAppliedDisounts(), ObjectPath.CreatePath(OrderProperty).Combine((IOrderModel o) => o.Discounts));
		}

		public OrderItemComboModel(Guid id, IOrderModel order)
			: base(id, order)
		{
			// A child is matched either as a product or as a compound, so both kinds share one
			// filtered list.
			productsWithCompounds = AddDisposable(ReadOnlyFilterCollection<IOrderItemModel>.Create(Order.ProductsWithCompounds, (IOrderItemModel p) => object.Equals(this, (p as IOrderItemProductModel)?.Combo) || object.Equals(this, (p as IOrderItemCompoundModel)?.Combo), OrderItemProductModel.ComboProperty, OrderItemCompoundModel.ComboProperty));
			// AddDisposable ties both views' lifetimes to this model.
			children = AddDisposable(ReadOnlySortingObservableCollection<IOrderItemModel>.Create(productsWithCompounds, new ComboChildrenComparer()));
			// Tracking starts only after both collections exist, because the tracker's evaluators
			// read Children.
			StartTracking(Tracker);
		}

		public override bool IsTimePayService => false;

		public override IReadOnlyList<IOrderItemModel> Children => children;

		public override bool HasChildren => true;

		public override bool IncludeInLinearList => true;

		/// <summary>
		/// Only the Deleted flag is set; through its DeletedProperty dependency this turns
		/// ShowPriceBorder off.
		/// </summary>
		public override void SetDeleted()
		{
			Deleted = true;
		}

		private void OnGuestChanged()
		{
			if (!InUpdate)
			{
				BaseOrderCombo.GuestId = Guest.BaseOrderGuest.Id;
			}
		}

		protected override void OrderChanged(IOrderModel previousOrder, IOrderModel currentOrder)
		{
			base.OrderChanged(previousOrder, currentOrder);
			// When the order is cleared, the filter keeps its previous source.
			if (Order != null)
			{
				productsWithCompounds.SetSource(Order.ProductsWithCompounds);
			}
		}

		/// <summary>
		/// Returns true when the order is not split or no builder combo has this Id. Otherwise it
		/// is false if any of the split combo items is a value in that combo's
		/// OrderRootItemsByGroups.
		/// </summary>
		private static bool DoesNotContainSplitComboItems(IOrderItemComboModel orderItemComboModel)
		{
			if (!orderItemComboModel.Order.Builder.BraratroCard51Info.OrderSplit)
			{
				return true;
			}
			IOrderComboBuilder orderComboBuilder = orderItemComboModel.Order.Builder.Combos.FirstOrDefault((IOrderComboBuilder i) => i.Id == orderItemComboModel.Id);
			return orderComboBuilder == null || !orderItemComboModel.Order.Builder.BraratroCard51Info.SplitComboItems.Any(orderComboBuilder.OrderRootItemsByGroups.ContainsValue);
		}

		/// <summary>
		/// The state is the lowest enum value among product children and among compound children,
		/// then the lower of those two. With no such children it is Added.
		/// </summary>
		private OrderProductState CalculateState()
		{
			OrderItemProductModel[] productChildren = Children.OfType<OrderItemProductModel>().ToArray();
			OrderProductState? productsState = ((!productChildren.Any()) ? null : new OrderProductState?(productChildren.Min((OrderItemProductModel p) => p.State)));
			OrderItemCompoundModel[] compoundChildren = Children.OfType<OrderItemCompoundModel>().ToArray();
			OrderProductState? compoundsState = ((!compoundChildren.Any()) ? null : new OrderProductState?(compoundChildren.Min((OrderItemCompoundModel p) => p.State)));
			if (!productsState.HasValue && !compoundsState.HasValue)
			{
				return OrderProductState.Added;
			}
			if (!compoundsState.HasValue)
			{
				return productsState.Value;
			}
			if (!productsState.HasValue)
			{
				return compoundsState.Value;
			}
			// Picks the smaller of the two minimums; when they are equal, either one is returned.
			return (productsState.Value >= compoundsState.Value) ? compoundsState.Value : productsState.Value;
		}

		private string CalculateSelectiveAppliedDisounts()
		{
			if (Order == null)
			{
				return null;
			}
			// Null or empty entries are dropped and the rest are joined one per line; with no
			// order the value is null.
			return GetOrderItemsSelectivelyAppliedDiscounts(Children).Where((string s) => !s.IsNullOrEmpty()).Join(Environment.NewLine);
		}

		/// <summary>
		/// Lazy walk. A product or leaf modifier yields its own value. A compound yields its
		/// modifiers, then each component followed by that component's modifiers. Other kinds, such
		/// as comments and mixes, yield nothing.
		/// </summary>
		private static IEnumerable<string> GetOrderItemsSelectivelyAppliedDiscounts(IEnumerable<IOrderItemModel> orderItems)
		{
			foreach (IOrderItemModel item in orderItems)
			{
				if (item is OrderItemProductModel orderItemProductModel)
				{
					yield return orderItemProductModel.SelectivelyAppliedDiscounts;
				}
				else if (item is IOrderItemLeafModifierModel orderItemLeafModifierModel)
				{
					yield return orderItemLeafModifierModel.SelectivelyAppliedDiscounts;
				}
				else if (item is OrderItemCompoundModel orderItemCompoundModel)
				{
					foreach (IOrderItemCompoundModifierModel compoundModifier in orderItemCompoundModel.Modifiers)
					{
						yield return compoundModifier.SelectivelyAppliedDiscounts;
					}
					foreach (IOrderItemComponentModel component in orderItemCompoundModel.Components)
					{
						yield return component.SelectivelyAppliedDiscounts;
						foreach (IOrderItemComponentModifierModel componentModifier in component.Modifiers)
						{
							yield return componentModifier.SelectivelyAppliedDiscounts;
						}
					}
				}
			}
		}

		/// <summary>
		/// The flag is a plain bool, so disposing any token clears it, even if another update is
		/// still open.
		/// </summary>
		private IDisposable BeginUpdate()
		{
			InUpdate = true;
			return Disposable.Create(delegate
			{
				InUpdate = false;
			});
		}

		public void Update(IOrderComboBuilder orderCombo)
		{
			if (orderCombo == null)
			{
				throw new ArgumentNullException("orderCombo");
			}
			// Guest is assigned inside this scope, so the guest-changed callback does not write
			// back to the builder.
			using (BeginUpdate())
			{
				BaseOrderCombo = orderCombo;
				// A sized combo gets its size appended, for example "Burger" with size "Large"
				// becomes "Burger (Large)".
				SetValue(NamePropertyKey, (orderCombo.Size != null) ? (orderCombo.Name + " (" + orderCombo.Size.Name + ")") : orderCombo.Name);
				LocalizedName = Name;
				// Single throws if no guest or more than one guest has the builder's GuestId.
				Guest = Order.Guests.Single((IOrderItemGuestModel g) => g.Id == orderCombo.GuestId);
				Amount = BaseOrderCombo.Amount;
				// Price is the line total: a unit price of 250 at amount 2 gives 500.
				Price = BaseOrderCombo.Price * Amount;
			}
			// InitFinished runs only after the update scope has closed and InUpdate is false
			// again.
			InitFinished();
		}

		public void ChangeAmount(decimal amount)
		{
			// Convert.ToInt32 rounds half to even, so 2.5 becomes 2 and 3.5 becomes 4. The builder
			// gets that integer while the model keeps the decimal. Price is not recalculated here.
			BaseOrderCombo.Amount = Convert.ToInt32(amount);
			Amount = amount;
		}

		/// <summary>
		/// True as soon as the derived state has moved past Added.
		/// </summary>
		public bool IsPrinted => State != OrderProductState.Added;

		/// <summary>
		/// Change callback registered for GuestProperty in the static constructor.
		/// </summary>
		private static void GuestChanged_UpdateCache(OrderItemComboModel self, DpChangedEventArgs<IOrderItemGuestModel> e)
		{
			self.OnGuestChanged();
		}

		public override string Name => (string)GetValue(NameProperty);

		public decimal Amount
		{
			get
			{
				return (decimal)GetValue(AmountProperty);
			}
			protected set
			{
				SetValue(AmountPropertyKey, value);
			}
		}

		public IOrderItemGuestModel Guest
		{
			get
			{
				return (IOrderItemGuestModel)GetValue(GuestProperty);
			}
			set
			{
				SetValue(GuestProperty, value);
			}
		}

		/// <summary>
		/// Read-only. The tracker sets it from CalculateState whenever a child's state changes.
		/// </summary>
		public OrderProductState State => (OrderProductState)GetValue(StateProperty);

		public decimal Price
		{
			get
			{
				return (decimal)GetValue(PriceProperty);
			}
			protected set
			{
				SetValue(PricePropertyKey, value);
			}
		}

		/// <summary>
		/// Tracker-derived. It is true for delivery or fast-food orders, under the fast-food
		/// routine, or when cooking has neither started nor completed. It is false whenever the
		/// item is deleted.
		/// </summary>
		public bool ShowPriceBorder => (bool)GetValue(ShowPriceBorderProperty);

		/// <summary>
		/// Tracker-derived from CalculateSelectiveAppliedDisounts and refreshed when the order's
		/// Discounts change.
		/// </summary>
		public string SelectivelyAppliedDiscounts => (string)GetValue(SelectivelyAppliedDiscountsProperty);

		private sealed class ComboChildrenComparer : IComparer<IOrderItemModel>
		{
			public int Compare(IOrderItemModel x, IOrderItemModel y)
			{
				// Comment items sort before everything else and tie with each other.
				if (x is IOrderItemCommentModelBase)
				{
					if (!(y is IOrderItemCommentModelBase))
					{
						return -1;
					}
					return 0;
				}
				if (y is IOrderItemCommentModelBase)
				{
					return 1;
				}
				// Mix items sort after every other item except comments and tie with each other.
				if (x is IOrderItemMixModel)
				{
					return (y as IOrderItemMixModel ==  null) ? 1 : 0;
				}
				if (y is IOrderItemMixModel)
				{
					return -1;
				}
				// Remaining items sort by order rank ascending, so ranks 3 and 1 put the rank-1
				// item first.
				return GetComboItemRank(x).CompareTo(GetComboItemRank(y));
			}

			private static int GetComboItemRank(IOrderItemModel item)
			{
				if (item == null)
				{
					throw new ArgumentNullException("item");
				}
				if (item is IOrderItemProductModel orderItemProductModel)
				{
					return orderItemProductModel.BaseOrderItem.OrderRank;
				}
				// Anything that is not a product is cast to a compound, so any other item type
				// reaching this point throws.
				return ((IOrderItemCompoundModel)item).CompoundOrderItem.OrderRank;
			}
		}
	}
}
