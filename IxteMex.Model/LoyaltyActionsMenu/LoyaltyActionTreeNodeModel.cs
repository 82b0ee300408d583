/*
 * Abstract base for nodes of the loyalty action tree. It holds the identifier, background and
 * foreground brushes, image, name and parent group as read-only dependency properties, so views
 * can bind to them while only this class and its subclasses can write them. The constructor stores
 * the parent group, and subclasses fill in the other values in their own constructors through the
 * protected setters.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.LoyaltyActionsMenu;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;

namespace IxteMex.Model.LoyaltyActionsMenu
{
    /// <summary>
    /// Модель, описывающая узел дерева действий по лояльности.
    /// </summary>
    internal abstract class LoyaltyActionTreeNodeModel : ModelBase<LoyaltyActionTreeNodeModel>, ILoyaltyActionTreeNodeModel
    {
        #region Constructors

        /// <summary>
        /// Клас, описывающий узел дерева действий по лояльности.
        /// </summary>
        /// <param name="parent">Родительяская группа узла.</param>
        protected LoyaltyActionTreeNodeModel(ILoyaltyActionGroupModel parent)
        {
            // Parent is assigned only here, and its setter is private, so no subclass can move a
            // node to another group after construction.
            Parent = parent;
        }

        #endregion

        #region Public properties

        public Guid Id
        {
            // GetValue returns object, so the stored value is cast back to its type; writes go
            // through the private key, not through IdProperty.
            get { return (Guid) GetValue(IdProperty); }
            // Protected so that derived nodes can assign the identifier during construction, for
            // example from a product's Id or from an upsale's SourceActionId.
            protected set { SetValue(IdPropertyKey, value); }
        }

        public Brush BackColor
        {
            get { return (Brush) GetValue(BackColorProperty); }
            protected set { SetValue(BackColorPropertyKey, value); }
        }

        public Brush FrontColor
        {
            get { return (Brush) GetValue(FrontColorProperty); }
            protected set { SetValue(FrontColorPropertyKey, value); }
        }

        public BitmapImage Image
        {
            get { return (BitmapImage) GetValue(ImageProperty); }
            protected set { SetValue(ImagePropertyKey, value); }
        }

        public string Name
        {
            get { return (string) GetValue(NameProperty); }
            protected set { SetValue(NamePropertyKey, value); }
        }

        public ILoyaltyActionGroupModel Parent
        {
            get { return (ILoyaltyActionGroupModel) GetValue(ParentProperty); }
            private set { SetValue(ParentPropertyKey, value); }
        }

        #endregion

        #region Public fields

        /// <summary>
        /// Each key must be declared before the public property read from it, because static fields
        /// initialize in textual order; swapping the two lines would read a null key and make the
        /// type initializer fail. Keeping the key private means only code inside this class can
        /// call SetValue with it.
        /// </summary>
        private static readonly DependencyPropertyKey IdPropertyKey = RegisterReadOnly(o => o.Id);
        public static readonly DependencyProperty IdProperty = IdPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey BackColorPropertyKey = RegisterReadOnly(o => o.BackColor);
        public static readonly DependencyProperty BackColorProperty = BackColorPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey FrontColorPropertyKey = RegisterReadOnly(o => o.FrontColor);
        public static readonly DependencyProperty FrontColorProperty = FrontColorPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey ImagePropertyKey = RegisterReadOnly(o => o.Image);
        public static readonly DependencyProperty ImageProperty = ImagePropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey NamePropertyKey = RegisterReadOnly(o => o.Name);
        public static readonly DependencyProperty NameProperty = NamePropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey ParentPropertyKey = RegisterReadOnly(o => o.Parent);
        public static readonly DependencyProperty ParentProperty = ParentPropertyKey.DependencyProperty;

        #endregion
    }
}
