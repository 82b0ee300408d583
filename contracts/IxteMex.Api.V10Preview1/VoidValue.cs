using System;

namespace IxteMex.Api
{
    /// <summary>
    /// The one value of a notification that carries no data.
    /// </summary>
    [Serializable]
    public struct VoidValue
    {
        public static readonly VoidValue Default = default(VoidValue);
    }
}
