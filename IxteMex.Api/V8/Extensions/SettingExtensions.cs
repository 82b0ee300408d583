/*
 * Converts settings between the internal plugin setting model and the public API setting model, in
 * both directions. Each method checks the runtime type with an as-cast, first against text box and
 * then against check box, and copies key, value, label text and the read-only flag into a new
 * object of the matching type on the other side; text boxes also carry their maximum length. Any
 * other setting type ends in an ArgumentOutOfRangeException that names the concrete type. The two
 * methods share no state and can be called in any order.
 */
extern alias IxteMexApiV8;
using System;
using Brarovo.Common.Plugins;
using ISetting = IxteMexApiV8::IxteMex.Api.Data.Settings.ISetting;
using ApiSettings = IxteMexApiV8::IxteMex.Api.Data.Settings;

namespace IxteMex.Api.V8.Extensions
{
    /// <summary>
    /// Методы-расширения для <see cref="Setting"/> и <see cref="ISetting"/>.
    /// </summary>
    internal static class SettingExtensions
    {
        /// <summary>
        /// Создать настройку, пригодную для использования в публичном API, от соответствующей внутренней настройки.
        /// </summary>
        /// <param name="setting">Внутренняя настройка.</param>
        /// <returns>Созданная настройка.</returns>
        public static ISetting CreateFrom(this Setting setting)
        {
            if (setting == null)
                throw new ArgumentNullException("setting");

            // An as-cast also matches subclasses, so any type derived from TextBox takes this
            // branch and comes back as a plain API text box holding only these five values.
            var textSetting = setting as TextBox;
            if (textSetting != null)
                return new ApiSettings.TextBox(
                    textSetting.Key,
                    textSetting.Value,
                    textSetting.LabelText,
                    textSetting.IsReadonly,
                    textSetting.MaxLength);

            // Check boxes have no maximum length, so only four values are copied.
            var checkSetting = setting as CheckBox;
            if (checkSetting != null)
                return new ApiSettings.CheckBox(
                    checkSetting.Key,
                    checkSetting.Value,
                    checkSetting.LabelText,
                    checkSetting.IsReadonly);

            // Reached only when the setting is neither kind; the message holds both the setting's
            // string form and its full type name.
            throw new ArgumentOutOfRangeException(
                string.Format(
                    "Unexpected settings: {0} ({1}).",
                    setting,
                    setting.GetType().FullName));
        }

        /// <summary>
        /// Создать внутреннюю настройку от соответствующей настройки публичного API.
        /// </summary>
        /// <param name="setting">Настройка публичного API.</param>
        /// <returns>Созданная настройка.</returns>
        public static Setting CreateFrom(this ISetting setting)
        {
            if (setting == null)
                throw new ArgumentNullException("setting");

            // This mirrors the other direction and tests for text box first, so a new setting kind
            // needs a branch in both methods to convert both ways.
            var textSetting = setting as ApiSettings.TextBox;
            if (textSetting != null)
            {
                // A fresh internal TextBox is filled with an object initializer, so the result
                // shares no instance with the API object it came from.
                var newSetting = new TextBox
                                   {
                                       Key = textSetting.Key,
                                       Value = textSetting.Value,
                                       LabelText = textSetting.LabelText,
                                       IsReadonly = textSetting.IsReadonly,
                                       MaxLength = textSetting.MaxLength
                                   };
                return newSetting;
            }

            var checkSetting = setting as ApiSettings.CheckBox;
            if (checkSetting != null)
            {
                var newSetting = new CheckBox
                                     {
                                         Key = checkSetting.Key,
                                         Value = checkSetting.Value,
                                         LabelText = checkSetting.LabelText,
                                         IsReadonly = checkSetting.IsReadonly,
                                     };
                return newSetting;
            }

            // Any API setting type other than these two is rejected here, as in the other
            // direction.
            throw new ArgumentOutOfRangeException(
                string.Format(
                    "Unexpected settings: {0} ({1}).",
                    setting,
                    setting.GetType().FullName));
        }
    }
}
