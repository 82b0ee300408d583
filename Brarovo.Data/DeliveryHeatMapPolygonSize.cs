/*
 * Enumerates four heat-map polygon sizes as static instances of an enum-like class, each pairing a
 * constant name with an integer size. Parse turns a stored name back into the shared instance, and
 * PolygonSize then gives the number. VALUES lists the instances from smallest to largest size, and
 * NameResId supplies the resource key built from the name.
 */
using Brarovo.Common.Localization;
using Brarovo.Data;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using Brarovo.Framework.Serialization.XmlApi;
using System;
namespace Brarovo.Data {
    [DataClass("DeliveryHeatMapPolygonSize")]
    [EnumClass()]
    public class DeliveryHeatMapPolygonSize : LocalizableName<DeliveryHeatMapPolygonSize> {
        private readonly int polygonSize;
        private readonly string __value;
        private readonly string __nameResId;
        /// <summary>
        /// 100
        /// </summary>

        public static readonly DeliveryHeatMapPolygonSize ONE_HUNDRED = new DeliveryHeatMapPolygonSize("ONE_HUNDRED", 100);

        /// <summary>
        /// The name and the size are passed in together, so a new constant needs both. Parse and
        /// _Value use the name, not the size: "TWO_HUNDRED_FIFTY" carries 250 and the key
        /// "DELIVERYHEATMAPPOLYGONSIZE_NAME_TWO_HUNDRED_FIFTY".
        /// </summary>
        private DeliveryHeatMapPolygonSize(string __value, int polygonSize) {
            this.__value = __value;
            this.__nameResId = "DELIVERYHEATMAPPOLYGONSIZE_NAME_" + __value;
            this.polygonSize = polygonSize;
        }

        /// <summary>
        /// 250
        /// </summary>

        public static readonly DeliveryHeatMapPolygonSize TWO_HUNDRED_FIFTY = new DeliveryHeatMapPolygonSize("TWO_HUNDRED_FIFTY", 250);
        /// <summary>
        /// 500
        /// </summary>

        public static readonly DeliveryHeatMapPolygonSize FIVE_HUNDRED = new DeliveryHeatMapPolygonSize("FIVE_HUNDRED", 500);
        /// <summary>
        /// 1000
        /// </summary>

        public static readonly DeliveryHeatMapPolygonSize ONE_THOUSAND = new DeliveryHeatMapPolygonSize("ONE_THOUSAND", 1000);

        public static DeliveryHeatMapPolygonSize Parse(string value) {
            // Only the four exact names match. Any other string, including "100" or null, throws
            // ArgumentException, so there is no lookup by size here.
            switch(value) {
                case "ONE_HUNDRED": return ONE_HUNDRED;
                case "TWO_HUNDRED_FIFTY": return TWO_HUNDRED_FIFTY;
                case "FIVE_HUNDRED": return FIVE_HUNDRED;
                case "ONE_THOUSAND": return ONE_THOUSAND;
                default: throw new ArgumentException("Undefined enum constant:" + value);
            }
        }

        public static DeliveryHeatMapPolygonSize[] VALUES {
            get {
                // Returns a fresh array on each call, ordered 100, 250, 500, 1000.
                return new DeliveryHeatMapPolygonSize[]{
                    ONE_HUNDRED,
                    TWO_HUNDRED_FIFTY,
                    FIVE_HUNDRED,
                    ONE_THOUSAND};
            }
        }

        public string _Value {
            get {
                return __value;
            }
        }

        public override string NameResId {
            get {
                return __nameResId;
            }
        }

        public int PolygonSize {
            get {
                return polygonSize;
            }
        }

    }
}
