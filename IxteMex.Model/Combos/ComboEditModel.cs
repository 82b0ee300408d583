using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.BraratroCard51.Contracts;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.Framework;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Combos;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;

namespace IxteMex.Model.Combos
{
    /// <summary>
    /// The combo editor: one step per combo group (a product selector, or the edit of the product
    /// chosen for it) in the order the controller adds them, then the summary step. The selected
    /// step is the one on screen; the groups' models are disposed with the editor.
    /// </summary>
    internal sealed class ComboEditModel : DisposableModelBase<ComboEditModel>, IComboEditModel
    {
        public static readonly DependencyProperty SelectedStepProperty = Register<IComboBuilderStepModel>(o => o.SelectedStep, SelectedStepChanged);

        private static readonly DependencyPropertyKey SelectedGroupPropertyKey = RegisterReadOnly(o => o.SelectedGroup);
        public static readonly DependencyProperty SelectedGroupProperty = SelectedGroupPropertyKey.DependencyProperty;

        public static readonly DependencyProperty SumProperty = Register(o => o.Sum);

        private readonly BaseComboInputParams args;
        private readonly ObservableCollection<IComboBuilderStepModel> steps = new ObservableCollection<IComboBuilderStepModel>();

        public ComboEditModel(BaseComboInputParams args)
        {
            this.args = args ?? throw new ArgumentNullException(nameof(args));
            Steps = new ReadOnlyObservableCollection<IComboBuilderStepModel>(steps);
        }

        public string Name => args.ComboSpecification.Name;

        public Guid SourceActionId => args.ComboSpecification.SourceActionId;

        public ReadOnlyObservableCollection<IComboBuilderStepModel> Steps { get; }

        public bool ContainsSkipStep => steps.OfType<IComboGroupModel>().Any(g => g.GroupSpecification.SkipStep);

        /// <summary>
        /// Every mandatory group has its product chosen (no selector of a group that cannot be
        /// skipped is left).
        /// </summary>
        public bool CanSaveCombo => !steps.OfType<IComboProductSelectorModel>().Any(g => !g.GroupSpecification.SkipStep);

        /// <summary>
        /// Every group not completed yet may be skipped.
        /// </summary>
        public bool CanSkipAllSteps => steps.OfType<IComboGroupModel>().Where(g => !g.EditCompleted).All(g => g.GroupSpecification.SkipStep);

        public decimal Sum
        {
            get => (decimal)GetValue(SumProperty);
            set => SetValue(SumProperty, value);
        }

        public IComboBuilderStepModel SelectedStep
        {
            get => (IComboBuilderStepModel)GetValue(SelectedStepProperty);
            set => SetValue(SelectedStepProperty, value);
        }

        public IComboGroupModel SelectedGroup
        {
            get => (IComboGroupModel)GetValue(SelectedGroupProperty);
            private set => SetValue(SelectedGroupPropertyKey, value);
        }

        public void AddGroup(IComboGroupModel group)
        {
            if (group == null)
                throw new ArgumentNullException(nameof(group));
            steps.Add(group);
        }

        /// <summary>
        /// The new group takes the old one's place (and its selection); the old one is disposed.
        /// </summary>
        public void ReplaceGroup(IComboGroupModel oldGroup, IComboGroupModel newGroup)
        {
            if (oldGroup == null)
                throw new ArgumentNullException(nameof(oldGroup));
            if (newGroup == null)
                throw new ArgumentNullException(nameof(newGroup));
            var index = steps.IndexOf(oldGroup);
            if (index < 0)
                throw new ArgumentException("The group is not a step of this combo.", nameof(oldGroup));
            steps[index] = newGroup;
            if (ReferenceEquals(SelectedStep, oldGroup))
                SelectedStep = newGroup;
            (oldGroup as IDisposable)?.Dispose();
        }

        public void CreateSummarizeStep()
        {
            steps.Add(new ComboSummarizeStepModel());
        }

        public IComboProductSelectorModel GetProductSelectorGroup(ComboGroup groupSpecification, List<IProductModel> candidateProducts,
            IBaseComboProductEditModel previousItem, int orderInList)
        {
            return new ComboProductSelectorModel(groupSpecification, orderInList, candidateProducts.AsReadOnly(), previousItem);
        }

        public IComboSimpleProductEditModel GetComboGroupForSimpleItem(IProductOrderItemBuilder item, IReadOnlyList<IProductSize> availableSizes,
            List<IProduct> forbiddenModifiers, ComboGroup groupSpecification, int orderInList, bool editCompleted, bool isRmsCombo)
        {
            return new ComboSimpleProductEditModel(item, availableSizes, forbiddenModifiers, groupSpecification, orderInList, editCompleted, args.Order, isRmsCombo);
        }

        /// <summary>
        /// The edit of a compound item already in the combo, or of the compound product just chosen.
        /// </summary>
        public IComboCompoundProductEditModel GetComboGroupForCompoundItem(ICompoundOrderItemBuilder item, IProduct product, ComboGroup groupSpecification, int orderInList)
        {
            return item != null
                ? new ComboCompoundProductEditModel(item, groupSpecification, orderInList)
                : new ComboCompoundProductEditModel(product, groupSpecification, orderInList);
        }

        protected override void DisposeCore()
        {
            steps.OfType<IDisposable>().ToList().ForEach(step => step.Dispose());
            base.DisposeCore();
        }

        private static void SelectedStepChanged(ComboEditModel self, DpChangedEventArgs<IComboBuilderStepModel> e)
        {
            self.SelectedGroup = e.NewValue as IComboGroupModel;
        }
    }
}
