/*
 * A base model for one payment line. It holds the line's name, sum and delete and edit flags as
 * WPF read-only dependency properties, which only derived classes can write through their
 * protected setters. It also holds a selection flag that anyone may set. The debugger display uses
 * ToActionLogString, which joins the name and the sum. The parameterless constructor leaves every
 * property at its registered default, so a subclass that uses it must fill these in itself, as
 * PaymentItemModel does through Update.
 */
using Brarovo.CashServer.Services;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Payment;
using System;
using System.Diagnostics;
using System.Windows;

namespace IxteMex.Model.Payment
{
    // модель платежа - базовый класс
    [DebuggerDisplay("{" + nameof(ToActionLogString) + "()}")]
    internal class PaymentItemBaseModel : ModelBase<PaymentItemBaseModel>, IActionLogDisplayable, IPaymentItemBaseModel
    {
        protected PaymentItemBaseModel() : base() { }

        /// <summary>
        /// Only name is checked: a null name throws, while an empty string is accepted as it is.
        /// </summary>
        protected PaymentItemBaseModel(string name, bool allowDelete, bool allowEdit) : this()
        {
            if (name == null) { throw new ArgumentNullException(nameof(name)); }
            Name = name;
            AllowDelete = allowDelete;
            AllowEdit = allowEdit;
        }

        /// <summary>
        /// Joins the name and the sum with a comma and a space; for example, a line named "X" with
        /// Sum 150 gives "X, 150".
        /// </summary>
        public string ToActionLogString()
        {
            return $"{Name}, {Sum}";
        }

        #region Properties

        public string Name
        {
            get { return (string) GetValue(NameProperty); }
            protected set { SetValue(NamePropertyKey, value); }
        }

        /// <summary>
        /// The key stays private, so writes go only through the protected setter, while the public
        /// NameProperty gives bindings read access. Setting a read-only dependency property without
        /// its key throws.
        /// </summary>
        private static readonly DependencyPropertyKey NamePropertyKey =
            RegisterReadOnly(o => o.Name);

        public static readonly DependencyProperty NameProperty =
            NamePropertyKey.DependencyProperty;

        public bool AllowDelete
        {
            get { return (bool) GetValue(AllowDeleteProperty); }
            protected set { SetValue(AllowDeletePropertyKey, value); }
        }

        private static readonly DependencyPropertyKey AllowDeletePropertyKey =
            RegisterReadOnly(o => o.AllowDelete);

        public static readonly DependencyProperty AllowDeleteProperty =
            AllowDeletePropertyKey.DependencyProperty;

        public bool AllowEdit
        {
            get { return (bool) GetValue(AllowEditProperty); }
            protected set { SetValue(AllowEditPropertyKey, value); }
        }

        private static readonly DependencyPropertyKey AllowEditPropertyKey =
            RegisterReadOnly(o => o.AllowEdit);

        public static readonly DependencyProperty AllowEditProperty =
            AllowEditPropertyKey.DependencyProperty;

        public decimal Sum
        {
            get { return (decimal) GetValue(SumProperty); }
            protected set { SetValue(SumPropertyKey, value); }
        }

        private static readonly DependencyPropertyKey SumPropertyKey =
            RegisterReadOnly(o => o.Sum);

        public static readonly DependencyProperty SumProperty =
            SumPropertyKey.DependencyProperty;

        public bool IsSelected
        {
            get { return (bool) GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }

        /// <summary>
        /// Unlike the other properties, this one is registered as writable, so its public setter
        /// and two-way bindings can change it freely.
        /// </summary>
        public static readonly DependencyProperty IsSelectedProperty =
            Register(o => o.IsSelected);

        #endregion Properties
    }
}
