/*
 * A dialog model with two bindable strings: the warning message and the blacklisting reason, each
 * stored in a dependency property so bound views see changes.
 */
using Brarovo.Framework.Common;

namespace IxteMex.Model
{
    internal class CustomerInBlackListWarningModel : Common.Ui.MvcFramework.ModelBase<CustomerInBlackListWarningModel>,
                                                     Common.Ui.MvcFramework.ModelInterfaces.ICustomerInBlackListWarningModel
    {
        /// <summary>
        /// The getter casts the stored value to string, so this property holds only strings or
        /// null.
        /// </summary>
        public static readonly System.Windows.DependencyProperty WarningMessageProperty =
            Register(owner => owner.WarningMessage);

        public static readonly System.Windows.DependencyProperty BlackListReasonProperty =
            Register(owner => owner.BlackListReason);

        public string WarningMessage
        {
            get => (string)GetValue(WarningMessageProperty);
            set => SetValue(WarningMessageProperty, value);
        }

        public string BlackListReason
        {
            get => (string)GetValue(BlackListReasonProperty);
            set => SetValue(BlackListReasonProperty, value);
        }
    }
}
