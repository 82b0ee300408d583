/*
 * Contracts for a tree of loyalty-action view models and the two menus that browse it. Group nodes
 * hold observable children and count unread ones. Leaf nodes carry a product action, a prompt text
 * or a combo offer, and every node exposes its Id and parent group. ILoyaltyModel ties an order to
 * the actions menu and the combo menu, and all three take a LoyaltyResult through Update. Both
 * menus move through the tree with DrillDown and DrillUp over a filtered collection.
 */
using System;
using System.Collections.Generic;

using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.BraratroCard51.Contracts;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.DynamicRegion;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;


namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.LoyaltyActionsMenu
{
	public interface ILoyaltyModel : IDisposable
	{
		/// <summary>
		/// Order edit mode is exposed as an observable stream, so subscribers see each change
		/// without polling.
		/// </summary>
		IObservable<OrderEditMode> OrderEditModeObservable { get; }
		IOrderModel Order { get; }
		void Update(LoyaltyResult loyaltyInfo);
		ILoyaltyActionsMenuModel LoyaltyActionsMenu { get; }
		IComboMenuModel ComboMenu { get; }

		bool IsEnabled { get; set; }

		bool CustomerHasReferrer { get; set; }
	}

	public enum LoyaltyActionType
	{
		FreeProduct,
		Upsale,
		Prompt,
		CollectCombo,
		AddProductAndCollectCombo
	}

	public interface ILoyaltyActionTreeNodeModel : IBaseMenuTreeNodeModel
	{
		Guid Id { get; }

		/// <summary>
		/// Parent is typed as a group, and only groups expose Children, so only group models can
		/// contain other nodes.
		/// </summary>
		ILoyaltyActionGroupModel Parent { get; }
	}

	public interface ILoyaltyActionSimpleLabelModel : ILoyaltyActionTreeNodeModel
	{
		string Text { get; }
		LoyaltyActionType Type { get; }
	}

	public interface ILoyaltyActionGroupModel : ILoyaltyActionTreeNodeModel
	{
		IReadOnlyObservableCollection<ILoyaltyActionTreeNodeModel> Children { get; }

		void AddChild(ILoyaltyActionTreeNodeModel child);

		void RemoveChild(ILoyaltyActionTreeNodeModel child);

		/// <summary>
		/// Pairs with CountOfNotReadChildren here and with NotRead and MarkAsRead on product
		/// actions.
		/// </summary>
		void MarkChildrenAsRead();

		string TopText { get; }
		string MiddleText { get; }
		string BottomText { get; }
		decimal MenuPrice { get; }
		int CountOfNotReadChildren { get; }
	}

	public interface ILoyaltyActionWithProductModel : ILoyaltyActionTreeNodeModel
	{
		IProductModel Product { get; }
		LoyaltyActionType Type { get; }
		string ActionName { get; }

		Guid GroupId { get; }

		/// <summary>
		/// AvailableSizes is read-only, so the sizes offered for the product cannot be changed
		/// through this model.
		/// </summary>
		IReadOnlyCollection<IProductSize> AvailableSizes { get; }

		bool NotRead { get; }

		void MarkAsRead();
	}

	public interface ILoyaltyPromptModel : ILoyaltyActionTreeNodeModel
	{
		string Text { get; }
	}

	public interface IBaseAddComboActionModel : ILoyaltyActionTreeNodeModel
	{
		Guid ProgramId { get; }
		ComboSpecification ComboSpecification { get; }

		/// <summary>
		/// Price may be null; HasPriceVariation and the DisplayPrice string are reported separately
		/// from it.
		/// </summary>
		decimal? Price { get; }
		bool HasPriceVariation { get; }
		string DisplayPrice { get; }
	}

	public interface IAvailableComboActionModel : IBaseAddComboActionModel
	{
		AvailableCombo AvailableCombo { get; }

		/// <summary>
		/// Update replaces the AvailableCombo the model reports.
		/// </summary>
		void Update(AvailableCombo availableCombo);
	}

	public interface IComboCategoryGroupModel : ILoyaltyActionGroupModel
	{
		string Category { get; }
	}

	public interface IComboMenuModel : IBaseDynamicRegionMenuModel
	{
		ReadOnlyFilterCollection<ILoyaltyActionTreeNodeModel> Combos { get; }

		void Update(LoyaltyResult program);

		/// <summary>
		/// Combo definitions arrive separately from the LoyaltyResult given to Update, so the combo
		/// menu is fed from two sources.
		/// </summary>
		void UpdateRmsCombos(IReadOnlyCollection<IComboDefinition> rmsComboDefinitions);

		void DrillUp();

		/// <summary>
		/// Takes a group, the only node type with Children to descend into.
		/// </summary>
		void DrillDown(ILoyaltyActionGroupModel group);

		bool IsEmpty { get; }
	}

	public interface ILoyaltyActionsMenuModel : IBaseDynamicRegionMenuModel
	{
		ReadOnlyFilterCollection<ILoyaltyActionTreeNodeModel> LoyaltyActions { get; }
		void Update(LoyaltyResult program);

		void DrillUp();

		void DrillDown(ILoyaltyActionGroupModel group);

		bool IsEmpty { get; }
	}
}
