using System;

namespace Brarovo.Framework.Common
{
    /// <summary>The one value of a signal that carries no data.</summary>
    [Serializable]
    public struct VoidValue : IEquatable<VoidValue>
    {
        public static readonly VoidValue Default = default(VoidValue);

        public bool Equals(VoidValue other) => true;

        public override bool Equals(object obj) => obj is VoidValue;

        public override int GetHashCode() => 0;
    }
}
