using System;

namespace IxteMex.Api.Data.Settings
{
    /// <summary>
    /// A text setting of a plug-in.
    /// </summary>
    [Serializable]
    public sealed class TextBox : ISetting
    {
        public TextBox(string key, string value, string labelText, bool isReadonly, int maxLength)
        {
            Key = key;
            Value = value;
            LabelText = labelText;
            IsReadonly = isReadonly;
            MaxLength = maxLength;
        }

        public string Key { get; }

        public string Value { get; }

        public string LabelText { get; }

        public bool IsReadonly { get; }

        public int MaxLength { get; }
    }
}
