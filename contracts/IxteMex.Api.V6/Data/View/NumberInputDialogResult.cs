using System;

namespace IxteMex.Api.Data.View
{
    /// <summary>
    /// A number entered.
    /// </summary>
    [Serializable]
    public sealed class NumberInputDialogResult : IInputDialogResult
    {
        public NumberInputDialogResult(int number)
        {
            Number = number;
        }

        public int Number { get; }
    }
}
