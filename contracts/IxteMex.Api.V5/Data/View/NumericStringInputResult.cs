using System;

namespace IxteMex.Api.V5.Data.View
{
    /// <summary>
    /// A string of digits entered.
    /// </summary>
    [Serializable]
    public sealed class NumericStringInputResult : IInputResult
    {
        public string NumericString { get; set; }
    }
}
