/*
 * Contract for editing a combo as an ordered set of builder steps. Groups are added or replaced,
 * and factory methods build product-selector, simple-item and compound-item groups from a group
 * specification and a position in the list. A summarize step is created through its own call. The
 * model tracks a selected step and group, a settable sum, and flags for saving and skipping. A
 * second interface supplies a WPF DependencyProperty for the selected step.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.BraratroCard51.Contracts;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Combos
{
	public interface IComboEditModel : IDisposable
	{
		string Name { get; }
		Guid SourceActionId { get; }
		ReadOnlyObservableCollection<IComboBuilderStepModel> Steps { get; }
		bool ContainsSkipStep { get; }

		void AddGroup(IComboGroupModel group);
		void ReplaceGroup(IComboGroupModel oldGroup, IComboGroupModel newGroup);
		void CreateSummarizeStep();
		IComboProductSelectorModel GetProductSelectorGroup(ComboGroup groupSpecification, List<IProductModel> candidateProducts,
			IBaseComboProductEditModel previousItem, int orderInList);
		IComboSimpleProductEditModel GetComboGroupForSimpleItem(IProductOrderItemBuilder item, IReadOnlyList<IProductSize> availableSizes,
			List<IProduct> forbiddenModifiers, ComboGroup groupSpecification, int orderInList, bool editCompleted, bool isRmsCombo);
		IComboCompoundProductEditModel GetComboGroupForCompoundItem(ICompoundOrderItemBuilder item, IProduct product, ComboGroup groupSpecification, int orderInList);
		decimal Sum { get; set; }
		IComboBuilderStepModel SelectedStep { get; set; }
		IComboGroupModel SelectedGroup { get; }
		bool CanSaveCombo { get; }
		bool CanSkipAllSteps { get; }
	}

	/// <summary>
	/// Gives callers the DependencyProperty object for SelectedStep, separate from the property's
	/// value.
	/// </summary>
	public interface IComboEditModelProperties
	{
		DependencyProperty SelectedStep { get; }
	}
}
