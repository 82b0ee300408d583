/*
 * Holds the black-list flag and reason for a customer being edited. A static dependency tracker,
 * started in the constructor, keeps IsValidInput current.
 */
using System.Windows;
using Brarovo.Framework;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.ObjectPaths;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.DependencyTracking;

namespace IxteMex.Model
{
    [UsedImplicitly]
    internal sealed class CustomerBlackListInfoEditModel
        : DisposableModelBase<CustomerBlackListInfoEditModel>, ICustomerBlackListInfoEditModel
    {
        private static readonly DependenciesTracker<CustomerBlackListInfoEditModel> tracker;

        public static readonly DependencyProperty InBlackListProperty =
            Register<bool>(o => o.InBlackList);

        public static readonly DependencyProperty BlackListReasonProperty =
            Register<string>(o => o.BlackListReason);

        private static readonly DependencyPropertyKey IsValidInputPropertyKey =
            RegisterReadOnly<bool>(o => o.IsValidInput);

        public static readonly DependencyProperty IsValidInputProperty
            = IsValidInputPropertyKey.DependencyProperty;

        static CustomerBlackListInfoEditModel()
        {
            // IsValidInput is true unless the customer is black-listed without a usable reason.
            // InBlackList false gives true whatever the reason. InBlackList true with a reason
            // that IsNullOrWhiteSpace accepts, such as only spaces, gives false. InBlackList true
            // with any other reason gives true. The value is recomputed whenever either input
            // changes.
            tracker =
                new DependenciesTracker<CustomerBlackListInfoEditModel>()
                    .AddDependency(IsValidInputPropertyKey, m => !m.InBlackList || !m.BlackListReason.IsNullOrWhiteSpace(),
                        InBlackListProperty, BlackListReasonProperty);
        }

        public CustomerBlackListInfoEditModel()
        {
            StartTracking(tracker);
        }

        #region ICustomerBlackListInfoEditModel Members

        public bool InBlackList
        {
            get { return (bool)GetValue(InBlackListProperty); }
            set { SetValue(InBlackListProperty, value); }
        }

        public string BlackListReason
        {
            get { return (string)GetValue(BlackListReasonProperty); }
            set { SetValue(BlackListReasonProperty, value); }
        }

        /// <summary>
        /// There is no setter; only the tracker writes this value, through IsValidInputPropertyKey.
        /// </summary>
        public bool IsValidInput
        {
            get { return (bool)GetValue(IsValidInputProperty); }
        }

        #endregion
    }
}
