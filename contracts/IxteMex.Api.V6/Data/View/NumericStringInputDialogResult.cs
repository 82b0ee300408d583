using System;

namespace IxteMex.Api.Data.View
{
    /// <summary>
    /// A string of digits entered.
    /// </summary>
    [Serializable]
    public sealed class NumericStringInputDialogResult : IInputDialogResult
    {
        public NumericStringInputDialogResult(string numericString)
        {
            NumericString = numericString;
        }

        public string NumericString { get; }
    }
}
