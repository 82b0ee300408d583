/*
 * Declares an empty marker attribute that can be placed only on properties.
 */
using System;

namespace Brarovo.CashServer.LinqToDB.AdoNetHelpers
{
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class IsForeignKeyAttribute : Attribute
    {
    }
}
