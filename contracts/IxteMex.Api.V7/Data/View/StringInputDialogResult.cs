using System;

namespace IxteMex.Api.Data.View
{
    /// <summary>The text (a phone number, a barcode) an extended input dialog returns.</summary>
    [Serializable]
    public class StringInputDialogResult : IInputDialogResult
    {
        public StringInputDialogResult(string result)
        {
            Result = result;
        }

        public string Result { get; }
    }
}
