/*
 * Names a register and two payment identifiers, one for cash and one for card, for a device
 * driver, and exposes them as Field-tagged string properties. The visitor methods dispatch by
 * overload on this, and CreateConfigPage asks an IConfigPageCreator for this type's page.
 * FillPreviousSettings contributes nothing to the previous settings.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass(Constants.OPOSRegisterDriverSettingsClassName)]
    public class OPOSRegisterDriverSettings : DeviceSettings
    {
        #region Constructors

        //This constructor should not be used in C#, it is meant only for rpc!
        protected OPOSRegisterDriverSettings()
            : base()
        {
        }

        /// <summary>
        /// All three strings are kept as given; null, empty or identical ids for cash and card are
        /// not rejected.
        /// </summary>
        public OPOSRegisterDriverSettings(string javaDevice, string registerName, string cashPaymentId, string cardPaymentId)
            : base(javaDevice) 
        {
            this.registerName = registerName;
            this.cashPaymentId = cashPaymentId;
            this.cardPaymentId = cardPaymentId;
        }

        #endregion

        #region Properties

        [Field(Constants.RegisterNameFieldName)]                        
        public string RegisterName
        {
            get { return registerName;}
            set { registerName = value;}
        }

        [Field(Constants.CashPaymentIdFieldName)]           
        public string CashPaymentId
        {
            get { return cashPaymentId; }
            set { cashPaymentId = value; }
        }

        [Field(Constants.CardPaymentIdFieldName)]           
        public string CardPaymentId
        {
            get { return cardPaymentId; }
            set { cardPaymentId = value; }
        }


        #endregion

        #region abstract visitor methods

        /// <summary>
        /// Binds to the DeviceSettingsVisitor overload for OPOSRegisterDriverSettings because this
        /// has that static type; Load mirrors it.
        /// </summary>
        public override void Store(DeviceSettingsVisitor visitor)
        {
            visitor.Store(this);
        }

        public override void Load(DeviceSettingsVisitor visitor)
        {
            visitor.Load(this);
        }

        #endregion

        #region prev settings methods

        /// <summary>
        /// Leaves previousDeviceSettings unchanged, since this type has no port or baud rate values
        /// to copy.
        /// </summary>
        public override void FillPreviousSettings(Brarovo.Common.PreviousDeviceSettings previousDeviceSettings)
        {
        }

        #endregion

        #region config page methods

        public override Framework.Common.IValidator CreateConfigPage(Configuration.IConfigPageCreator configPageCreator, Brarovo.Common.PreviousDeviceSettings previousDeviceSettings)
        {
            return configPageCreator.Create(this, previousDeviceSettings);
        }

        #endregion

        #region Constants

        

        /// <summary>
        /// Each field name must stay in step with the property it tags. The attributes receive
        /// these strings, not the C# property names.
        /// </summary>
        private static class Constants
        {
            public const string OPOSRegisterDriverSettingsClassName = "OPOSRegisterDriverSettings";

            public const string RegisterNameFieldName = "RegisterName";
            public const string CashPaymentIdFieldName = "CashPaymentId";
            public const string CardPaymentIdFieldName = "CardPaymentId";
        }

        #endregion

        #region fields

        private string registerName;
        private string cashPaymentId;
        private string cardPaymentId;
        
        #endregion
    }
}
