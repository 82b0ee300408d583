/*
 * Immutable value pairing a cooking status with an optional urgency status, used for comparison
 * and action-log display. Equality, the == and != operators and the hash code all use both fields,
 * and a null urgency only matches another null urgency. ToString and the debugger display both
 * reuse ToActionLogString.
 */
#region Using directives

using System.Diagnostics;
using Brarovo.CashServer.Services;

#endregion

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen
{
    /// <summary>
    /// Structure describes combined the kitchen product status.
    /// </summary>
    [DebuggerDisplay("{ToActionLogString()}")]
    public struct KitchenProductStatus : System.IEquatable<KitchenProductStatus>, IActionLogDisplayable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="KitchenProductStatus"/> class.
        /// </summary>
        /// <param name="cookingStatus">Product cooking status.</param>
        /// <param name="urgencyStatus">Product urgency status.</param>
        public KitchenProductStatus(
            KitchenProductCookingStatus cookingStatus,
            KitchenProductUrgencyStatus? urgencyStatus)
        {
            CookingStatus = cookingStatus;
            UrgencyStatus = urgencyStatus;
        }

        #region Properties
        
        /// <summary>
        /// Gets the status of cancelled cooked product.
        /// </summary>
        public static KitchenProductStatus Cancelled
        {
            // Creates a new value on each access; a cancelled product carries no urgency.
            get{ return new KitchenProductStatus(KitchenProductCookingStatus.Cancelled, null); }
        }
        
        /// <summary>
        /// Gets the kitchen product cooking status.
        /// </summary>
        public KitchenProductCookingStatus CookingStatus { get; }

        /// <summary>
        /// Gets the kitchen product urgency status.
        /// </summary>
        public KitchenProductUrgencyStatus? UrgencyStatus { get; }

        #endregion

        public override string ToString()
        {
            return ToActionLogString();
        }

        #region Implementation of IActionLogDisplayable

        public string ToActionLogString()
        {
            // A missing urgency prints as <null>, e.g. the cancelled status gives "Cooking
            // status=Cancelled, Urgency status=<null>".
            return $"Cooking status={CookingStatus}, Urgency status={UrgencyStatus?.ToString() ?? "<null>"}";
        }

        #endregion Implementation of IActionLogDisplayable

        #region IEquatable<KitchenProductStatus> members

        public bool Equals(KitchenProductStatus other)
        {
            // Lifted == on the nullable urgency: null equals null, and null never equals a set
            // value.
            return (this.CookingStatus == other.CookingStatus && this.UrgencyStatus == other.UrgencyStatus);
        }

        public override bool Equals(object obj)
        { 
            if (obj == null)
                return false;

            // Only a boxed KitchenProductStatus can be equal; any other type gives false.
            return obj is KitchenProductStatus && this.Equals((KitchenProductStatus)obj);
        }

        public override int GetHashCode()
        {
            // The cast turns the enum into its underlying int; Nullable.GetHashCode returns 0 for
            // a null urgency, so the hash is then just the cooking value times 397.
            return (int)CookingStatus * 397 ^ UrgencyStatus.GetHashCode();
        }

        public static bool operator ==(KitchenProductStatus left, KitchenProductStatus right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(KitchenProductStatus left, KitchenProductStatus right)
        {
            return !left.Equals(right);
        } 

        #endregion
    }
}
