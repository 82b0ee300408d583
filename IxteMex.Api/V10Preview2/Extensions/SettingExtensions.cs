/*
 * Converts settings in both directions between the plugin setting types and the API setting types.
 * Each direction handles text boxes, which carry MaxLength, and check boxes, and copies Key,
 * Value, LabelText and IsReadonly. A null argument throws ArgumentNullException, and any other
 * setting type throws ArgumentOutOfRangeException, with its runtime type in the message.
 */
extern alias IxteMexApiV10;
using System;
using Brarovo.Common.Plugins;
using Brarovo.Data;
using IxteMexApiV10::IxteMex.Api.Data.Settings;

namespace IxteMex.Api.V10Preview2.Extensions
{
    using IxteMexApiV10::IxteMex.Api;
	static class SettingExtensions
	{
		public static ISetting CreateFrom(this Setting setting)
		{
			if (setting == null)
            {
                throw new ArgumentNullException("setting");
            }

		    // An is-test matches the type and any type derived from it, so the text-box check runs
		    // before the check-box check.
		    if (setting is Brarovo.Common.Plugins.TextBox)
		    {
		        var textBox = (Brarovo.Common.Plugins.TextBox) setting;
                return new IxteMexApiV10::IxteMex.Api.Data.Settings.TextBox(textBox.Key, textBox.Value, textBox.LabelText, textBox.IsReadonly, textBox.MaxLength);
		    }

		    if (setting is Brarovo.Common.Plugins.CheckBox)
		    {
		        var checkBox = (Brarovo.Common.Plugins.CheckBox) setting;
                return new IxteMexApiV10::IxteMex.Api.Data.Settings.CheckBox(checkBox.Key, checkBox.Value, checkBox.LabelText, checkBox.IsReadonly);
		    }

		    // Reached for any plugin setting that is neither kind, so adding a setting type needs
		    // a branch here and one in the reverse method.
		    throw new ArgumentOutOfRangeException($"Unexpected settings: {setting} ({setting.GetType().FullName}).");
		}

		public static Setting CreateFrom(this ISetting setting)
		{
			if (setting == null)
            {
				throw new ArgumentNullException("setting");
            }

		    if (setting is IxteMexApiV10::IxteMex.Api.Data.Settings.TextBox)
		    {
		        var textBox = (IxteMexApiV10::IxteMex.Api.Data.Settings.TextBox) setting;
                // Object initializer sets the same five members the forward conversion reads, so a
                // text box keeps its values through a round trip.
                return new Brarovo.Common.Plugins.TextBox
                {
                    Key = textBox.Key,
                    Value = textBox.Value,
                    LabelText = textBox.LabelText,
                    IsReadonly = textBox.IsReadonly,
                    MaxLength = textBox.MaxLength
                };
		    }

		    if (setting is IxteMexApiV10::IxteMex.Api.Data.Settings.CheckBox)
		    {
		        var checkBox = (IxteMexApiV10::IxteMex.Api.Data.Settings.CheckBox)setting;
                return new Brarovo.Common.Plugins.CheckBox
                {
                    Key = checkBox.Key,
                    Value = checkBox.Value,
                    LabelText = checkBox.LabelText,
                    IsReadonly = checkBox.IsReadonly
                };
		    }

		    throw new ArgumentOutOfRangeException($"Unexpected settings: {setting} ({setting.GetType().FullName}).");
		}
	}
}
