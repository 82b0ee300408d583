/*
 * Converts settings in both directions between the plugin model and the API model. Only text box
 * and check box settings are handled; each direction tests for a text box first, then a check box,
 * and any other setting type throws ArgumentOutOfRangeException naming the runtime type. Key,
 * value, label and read-only flag are copied for both kinds, and the maximum length only for text
 * boxes.
 */
extern alias IxteMexApiV9;
using System;

using IxteMexApiV9::IxteMex.Api.Data.Settings;

namespace IxteMex.Api.V9.Extensions
{
	internal static class SettingExtensions
	{
		/// <summary>
		/// Null input throws ArgumentNullException rather than returning null.
		/// </summary>
		public static ISetting CreateFrom(this Brarovo.Common.Plugins.Setting setting)
		{
			if (setting == null)
			{
				throw new ArgumentNullException(nameof(setting));
			}

			var textBoxSetting = setting as Brarovo.Common.Plugins.TextBox;
			if (textBoxSetting != null)
			{
				return new TextBox (setting.Key, textBoxSetting.Value, textBoxSetting.LabelText, textBoxSetting.IsReadonly, textBoxSetting.MaxLength);
			}

			var checkBoxSetting = setting as Brarovo.Common.Plugins.CheckBox;
			if (checkBoxSetting != null)
			{
				return new CheckBox(setting.Key, checkBoxSetting.Value, checkBoxSetting.LabelText, checkBoxSetting.IsReadonly);
			}

			throw new ArgumentOutOfRangeException($"Unexpected settings: {setting} ({setting.GetType().FullName}).");
		}

		/// <summary>
		/// Inverse of the method above; the result is a new plugin setting filled by an object
		/// initializer.
		/// </summary>
		public static Brarovo.Common.Plugins.Setting CreateFrom(this ISetting setting)
		{
			if (setting == null)
			{
				throw new ArgumentNullException(nameof(setting));
			}

			var textBoxSetting = setting as TextBox;
			if (textBoxSetting != null)
			{
				return new Brarovo.Common.Plugins.TextBox()
				{
					Key = setting.Key,
					Value = textBoxSetting.Value,
					LabelText = textBoxSetting.LabelText,
					IsReadonly = textBoxSetting.IsReadonly,
					MaxLength = textBoxSetting.MaxLength,
				};
			}

			var checkBoxSetting = setting as CheckBox;
			if (checkBoxSetting != null)
			{
				return new Brarovo.Common.Plugins.CheckBox()
				{
					Key = setting.Key,
					Value = checkBoxSetting.Value,
					LabelText = checkBoxSetting.LabelText,
					IsReadonly = checkBoxSetting.IsReadonly,
				};
			}

			throw new ArgumentOutOfRangeException($"Unexpected settings: {setting} ({setting.GetType().FullName}).");
		}
	}
}
