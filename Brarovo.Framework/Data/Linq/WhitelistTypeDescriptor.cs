using System;
using System.Collections.Generic;

namespace Brarovo.Framework.Data.Linq
{
    /// <summary>
    /// Lists the types that the result of the marked service method may hold.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class WhitelistTypeDescriptor : Attribute
    {
        public WhitelistTypeDescriptor(params Type[] types)
        {
            Types = types;
        }

        public IReadOnlyList<Type> Types { get; }

        /// <summary>
        /// Stands for any product type as a generic argument of a listed type.
        /// </summary>
        public sealed class FakeCatProduct
        {
        }

        /// <summary>
        /// Stands for any supply state type as a generic argument of a listed type.
        /// </summary>
        public sealed class FakeCatSupState
        {
        }
    }
}
