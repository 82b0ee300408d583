/*
 * Declares a class-only attribute carrying a builder flag and an optional type setting.
 */
using System;

namespace Brarovo.CashServer.LinqToDB.AdoNetHelpers
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class GenerateAdoNetHelpersAttribute : Attribute
    {
        public bool UseBuilder { get; set; }

        public Type UseImmutableType { get; set; }
    }
}
