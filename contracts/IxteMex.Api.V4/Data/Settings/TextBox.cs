using System;

namespace IxteMex.Api.V4.Data.Settings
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

        public string Key { get; private set; }

        public string Value { get; private set; }

        public string LabelText { get; private set; }

        public bool IsReadonly { get; private set; }

        public int MaxLength { get; private set; }
    }
}
