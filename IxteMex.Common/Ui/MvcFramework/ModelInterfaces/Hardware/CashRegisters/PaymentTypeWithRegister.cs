using System.ComponentModel;
using Brarovo.Data;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Hardware.CashRegisters
{
    /// <summary>
    /// A row of the payment type to register grid: a restaurant payment type and the device
    /// register it is printed under. Without a stored mapping the row starts on the default register.
    /// </summary>
    public sealed class PaymentTypeWithRegister : INotifyPropertyChanged
    {
        private PaymentTypeRegister paymentTypeRegister;

        public PaymentTypeWithRegister(PaymentType paymentType)
            : this(paymentType, PaymentTypeRegister.Default)
        {
        }

        public PaymentTypeWithRegister(PaymentType paymentType, string registerId, string registerName)
            : this(paymentType, new PaymentTypeRegister(registerId, registerName))
        {
        }

        private PaymentTypeWithRegister(PaymentType paymentType, PaymentTypeRegister register)
        {
            PaymentType = paymentType;
            paymentTypeRegister = register;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public PaymentType PaymentType { get; }

        /// <summary>
        /// Set when the user picks another register; the grid row follows.
        /// </summary>
        public PaymentTypeRegister PaymentTypeRegister
        {
            get { return paymentTypeRegister; }
            set
            {
                paymentTypeRegister = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(PaymentTypeRegister)));
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(PaymentTypeRegisterName)));
            }
        }

        public string PaymentTypeRegisterName
        {
            get { return paymentTypeRegister?.RegisterName; }
        }
    }
}
