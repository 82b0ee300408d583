using System;

namespace IxteMex.Api.V4.Data.Settings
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

        public string Key { get; private set; }

        public bool Value { get; private set; }

        public string LabelText { get; private set; }

        public bool IsReadonly { get; private set; }
    }
}
