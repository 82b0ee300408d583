/*
 * Converts plugin settings between the Brarovo.Common.Plugins model and the API ISetting model in
 * both directions. Only TextBox and CheckBox are handled, and their fields are copied one to one.
 * Null input throws ArgumentNullException, and any other setting subtype throws
 * ArgumentOutOfRangeException naming its full type. MaxLength exists only on text boxes, so check
 * boxes carry Key, Value, LabelText and IsReadonly.
 */
extern alias IxteMexApiV10Preview1;
using Brarovo.Common.Plugins;
using Setting = IxteMexApiV10Preview1::IxteMex.Api.Data.Settings.ISetting;

namespace IxteMex.Api.V10Preview1.Extensions
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    /// <summary>
    /// Extension snippet for converting between Brarovo.Common.Plugins.Setting and IxteMexApiV10Preview1::IxteMex.Api.Data.Settings.ISetting
    /// </summary>
    internal static class SettingExtensions
    {
        public static Setting CreateFrom(this Brarovo.Common.Plugins.Setting setting)
        {
            if (setting == null)
            {
                throw new System.ArgumentNullException(nameof(setting));
            }
            
            if (setting is TextBox tb)
            {
                // The API TextBox takes its five fields by position, so their order must match its
                // constructor.
                return new IxteMexApiV10Preview1::IxteMex.Api.Data.Settings.TextBox(tb.Key, tb.Value, tb.LabelText, tb.IsReadonly, tb.MaxLength);
            }

            if (setting is CheckBox cb)
            {
                return new IxteMexApiV10Preview1::IxteMex.Api.Data.Settings.CheckBox(cb.Key, cb.Value, cb.LabelText, cb.IsReadonly);
            }

            // The message includes both the setting's ToString and its runtime type, to show which
            // subtype has no mapping.
            throw new System.ArgumentOutOfRangeException($"Unexpected settings: {setting} ({setting.GetType().FullName}).");
        }


        public static Brarovo.Common.Plugins.Setting CreateFrom(this Setting setting)
        {
            if (setting == null)
            {
                throw new System.ArgumentNullException(nameof(setting));
            }

            if (setting is IxteMexApiV10Preview1::IxteMex.Api.Data.Settings.TextBox tb)
            {
                // Server settings are built with object initializers, so each copied property is
                // named rather than placed by position.
                var textBox = new TextBox { Key = tb.Key, Value = tb.Value, LabelText = tb.LabelText, IsReadonly = tb.IsReadonly, MaxLength = tb.MaxLength };
                return textBox;
            }

            if (setting is IxteMexApiV10Preview1::IxteMex.Api.Data.Settings.CheckBox cb)
            {
                var checkBox = new CheckBox { Key = cb.Key, Value = cb.Value, LabelText = cb.LabelText, IsReadonly = cb.IsReadonly };
                return checkBox;
            }

            throw new System.ArgumentOutOfRangeException($"Unexpected settings: {setting} ({setting.GetType().FullName}).");
        }
    }
}
