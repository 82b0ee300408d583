using System;

namespace IxteMex.Api.V5.Data.View
{
    /// <summary>
    /// A number entered.
    /// </summary>
    [Serializable]
    public sealed class NumberInputResult : IInputResult
    {
        public int Number { get; set; }
    }
}
