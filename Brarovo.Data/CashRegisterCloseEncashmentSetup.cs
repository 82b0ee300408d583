using System;
using Brarovo.Framework.Data;
using Brarovo.Common.Localization;

namespace Brarovo.Data
{
    [EnumClass]
    [DataClass("CashRegisterCloseEncashmentSetup")]
    public class CashRegisterCloseEncashmentSetup : LocalizableName<CashRegisterCloseEncashmentSetup>
    {
        /// <summary>
        /// Each option is a shared singleton that Parse returns, so reference comparison is valid.
        /// </summary>
        public static readonly CashRegisterCloseEncashmentSetup PARTIAL = new CashRegisterCloseEncashmentSetup("PARTIAL");
        public static readonly CashRegisterCloseEncashmentSetup FULLANDPAYIN = new CashRegisterCloseEncashmentSetup("FULLANDPAYIN");
        public static readonly CashRegisterCloseEncashmentSetup AUTOANDPAYIN = new CashRegisterCloseEncashmentSetup("AUTOANDPAYIN");

        private readonly string __value;
        private readonly string __nameResId;

        private CashRegisterCloseEncashmentSetup(string __value)
        {
            this.__value = __value;
            // The resource key is the prefix plus the raw value, for example
            // CASHREGISTERCLOSEENCASHMENTSETUP_NAME_PARTIAL.
            this.__nameResId = "CASHREGISTERCLOSEENCASHMENTSETUP_NAME_"+__value;
        }

        /// <summary>
        /// Exact, case-sensitive matching; null or an unknown string throws ArgumentException.
        /// </summary>
        public static CashRegisterCloseEncashmentSetup Parse(string value)
        {
            switch (value) {
            case "PARTIAL":
                return PARTIAL;
            case "FULLANDPAYIN":
                return FULLANDPAYIN;
            case "AUTOANDPAYIN":
                return AUTOANDPAYIN;
            default:
                throw new ArgumentException("Undefined enum constant:"+value);
            }
        }

        public static CashRegisterCloseEncashmentSetup[] VALUES
        {
            get
            {
                // A fresh array is built on each call.
                return new CashRegisterCloseEncashmentSetup[]{PARTIAL, FULLANDPAYIN, AUTOANDPAYIN};
            }
        }
        public string _Value
        {
            get { return __value; }
        }
        
        public override string NameResId
        {
            get { return __nameResId; }
        }
    }
}
