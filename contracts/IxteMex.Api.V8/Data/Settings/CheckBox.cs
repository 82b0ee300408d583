using System;

namespace IxteMex.Api.Data.Settings
{
    /// <summary>
    /// A yes/no setting of a plug-in.
    /// </summary>
    [Serializable]
    public sealed class CheckBox : ISetting
    {
        public CheckBox(string key, bool value, string labelText, bool isReadonly)
        {
            Key = key;
            Value = value;
            LabelText = labelText;
            IsReadonly = isReadonly;
        }

        public string Key { get; }

        public bool Value { get; }

        public string LabelText { get; }

        public bool IsReadonly { get; }
    }
}
