using System;

namespace Brarovo.Framework.Common
{
    public static class GuidExtensions
    {
        /// <summary>True for <see cref="Guid.Empty"/> (no id).</summary>
        public static bool IsEmpty(this Guid id) => id == Guid.Empty;
    }
}
