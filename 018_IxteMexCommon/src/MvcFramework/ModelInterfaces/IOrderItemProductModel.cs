/*
 * A product line in an order that combines the with-children, dish, root and cooking contracts. It
 * owns its modifiers, which are built from its available modifiers, along with its comment, mix,
 * containers, course, combo and guest. It is driven through explicit methods rather than setters:
 * Get/Create/AddModifier, AddMix/RemoveMix, SetOpenPrice, UpdateProductSize and
 * RemoveModifierOnAmountChange. It raises AmountChanged for listeners.
 */
using System.Windows;
using IxteMex.Common.Core.Collections;
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using IxteMex.Common.Core;
using IxteMex.Common.MVCFramework.ModelInterfaces.Discount;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
	public interface IOrderItemProductModel
		: IOrderItemWithChildrenModelBase
        , IOrderItemWithDishModelBase
        , ITreeItem<IOrderItemModel>
        , IOrderItemRootModel
        , IOrderItemCookingModel
        , IHasAllergenGroups
    {
		IProductOrderItemBuilder ProductOrderItem { get; }

        /// <summary>
        /// The available modifiers come as an IReadOnlyList of the base type, while the chosen ones
        /// live in the observable Modifiers collection.
        /// </summary>
        IReadOnlyList<IAvailableModifierModelBase> AvailableModifiers { get; }
        
        IReadOnlyObservableCollection<IOrderItemModifierModel> Modifiers { get; }

        IReadOnlyCollection<IContainer> Containers { get; }

        /// <summary>
        /// CurrentContainer is settable, so a container can be assigned directly. Containers lists
        /// the candidates.
        /// </summary>
        IContainer CurrentContainer { get; set; }

		bool ShowBarcodeInfo { get; }

        /// <summary>
        /// A plain .NET event, so subscribers must unsubscribe to avoid being kept alive by this
        /// item.
        /// </summary>
        event EventHandler AmountChanged;

		/// <summary>
		/// Get/Create pairs are overloaded on simple versus group available modifiers, and each
		/// returns the matching simple or group model type.
		/// </summary>
		IOrderItemSimpleModifierModel GetModifierFor(IAvailableSimpleModifierModel availableModifier);

		IOrderItemSimpleModifierModel CreateModifierFor(IAvailableSimpleModifierModel availableModifier);

		IOrderItemGroupModifierModel GetModifierFor(IAvailableGroupModifierModel availableModifier);

		IOrderItemGroupModifierModel CreateModifierFor(IAvailableGroupModifierModel availableModifier);

		void AddModifier(IOrderItemModifierModel modifier);


		IOrderItemProductCommentModel Comment { get; }

		/// <summary>
		/// Mix exposes only a getter, so AddMix and RemoveMix are the way to change it through this
		/// contract.
		/// </summary>
		void SetOpenPrice(decimal price);
		
		void AddMix();

		void RemoveMix();

        void RemoveModifierOnAmountChange(IOrderItemModifierModel modifier);

        void UpdateProductSize();

        bool HasMarkModifiers();

        DateTime? CookingServeTime { get; }

        /// <summary>
        /// -1 - номер курса по умолчанию.
        /// </summary>
        int Course { get; set; }

        /// <summary>
        /// Смесь.
        /// </summary>
        IOrderItemMixModel Mix { get; }
        
        /// <summary>
        /// Порция.
        /// </summary>
        IProductSize ProductSize { get; }

        /// <summary>
        /// Комбо.
        /// </summary>
        IOrderItemComboModel Combo { get; set; }

        string ProductNameWithSize { get; }

        bool IsCommodityMarkRequired { get; }
    }
}
