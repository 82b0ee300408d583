/*
 * Base list row with a name, an amount, child components and a selectable state held in a
 * dependency property. Each instance gets a fresh Guid as its Id. A row counts as a combo part
 * when any parent up the chain is an IComboItem. Selection spreads both ways: a change pushes the
 * value to the parent and to every component.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Brarovo.Framework;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.MoveDishesToAnotherGuest;
using Brarovo.Framework.Common;
using DependencyProperty = System.Windows.DependencyProperty;

namespace IxteMex.Model.MoveDishesToAnotherGuest
{
    /// <summary>
    /// Базовый класс для блюда-элемента
    /// </summary>
    [DebuggerDisplay("{Id}: {Amount} | {Name} | {Price}")]
    internal abstract class DishListItemBase : ModelBase<DishListItemBase>, IDishListItem
    {
        private readonly IDishListItem parentItem;
        private readonly List<IDishListItem> components = new List<IDishListItem>();

        public Guid Id { get; }
        public string Name { get; }
		public decimal Amount { get; protected set; }
		public abstract decimal Price { get; }
		public abstract bool HasDiscounts { get; }
		/// <summary>
		/// The check runs up the chain, so a row inside a component of a combo item is also a combo
		/// part.
		/// </summary>
		public bool IsComboPart => parentItem != null && (parentItem.IsComboPart || parentItem is IComboItem);
		public bool IsTopLevel => parentItem == null;
        public IReadOnlyCollection<IDishListItem> Components => components;

	    protected DishListItemBase(string name, IDishListItem parentItem)
	    {
		    if (name == null)
			    throw new ArgumentNullException(nameof(name));

			Id = Guid.NewGuid();
			Name = name;
		    this.parentItem = parentItem;
            // A new child starts with its parent's selection, so it matches a row that is already
            // selected.
            IsSelected = parentItem != null && parentItem.IsSelected;
        }

	    protected void SetComponents(IEnumerable<IDishListItem> items)
	    {
            if (items == null)
                throw new ArgumentNullException(nameof(items));

            CollectionHelper.Set(components, items);
        }

        public static readonly DependencyProperty IsSelectedProperty =
            Register<bool>(o => o.IsSelected, (self, e) => self.OnIsSelectedChanged(e));

        /// <summary>
        /// When the parent handles the change the same way, selecting one component also sets the
        /// parent, and the parent in turn sets all its components, so sibling rows follow.
        /// </summary>
        private void OnIsSelectedChanged(DpChangedEventArgs<bool> args)
        {
            //устанавливаем выбранность родительского объекта
            if (parentItem != null)
                parentItem.IsSelected = IsSelected;

            //устанавливаем выбранность дочерних объектов
            foreach (var component in Components)
                component.IsSelected = IsSelected;
        }

        public bool IsSelected
        {
            get { return (bool) GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }
	}
}
