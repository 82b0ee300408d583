using System;

namespace IxteMex.Api.Data.Common
{
    /// <summary>
    /// The value of a notification that carries no data.
    /// </summary>
    [Serializable]
    public sealed class VoidValue
    {
        public static readonly VoidValue Default = new VoidValue();

        private VoidValue()
        {
        }
    }
}
