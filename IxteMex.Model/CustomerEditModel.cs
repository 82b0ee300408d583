/*
 * Editable form of the customer-with-discount model: it reports IsReadOnly as false and shows the
 * customer's creation and last-order dates as read-only properties. It marks unsaved edits with a
 * HasChanges flag and persists through the entity's SaveChanges.
 */
using System;
using System.Windows;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Brarovo.Framework;
using Brarovo.Framework.Attributes.JetBrains;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using Brarovo.Framework.Common;

namespace IxteMex.Model
{
    [UsedImplicitly]
    internal sealed class CustomerEditModel : CustomerWithDiscountInfoModel, ICustomerEditModel
    {
        /// <summary>
        /// HasChanges starts as false. Touch sets it to true, and callers may also set it through
        /// the public setter.
        /// </summary>
        public static readonly DependencyProperty HasChangesProperty =
            DependencyPropertyHelper<CustomerEditModel>.Register<bool>(o => o.HasChanges, false);

        private static readonly DependencyPropertyKey CreationDatePropertyKey =
            DependencyPropertyHelper<CustomerEditModel>.RegisterReadOnly<DateTime?>(o => o.CreationDate);

        public static readonly DependencyProperty CreationDateProperty =
            CreationDatePropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey LastOrderDatePropertyKey =
            DependencyPropertyHelper<CustomerEditModel>.RegisterReadOnly<DateTime?>(o => o.LastOrderDate);

        public static readonly DependencyProperty LastOrderDateProperty =
            LastOrderDatePropertyKey.DependencyProperty;

        /// <summary>
        /// The dates are copied from the entity once, after the base constructor runs. Their
        /// private setters go through the read-only keys, and nothing here copies them again, so
        /// later entity changes do not show up in these properties.
        /// </summary>
        public CustomerEditModel(ICustomerEntity customer, PersonalDataProcessingSettings settings)
            : base(customer, settings)
        {
            CreationDate = customer.DateCreated;
            LastOrderDate = customer.LastOrderDate;
        }

        #region ICustomerEditModel Members

        public override bool IsReadOnly => false;

        public void Save()
        {
            // Customer comes from the base class. Saving persists through the entity and leaves
            // HasChanges unchanged.
            Customer.SaveChanges();
        }

        public void Touch()
        {
            HasChanges = true;
        }

        public bool HasChanges
        {
            get { return (bool)GetValue(HasChangesProperty); }
            set { SetValue(HasChangesProperty, value); }
        }

        public DateTime? CreationDate
        {
            get { return (DateTime?)GetValue(CreationDateProperty); }
            private set { SetValue(CreationDatePropertyKey, value); }
        }

        public DateTime? LastOrderDate
        {
            get { return (DateTime?)GetValue(LastOrderDateProperty); }
            private set { SetValue(LastOrderDatePropertyKey, value); }
        }

        #endregion
    }
}
