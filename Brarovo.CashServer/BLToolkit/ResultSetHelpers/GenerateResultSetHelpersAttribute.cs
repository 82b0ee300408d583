/*
 * Attribute allowed only on classes, carrying a builder flag and an immutable Type setting.
 */
using System;

namespace Brarovo.CashServer.BLToolkit.ResultSetHelpers
{
    [AttributeUsage(AttributeTargets.Class)]
    sealed class GenerateResultSetHelpersAttribute : Attribute
    {
        public bool UseBuilder { get; set; }

        public Type UseImmutableType { get; set; }
    }
}
