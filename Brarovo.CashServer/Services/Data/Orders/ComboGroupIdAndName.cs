/*
 * Holds a combo group's id and name as a value that is equal to another when both fields match, so
 * it can serve as a key in hashed collections.
 */
using System;

namespace Brarovo.CashServer.Services.Data.Orders
{
    /// <summary>
    /// Идентификатор комбогруппы и её имя
    /// </summary>
    public sealed class ComboGroupIdAndName : IEquatable<ComboGroupIdAndName>
    {
        public ComboGroupIdAndName()
        {
        }

        public ComboGroupIdAndName(Guid groupId, string groupName)
        {
            GroupId = groupId;
            GroupName = groupName;
        }
        
        /// <summary>
        /// Идентификатор комбогруппы
        /// </summary>
        public Guid GroupId { get; init; }

        /// <summary>
        /// Имя комбогруппы
        /// </summary>
        public string GroupName { get; init; }

        #region IEquatable<T> implementation
        public bool Equals(ComboGroupIdAndName other)
        {
            // The type defines no == operator, so this is a reference null check.
            if (other == null)
            {
                return false;
            }
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            // Names are compared ordinally and case-sensitively with string ==, and two null names
            // count as equal.
            return GroupId.Equals(other.GroupId) && GroupName == other.GroupName;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            var comboGroupIdAndName = obj as ComboGroupIdAndName;
            // The as-cast yields null for any other type, giving false.
            return comboGroupIdAndName != null && Equals(comboGroupIdAndName);
        }

        public override int GetHashCode()
        {
            // The id hash is multiplied by 397 before XOR so both fields spread the bits. A null
            // name adds 0, which matches Equals treating two null names as equal.
            return GroupId.GetHashCode()*397 ^ (GroupName != null ? GroupName.GetHashCode() : 0);
        }
        #endregion
    }
}
