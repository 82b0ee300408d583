/*
 * Member-less marker attribute that can be applied only to properties.
 */
using System;

namespace Brarovo.CashServer.LinqToDB.SQLite
{
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class UnindexedAttribute : Attribute
    {
    }
}
