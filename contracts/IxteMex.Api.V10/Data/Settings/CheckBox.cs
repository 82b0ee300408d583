using System;

namespace IxteMex.Api.Data.Settings
{
    [Serializable]
    public class CheckBox
    {
        public string Key { get; set; }
        public string LabelText { get; set; }
        public bool IsReadonly { get; set; }
    }
}
