using System;
using System.Linq;
using System.Collections.Generic;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Model
{
	/// <summary>
	/// Представляет модель группы модификаторов, которая может быть применена к указанной
	/// позиции заказа.
	/// <para>Этот класс модели предназначен для конкретной группы модификаторов.</para>
	/// </summary>
	internal sealed class AvailableGroupModifierModel : 
		ModelBase<AvailableGroupModifierModel>, 
		IAvailableGroupModifierModel
	{
		private readonly IOrderItemProductModel owner;
		private readonly IProductTreeNodeModel productNode;
		private readonly IFixedGroupChoiceBinding groupChoiceBinding;
		private readonly List<IAvailableChildModifierModel> children;

		public AvailableGroupModifierModel(IOrderItemProductModel owner, IFixedGroupChoiceBinding groupChoiceBinding)
		{
			if (owner == null)
			{
				throw new ArgumentNullException(nameof(owner));
			}

			if (groupChoiceBinding == null)
			{
				throw new ArgumentNullException(nameof(groupChoiceBinding));
			}

			this.owner = owner;
			this.groupChoiceBinding = groupChoiceBinding;
			// A binding whose product group is not in the product tree is rejected here instead of
			// yielding a model with a null node.
			productNode = ModelFactory.AllProducts.GetProductGroup(groupChoiceBinding.ProductGroup);
			if (productNode == null)
			{
				throw new ArgumentException($"Product group for group choice binding whith product group id '{groupChoiceBinding.ProductGroup.Id}' not exists.");
			}
			// Children are built once, ordered by Rank, and priced for the owner's size at this
			// moment.
			children = groupChoiceBinding.ChildBindings
				.OrderBy(cb => cb.Rank)
				.Select(cb => new AvailableChildModifierModel(cb, owner.ProductSize) as IAvailableChildModifierModel)
				.ToList();
		}

		/// <summary>
		/// Позиция заказа, к которой применяются модификаторы группы.
		/// </summary>
		public IOrderItemProductModel Owner => owner;

		/// <summary>
		/// Выбор модификатора, который определяет параметры модификации.
		/// </summary>
		public IFixedGroupChoiceBinding ChoiceBinding => groupChoiceBinding;

		/// <summary>
		/// Узел дерева продуктов, представляющий группу продуктов модификаторов.
		/// </summary>
		public IProductTreeNodeModel ProductTreeNode => productNode;

		/// <summary>
		/// Максимально допустимое количество модификаторов (продуктов), которые могут быть
		/// применены к <see cref="Owner"/> при текущей операции.
		/// </summary>
		public int MaximumAmount => groupChoiceBinding.MaximumAmount;

		/// <summary>
		/// Минимальное количество модификаторов (продуктов), которые должны быть применены к
		/// <see cref="Owner"/> при текущей операции.
		/// </summary>
		public int MinimumAmount => groupChoiceBinding.MinimumAmount;

		/// <summary>
		/// Группа модификаторов считается обязательной, если минимальное количество,
		/// указанное её привязкой <see cref="ChoiceBinding"/>, больше нуля.
		/// </summary>
		public bool IsRequired => MinimumAmount > 0;

		/// <summary>
		/// Определяет, должна ли группа выводить цены на свои элементы (потомки).
		/// </summary>
		public bool ShowPrice => false;

		/// <summary>
		/// Для выбранной группы определяет ее модификаторы.
		/// </summary>
		public IEnumerable<IAvailableChildModifierModel> AvailableModifiers => children;

		/// <summary>
		/// Always true here; the group limit is not checked by this property.
		/// </summary>
		public bool CanAddOne => true;
	}
}
