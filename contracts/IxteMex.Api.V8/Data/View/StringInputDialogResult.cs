using System;

namespace IxteMex.Api.Data.View
{
    /// <summary>The text a keyboard dialog returns.</summary>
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
