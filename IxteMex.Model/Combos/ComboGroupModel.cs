using System;
using System.Windows;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.BraratroCard51.Contracts;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Combos;

namespace IxteMex.Model.Combos
{
    /// <summary>
    /// One group (step) of a combo: its specification, its place among the steps and the
    /// restrictions the group puts on the products chosen in it. Subclasses say when the group is
    /// complete and whether the choice is valid.
    /// </summary>
    internal abstract class ComboGroupModel : DisposableModelBase<ComboGroupModel>, IComboGroupModel
    {
        public static readonly DependencyProperty EditCompletedProperty = Register(o => o.EditCompleted);

        /// <summary>
        /// Surcharges, sizes and product checks of this group.
        /// </summary>
        protected readonly ComboGroupResrictions comboGroupResrictions;

        protected ComboGroupModel(ComboGroup groupSpecification, int order)
        {
            if (groupSpecification == null)
                throw new ArgumentNullException(nameof(groupSpecification));

            GroupSpecification = groupSpecification;
            Order = order;
            comboGroupResrictions = new ComboGroupResrictions(groupSpecification);
        }

        public ComboGroup GroupSpecification { get; }

        public Guid Id => GroupSpecification.Id;

        public string Name => GroupSpecification.Name;

        /// <summary>
        /// Position of the group among the combo's steps.
        /// </summary>
        public int Order { get; }

        public abstract bool EditCompleted { get; set; }

        /// <summary>
        /// A group has no search box unless a subclass gives one: reads return null and writes
        /// are ignored.
        /// </summary>
        public virtual string FilterSearchString
        {
            get => null;
            set { }
        }

        public virtual bool IsFilterSearchRequired => false;

        /// <summary>
        /// Null when the group's choice is valid, otherwise a message for the user.
        /// </summary>
        public abstract string ValidateGroup();
    }
}
