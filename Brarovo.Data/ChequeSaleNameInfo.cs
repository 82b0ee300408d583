using System;

namespace Brarovo.Data
{
    /// <summary>
    /// What the printed name of a computed sale line (weighed goods: product, real amount, unit)
    /// is made of, so that lines of one product and unit can be merged and their name rebuilt with
    /// the summed amount. Two infos are equal when product and unit names match; the amount is not
    /// part of equality, as ChequeSaleGroupingComparer compares it on its own.
    /// </summary>
    public sealed class ChequeSaleNameInfo : IEquatable<ChequeSaleNameInfo>
    {
        public ChequeSaleNameInfo(string productName, decimal realAmount, string measuringUnitName)
        {
            ProductName = productName;
            RealAmount = realAmount;
            MeasuringUnitName = measuringUnitName;
        }

        public string ProductName { get; }

        public decimal RealAmount { get; }

        public string MeasuringUnitName { get; }

        public bool Equals(ChequeSaleNameInfo other)
        {
            return other != null && ProductName == other.ProductName && MeasuringUnitName == other.MeasuringUnitName;
        }

        public override bool Equals(object obj) => Equals(obj as ChequeSaleNameInfo);

        public override int GetHashCode()
        {
            unchecked
            {
                return ((ProductName?.GetHashCode() ?? 0) * 397) ^ (MeasuringUnitName?.GetHashCode() ?? 0);
            }
        }
    }
}
