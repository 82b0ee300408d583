using IxteMex.Localization.Resources;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Hardware.CashRegisters
{
    /// <summary>
    /// A payment register of the fiscal device, as the device reports it.
    /// </summary>
    public sealed class PaymentTypeRegister
    {
        /// <summary>
        /// The default non-cash register: no register id, shown under the localized default name.
        /// </summary>
        public static PaymentTypeRegister Default
        {
            get { return new PaymentTypeRegister(null, HardwareSetupLocalResources.DefaultValue); }
        }

        public PaymentTypeRegister(string registerId, string registerName)
        {
            RegisterId = registerId;
            RegisterName = registerName;
        }

        public string RegisterId { get; }

        public string RegisterName { get; }

        public override string ToString()
        {
            return RegisterName;
        }
    }
}
