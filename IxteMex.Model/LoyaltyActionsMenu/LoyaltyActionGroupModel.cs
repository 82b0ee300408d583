using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Brarovo.Framework.Common;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.LoyaltyActionsMenu;

namespace IxteMex.Model.LoyaltyActionsMenu
{
    /// <summary>
    /// A folder of the loyalty actions tree: it holds child nodes and counts the product actions
    /// among them that the user has not seen yet (opening the folder marks them read).
    /// </summary>
    internal class LoyaltyActionGroupModel : LoyaltyActionTreeNodeModel, ILoyaltyActionGroupModel
    {
        private static readonly DependencyPropertyKey TopTextPropertyKey =
            DependencyPropertyHelper<LoyaltyActionGroupModel>.RegisterReadOnly(o => o.TopText);
        public static readonly DependencyProperty TopTextProperty = TopTextPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey MiddleTextPropertyKey =
            DependencyPropertyHelper<LoyaltyActionGroupModel>.RegisterReadOnly(o => o.MiddleText);
        public static readonly DependencyProperty MiddleTextProperty = MiddleTextPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey BottomTextPropertyKey =
            DependencyPropertyHelper<LoyaltyActionGroupModel>.RegisterReadOnly(o => o.BottomText);
        public static readonly DependencyProperty BottomTextProperty = BottomTextPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey MenuPricePropertyKey =
            DependencyPropertyHelper<LoyaltyActionGroupModel>.RegisterReadOnly(o => o.MenuPrice);
        public static readonly DependencyProperty MenuPriceProperty = MenuPricePropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey CountOfNotReadChildrenPropertyKey =
            DependencyPropertyHelper<LoyaltyActionGroupModel>.RegisterReadOnly(o => o.CountOfNotReadChildren);
        public static readonly DependencyProperty CountOfNotReadChildrenProperty = CountOfNotReadChildrenPropertyKey.DependencyProperty;

        private readonly ObservableCollectionEx<ILoyaltyActionTreeNodeModel> children = new ObservableCollectionEx<ILoyaltyActionTreeNodeModel>();

        public LoyaltyActionGroupModel(Guid id, ILoyaltyActionGroupModel parent) : base(parent)
        {
            Id = id;
        }

        /// <summary>
        /// The top of a loyalty tree: no id and no parent.
        /// </summary>
        public static LoyaltyActionGroupModel CreateRoot()
        {
            return new LoyaltyActionGroupModel(Guid.Empty, null);
        }

        public IReadOnlyObservableCollection<ILoyaltyActionTreeNodeModel> Children => children.ReadOnlyView;

        public string TopText
        {
            get { return (string)GetValue(TopTextProperty); }
            protected set { SetValue(TopTextPropertyKey, value); }
        }

        public string MiddleText
        {
            get { return (string)GetValue(MiddleTextProperty); }
            protected set { SetValue(MiddleTextPropertyKey, value); }
        }

        public string BottomText
        {
            get { return (string)GetValue(BottomTextProperty); }
            protected set { SetValue(BottomTextPropertyKey, value); }
        }

        public decimal MenuPrice
        {
            get { return (decimal)GetValue(MenuPriceProperty); }
            protected set { SetValue(MenuPricePropertyKey, value); }
        }

        public int CountOfNotReadChildren
        {
            get { return (int)GetValue(CountOfNotReadChildrenProperty); }
            private set { SetValue(CountOfNotReadChildrenPropertyKey, value); }
        }

        public void AddChild(ILoyaltyActionTreeNodeModel child)
        {
            if (child == null)
                throw new ArgumentNullException(nameof(child));

            children.Add(child);
            UpdateCountOfNotReadChildren();
        }

        /// <summary>
        /// Adds the nodes in one collection change.
        /// </summary>
        public void AddChildren(IList<ILoyaltyActionTreeNodeModel> newChildren)
        {
            if (newChildren == null)
                throw new ArgumentNullException(nameof(newChildren));

            children.AddRange(newChildren);
            UpdateCountOfNotReadChildren();
        }

        public void RemoveChild(ILoyaltyActionTreeNodeModel child)
        {
            if (child == null)
                throw new ArgumentNullException(nameof(child));

            children.Remove(child);
            UpdateCountOfNotReadChildren();
        }

        public void MarkChildrenAsRead()
        {
            children.OfType<ILoyaltyActionWithProductModel>().ForEach(c => c.MarkAsRead());
            UpdateCountOfNotReadChildren();
        }

        private void UpdateCountOfNotReadChildren()
        {
            CountOfNotReadChildren = children.OfType<ILoyaltyActionWithProductModel>().Count(c => c.NotRead);
        }
    }
}
