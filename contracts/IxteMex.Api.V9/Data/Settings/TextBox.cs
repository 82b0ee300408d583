using System;

namespace IxteMex.Api.Data.Settings
{
    [Serializable]
    public class TextBox : ISetting
    {
        public TextBox(string key, string value, string labelText, bool isReadonly, int maxLength)
        {
            Key = key;
            Value = value;
            LabelText = labelText;
            IsReadonly = isReadonly;
            MaxLength = maxLength;
        }

        public string Key { get; set; }
        public string LabelText { get; set; }
        public bool IsReadonly { get; set; }
        public int MaxLength { get; set; }
        public string Value { get; set; }
    }
}
