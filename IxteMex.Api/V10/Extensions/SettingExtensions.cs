/*
 * Converts settings both ways between the plugin setting types and the API setting types, handling
 * text boxes and check boxes only.
 */
using System;

using IxteMex.Api.Data.Settings;
using PluginSettings = Brarovo.Common.Plugins;

namespace IxteMex.Api.V10.Extensions
{
    internal static class SettingExtensions
    {
        /// <summary>
        /// Tests for text box first, then check box; any other setting subclass throws
        /// ArgumentOutOfRangeException naming its runtime type. Key, Value, LabelText and
        /// IsReadonly are copied for both kinds, and MaxLength only for text boxes.
        /// </summary>
        public static ISetting CreateFrom(this PluginSettings.Setting setting)
        {
            if (setting == null)
            {
                throw new ArgumentNullException(nameof(setting));
            }

            PluginSettings.TextBox textBoxSetting = setting as PluginSettings.TextBox;
            if (textBoxSetting != null)
            {
                return new TextBox(
                    textBoxSetting.Key,
                    textBoxSetting.Value,
                    textBoxSetting.LabelText,
                    textBoxSetting.IsReadonly,
                    textBoxSetting.MaxLength);
            }
            PluginSettings.CheckBox checkBoxSetting = setting as PluginSettings.CheckBox;
            if (checkBoxSetting != null)
            {
                return new CheckBox(
                    checkBoxSetting.Key,
                    checkBoxSetting.Value,
                    checkBoxSetting.LabelText,
                    checkBoxSetting.IsReadonly);
            }
            throw new ArgumentOutOfRangeException($"Unexpected settings: {setting} ({setting.GetType().FullName}).");
        }

        /// <summary>
        /// Reverse of the method above, with the same two supported kinds and the same failure for
        /// any other ISetting implementation. A round trip keeps Key, Value, LabelText, IsReadonly
        /// and, for text boxes, MaxLength.
        /// </summary>
        public static PluginSettings.Setting CreateFrom(this ISetting setting)
        {
            if (setting == null)
            {
                throw new ArgumentNullException(nameof(setting));
            }

            TextBox textBoxSetting = setting as TextBox;
            if (textBoxSetting != null)
            {
                return new PluginSettings.TextBox
                {
                    Key = textBoxSetting.Key,
                    Value = textBoxSetting.Value,
                    LabelText = textBoxSetting.LabelText,
                    IsReadonly = textBoxSetting.IsReadonly,
                    MaxLength = textBoxSetting.MaxLength
                };
            }
            CheckBox checkBoxSetting = setting as CheckBox;
            if (checkBoxSetting != null)
            {
                return new PluginSettings.CheckBox
                {
                    Key = checkBoxSetting.Key,
                    Value = checkBoxSetting.Value,
                    LabelText = checkBoxSetting.LabelText,
                    IsReadonly = checkBoxSetting.IsReadonly
                };
            }

            throw new ArgumentOutOfRangeException($"Unexpected settings: {setting} ({setting.GetType().FullName}).");
        }
    }
}
