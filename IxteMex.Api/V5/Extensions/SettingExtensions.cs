/*
 * Converts plugin settings in both directions between the plugin library's Setting classes and the
 * API's ISetting types. Only text box and check box settings are handled. Each direction tests for
 * those two concrete types and copies the key, value, label and read-only flag, plus the maximum
 * length for text boxes.
 */
extern alias IxteMexApiV5;
using IxteMexApiV5::IxteMex.Api.V5;
using System;
using Brarovo.Common.Plugins;
using ISetting = IxteMexApiV5::IxteMex.Api.V5.Data.Settings.ISetting;

namespace IxteMex.Api.V5.Extensions
{
    using Data = IxteMexApiV5::IxteMex.Api.V5.Data;

    internal static class SettingExtensions
    {
	    public static ISetting CreateFrom(this Setting setting)
	    {
		    if ( setting == null )
			    throw new ArgumentNullException(nameof(setting));

		    // A subclass of TextBox or CheckBox matches its base case, and only the listed fields
		    // are carried over.
		    if ( setting is TextBox stringSetting )
			    return new Data.Settings.TextBox(
				    stringSetting.Key, stringSetting.Value,
				    stringSetting.LabelText, stringSetting.IsReadonly,
				    stringSetting.MaxLength);

		    if ( setting is CheckBox boolSetting )
			    return new Data.Settings.CheckBox(
				    boolSetting.Key, boolSetting.Value,
				    boolSetting.LabelText, boolSetting.IsReadonly);

		    // Any other Setting subtype fails, with the instance text and full type name in the
		    // message. A new kind of setting needs a branch here and in the reverse method.
		    throw new ArgumentOutOfRangeException($@"Unexpected settings: {setting} ({setting.GetType().FullName}).");
	    }

		/// <summary>
		/// The reverse direction builds the plugin objects with object initializers instead of
		/// constructors, copying the same fields as above.
		/// </summary>
		public static Setting CreateFrom(this ISetting setting)
	    {
		    if ( setting == null )
			    throw new ArgumentNullException(nameof(setting));

		    if ( setting is Data.Settings.TextBox stringSetting )
			    return new TextBox
			    {
				    Key = stringSetting.Key,
				    Value = stringSetting.Value,
				    LabelText = stringSetting.LabelText,
				    IsReadonly = stringSetting.IsReadonly,
				    MaxLength = stringSetting.MaxLength
			    };

		    if ( setting is Data.Settings.CheckBox boolSetting )
			    return new CheckBox
			    {
				    Key = boolSetting.Key,
				    Value = boolSetting.Value,
				    LabelText = boolSetting.LabelText,
				    IsReadonly = boolSetting.IsReadonly
			    };

		    // Unknown API setting types are reported in the same form as in the forward method.
		    throw new ArgumentOutOfRangeException($@"Unexpected settings: {setting} ({setting.GetType().FullName}).");
	    }
    }
}
