/*
 * Declares a two-valued enum-like class, ActionOnValidationRejection, and a root settings entity
 * that stores one of its values next to a flag for external deliveries.
 */
using Brarovo.Common.Localization;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("ActionOnValidationRejection")]
    [EnumClass]
    public class ActionOnValidationRejection : LocalizableName<ActionOnValidationRejection>
    {
        public static readonly ActionOnValidationRejection REJECT = new ActionOnValidationRejection("REJECT");
        public static readonly ActionOnValidationRejection CREATE_PROBLEM = new ActionOnValidationRejection("CREATE_PROBLEM");

        private readonly string __value;
        private readonly string __nameResId;
        /// <summary>
        /// The name resource key is built from the constant text; for example, CREATE_PROBLEM gives
        /// ACTIONONVALIDATIONREJECTION_NAME_CREATE_PROBLEM.
        /// </summary>
        private ActionOnValidationRejection(string __value)
        {
            this.__value = __value;
            __nameResId = "ACTIONONVALIDATIONREJECTION_NAME_" + __value;
        }public static ActionOnValidationRejection Parse(string value)
        {
            // Exact, case-sensitive match: any other text, null included, throws
            // ArgumentException.
            switch (value)
            {
                case "REJECT": return REJECT;
                case "CREATE_PROBLEM": return CREATE_PROBLEM;
                default: throw new System.ArgumentException("Undefined enum constant:" + value);
            }
        }
        public static ActionOnValidationRejection[] VALUES { get { return new ActionOnValidationRejection[] { REJECT, CREATE_PROBLEM }; } }
        public string _Value { get { return __value; } }
        public override string NameResId { get { return __nameResId; } }
    }

    [RootEntity]
    [DataClass("AutoAssignDeliveryTerminalSettings")]
    public class AutoAssignDeliveryTerminalSettings : PersistedEntity
    {
        #region Configuration
        /// <summary>
        /// The initializer runs under both constructors, the protected one included, so every new
        /// instance starts with this flag set to true.
        /// </summary>
        [HasDefaultValue] private bool autoAssignExternalDeliveries = true;

        /// <summary>
        /// This field has no initializer and no constructor argument, so it stays null until the
        /// property is assigned, and readers must handle null.
        /// </summary>
        private ActionOnValidationRejection actionOnValidationRejection;

        #endregion


        protected AutoAssignDeliveryTerminalSettings()
        {
        }


        public AutoAssignDeliveryTerminalSettings(System.Guid id) : base(id) { }


        public bool AutoAssignExternalDeliveries
        {
            get => autoAssignExternalDeliveries;
            set => autoAssignExternalDeliveries = value;
        }

        public ActionOnValidationRejection ActionOnValidationRejection { get => actionOnValidationRejection; set => actionOnValidationRejection = value; }
    }
}
