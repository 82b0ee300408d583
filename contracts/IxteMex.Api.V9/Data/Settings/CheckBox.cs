using System;

namespace IxteMex.Api.Data.Settings
{
    [Serializable]
    public class CheckBox : ISetting
    {
        public CheckBox(string key, bool value, string labelText, bool isReadonly)
        {
            Key = key;
            Value = value;
            LabelText = labelText;
            IsReadonly = isReadonly;
        }

        public string Key { get; set; }
        public string LabelText { get; set; }
        public bool IsReadonly { get; set; }
        public bool Value { get; set; }
    }
}
