using System;

namespace IxteMex.Api.Data.View
{
    /// <summary>The number a numeric input dialog returns.</summary>
    [Serializable]
    public class NumberInputDialogResult : IInputDialogResult
    {
        public NumberInputDialogResult(int number)
        {
            Number = number;
        }

        public int Number { get; }
    }
}
