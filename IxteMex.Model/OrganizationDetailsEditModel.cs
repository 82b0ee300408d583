/*
 * Edit model for organization details that holds a customer and exposes a read-only IsValidInput
 * flag. A static dependency tracker recomputes that flag through CalculateIsValidInput whenever
 * the customer's IsValidInput or IsValidCounteragentName changes along the Customer path.
 */
using IxteMex.Common.Ui.DependencyTracking;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;

namespace IxteMex.Model
{
    internal sealed class OrganizationDetailsEditModel : DisposableModelBase<OrganizationDetailsEditModel>, IOrganizationDetailsEditModel
    {
        private static readonly DependenciesTracker<OrganizationDetailsEditModel> Tracker;

        static OrganizationDetailsEditModel()
        {
            // Registered read-only with a default of false; the key is kept private so that only
            // this class, through the tracker, can set the value.
            IsValidInputPropertyKey = RegisterReadOnly(o => o.IsValidInput, false);
            IsValidInputProperty = IsValidInputPropertyKey.DependencyProperty;

            CustomerProperty = Register<ICustomerModel>(o => o.Customer);

            var customerPath = Brarovo.Framework.Common.ObjectPaths.ObjectPath.CreatePath(CustomerProperty);

            // Both paths start at CustomerProperty, so the flag depends on the two customer
            // properties and is also tied to the Customer value itself.
            Tracker = new DependenciesTracker<OrganizationDetailsEditModel>()
                .AddDependency(IsValidInputPropertyKey, m => m.CalculateIsValidInput(),
                               customerPath.Combine(CustomerModel.IsValidInputProperty),
                               customerPath.Combine(CustomerModel.IsValidCounteragentNameProperty));
        }

        public OrganizationDetailsEditModel(ICustomerModel customer, bool canShowCustomersButton)
        {
            // Customer is assigned before StartTracking, so tracking begins with the customer
            // already in place.
            Customer = customer;
            StartTracking(Tracker);
            CanShowCustomersButton = canShowCustomersButton;
        }

        private bool CalculateIsValidInput()
        {
            // True only when both customer flags are true; a valid input with an invalid
            // counteragent name gives false.
            return Customer.IsValidInput && Customer.IsValidCounteragentName;
        }

        public static readonly System.Windows.DependencyProperty IsValidInputProperty;
        private static readonly System.Windows.DependencyPropertyKey IsValidInputPropertyKey;

        public static readonly System.Windows.DependencyProperty CustomerProperty;
        public bool CanShowCustomersButton { get; }

        public bool IsValidInput
        {
            get { return (bool)GetValue(IsValidInputProperty); }
        }

        public ICustomerModel Customer
        {
            get { return (ICustomerModel)GetValue(CustomerProperty); }
            set { SetValue(CustomerProperty, value); }
        }
    }
}
