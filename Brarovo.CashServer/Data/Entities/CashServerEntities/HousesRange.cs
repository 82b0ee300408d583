using System.Collections.Generic;
using System.Linq;
using Brarovo.Common.Services.DeliveryServices.Restrictions;
using Brarovo.Data;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities
{
    /// <summary>
    /// The houses of a street that a delivery zone binding covers, as the cash server keeps them
    /// (read only, taken from the office server's range).
    /// </summary>
    public sealed class HousesRange : IHousesRange
    {
        /// <summary>
        /// The range a binding has when nothing was set on it: every house, no bounds. Such a
        /// binding is kept with no range of its own and takes this one.
        /// </summary>
        public static readonly HousesRange Default = new HousesRange(HousesRangeType.ALL, Enumerable.Empty<string>(), 0, 0, true);

        public HousesRange(HousesRangeType type, IEnumerable<string> specificNumbers, int startingNumber, int maxNumber, bool isUnlimitedRange)
        {
            Type = type;
            SpecificNumbers = specificNumbers.ToList();
            StartingNumber = startingNumber;
            MaxNumber = maxNumber;
            IsUnlimitedRange = isUnlimitedRange;
        }

        public HousesRangeType Type { get; }

        public IReadOnlyList<string> SpecificNumbers { get; }

        public int StartingNumber { get; }

        public int MaxNumber { get; }

        public bool IsUnlimitedRange { get; }
    }
}
