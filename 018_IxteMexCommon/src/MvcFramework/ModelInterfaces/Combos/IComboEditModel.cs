/*
 * Combo editing as a series of steps: group models and a summary step made by CreateSummarizeStep,
 * a running sum, a selected step and whether the combo can be saved. Factory methods build group
 * models for choosing a product, setting up a simple item and setting up a compound item. Each
 * factory gets its group specification and orderInList position. AddGroup and ReplaceGroup put the
 * resulting models into Steps. IComboEditModelProperties exposes the dependency property behind
 * SelectedStep for binding.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.BraratroCard51.Contracts;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using IxteMex.Common.MVCFramework.ModelInterfaces.Products;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Combos
{
    public interface IComboEditModelProperties
    {
        DependencyProperty SelectedStep { get; }
    }

    public interface IComboEditModel : IDisposable
    {
        string Name { get; }
        Guid SourceActionId { get; }
        ReadOnlyObservableCollection<IComboBuilderStepModel> Steps { get; }
        void AddGroup(IComboGroupModel group);
        /// <summary>
        /// Replaces oldGroup with newGroup, so a step can change from one kind of group model to
        /// another.
        /// </summary>
        void ReplaceGroup(IComboGroupModel oldGroup, IComboGroupModel newGroup);
        void CreateSummarizeStep();
        /// <summary>
        /// previousItem is what the selector keeps as PreviousItem; candidateProducts are the
        /// choices it offers.
        /// </summary>
        IComboProductSelectorModel GetProductSelectorGroup(ComboGroup groupSpecification,
            List<IProductModel> candidateProducts, IBaseComboProductEditModel previousItem, int orderInList);
        IComboSimpleProductEditModel GetComboGroupForSimpleItem(IProductOrderItemBuilder item,
            IReadOnlyList<IProductSize> availableSizes, List<IProduct> forbiddenModifiers,
            ComboGroup groupSpecification, int orderInList, bool editCompleted);
        IComboCompoundProductEditModel GetComboGroupForCompoundItem(ICompoundOrderItemBuilder item, IProduct product,
            ComboGroup groupSpecification, int orderInList);
        decimal Sum { get; set; }
        IComboBuilderStepModel SelectedStep { get; set; }
        IComboGroupModel SelectedGroup { get; }
        bool CanSaveCombo { get; }
    }
}
