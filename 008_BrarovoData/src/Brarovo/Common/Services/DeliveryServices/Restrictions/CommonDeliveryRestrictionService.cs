using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Data;

namespace Brarovo.Common.Services.DeliveryServices.Restrictions
{
    /// <summary>
    /// Delivery restriction rules shared by the cash server's services.
    /// </summary>
    public static class CommonDeliveryRestrictionService
    {
        /// <summary>
        /// Tells whether head office can be reached now; the checks that ask head office read it
        /// at each call. Set by <see cref="InitializeCustom"/>.
        /// </summary>
        internal static Func<bool> IsServerAvailable { get; private set; }

        /// <summary>
        /// Gives the service the host's own test of head office's reachability (the cash server
        /// reads its connection status each time).
        /// </summary>
        public static void InitializeCustom(Func<bool> isServerAvailable)
        {
            IsServerAvailable = isServerAvailable;
        }

        /// <summary>
        /// Whether a house of a street falls in a zone binding's range of houses. SPECIFIC_NUMBERS
        /// lists the houses as written (case and outer spaces aside); the other types take the
        /// number the house starts with ("12A" and "12/1" are house 12) from startingNumber up to
        /// maxNumber, which an unlimited range does not apply, EVEN and ODD only even or odd ones.
        /// </summary>
        public static bool HousesRangeIncludes(HousesRangeType type, IReadOnlyList<string> specificNumbers, bool isUnlimitedRange, int startingNumber, int maxNumber, string houseNumber)
        {
            var house = (houseNumber ?? string.Empty).Trim();
            if (type == HousesRangeType.SPECIFIC_NUMBERS)
                return specificNumbers != null && specificNumbers.Any(n => string.Equals((n ?? string.Empty).Trim(), house, StringComparison.OrdinalIgnoreCase));

            int number;
            if (!int.TryParse(new string(house.TakeWhile(char.IsDigit).ToArray()), out number))
                return false;
            if (type == HousesRangeType.EVEN && number % 2 != 0 || type == HousesRangeType.ODD && number % 2 == 0)
                return false;
            return number >= startingNumber && (isUnlimitedRange || number <= maxNumber);
        }
    }
}
