/*
 * Lists the three ways delivery restrictions can be applied, as singleton objects whose codes
 * round-trip through Parse and _Value. NameResId gives each mode's localization key. The code
 * "DO_NOT_USE" is also the zonesMode value in the default restrictions that
 * DeliveryServerConstants builds.
 */
using Brarovo.Common.Localization;
using Brarovo.Framework.Data;
using System;

namespace Brarovo.Data
{
    [DataClass("DeliveryRestrictionsMode")]
    [EnumClass]
    public class DeliveryRestrictionsMode : LocalizableName<DeliveryRestrictionsMode>
    {
        public static readonly DeliveryRestrictionsMode DO_NOT_USE = new DeliveryRestrictionsMode("DO_NOT_USE");
        public static readonly DeliveryRestrictionsMode MAP_POLYGONS = new DeliveryRestrictionsMode("MAP_POLYGONS");
        public static readonly DeliveryRestrictionsMode MANUALLY_DEFINED = new DeliveryRestrictionsMode("MANUALLY_DEFINED");

        private DeliveryRestrictionsMode(string value)
        {
            __value = value;
            // MAP_POLYGONS, for instance, gets "DELIVERYRESTRICTIONSMODE_NAME_MAP_POLYGONS".
            __nameResId = "DELIVERYRESTRICTIONSMODE_NAME_" + value;
        }

        public static DeliveryRestrictionsMode Parse(string value)
        {
            switch (value)
            {
                case "DO_NOT_USE":
                    return DO_NOT_USE;
                case "MAP_POLYGONS":
                    return MAP_POLYGONS;
                case "MANUALLY_DEFINED":
                    return MANUALLY_DEFINED;
                default:
                    // Unknown, null or differently cased codes throw here instead of falling back
                    // to DO_NOT_USE.
                    throw new ArgumentException("Undefined enum constant:" + value);
            }
        }

        public static DeliveryRestrictionsMode[] VALUES
        {
            // Each new mode needs a static field, a Parse case and an entry in this array, because
            // none of them is derived from the others.
            get { return new DeliveryRestrictionsMode[] { DO_NOT_USE, MAP_POLYGONS, MANUALLY_DEFINED }; }
        }

        public string _Value
        {
            get { return __value; }
        }

        public override string NameResId
        {
            get { return __nameResId; }
        }
        private readonly string __value;

        private readonly string __nameResId;
    }
}
