using System;

namespace Brarovo.CashServer.LinqToDB.AdoNetHelpers
{
    /// <summary>
    /// Marks a property of a class with <see cref="GenerateAdoNetHelpersAttribute"/> that the
    /// generated ADO.NET helpers read and write as part of the compound key or column set.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class AdoNetCompoundColumnAttribute : Attribute
    {
        /// <summary>Column name; the member name when null.</summary>
        public string Name { get; set; }

        public bool IsPrimaryKey { get; set; }

        public bool CanBeNull { get; set; }
    }
}
