extern alias IxteMexApiV7;
using System;
using IxteMexApiV7::IxteMex.Api.Data.Settings;

// ReSharper disable once CheckNamespace
namespace IxteMex.Api.V7.Extensions
{
  /// <summary>
  /// Рсширения для настроек
  /// </summary>
  internal static class SettingExtensions
  {
    /// <summary> Создать API-настройку из внутренних данных. </summary>
    /// <param name="setting"> Внутренняя настройка. </param>
    /// <returns> Настройка из Api. </returns>
    public static ISetting CreateFrom(this Brarovo.Common.Plugins.Setting setting)
    {
      // Null is rejected before the type checks so the error names the argument instead of failing
      // on GetType below.
      if (setting == null) throw new ArgumentNullException(nameof(setting));

      var textBox = setting as Brarovo.Common.Plugins.TextBox;
      if (textBox != null)
      {
        // Text boxes keep their maximum length; check boxes carry no such limit.
        return new TextBox(textBox.Key, textBox.Value, textBox.LabelText, textBox.IsReadonly, textBox.MaxLength);
      }

      var checkBox = setting as Brarovo.Common.Plugins.CheckBox;
      if (checkBox != null)
      {
        return new CheckBox(checkBox.Key, checkBox.Value, checkBox.LabelText, checkBox.IsReadonly);
      }

      // Only text and check boxes are supported; any other setting type throws and reports its
      // full type name.
      throw new ArgumentOutOfRangeException($@"Unexpected settings: {setting} ({setting.GetType().FullName}).");
    }

    /// <summary> Создать обычную настройку из API-настроек. </summary>
    /// <param name="setting"> API-настройка. </param>
    /// <returns> Обычная настройка. </returns>
    public static Brarovo.Common.Plugins.Setting CreateFrom(this ISetting setting)
    {
      // Null is rejected before the type checks so the fallback message can call GetType safely.
      if (setting == null) throw new ArgumentNullException(nameof(setting));

      var textBox = setting as TextBox;
      if (textBox != null)
      {
        return new Brarovo.Common.Plugins.TextBox
        {
          Key = textBox.Key,
          // ReSharper disable once RedundantCast
          Value = textBox.Value,
          LabelText = textBox.LabelText,
          IsReadonly = textBox.IsReadonly,
          MaxLength = textBox.MaxLength
        };
      }

      var checkBox = setting as CheckBox;
      if (checkBox != null)
      {
        return new Brarovo.Common.Plugins.CheckBox
        {
          Key = checkBox.Key,
          Value = checkBox.Value,
          LabelText = checkBox.LabelText,
          IsReadonly = checkBox.IsReadonly,
        };
      }

      // Any API setting other than a text or check box throws, mirroring the reverse conversion.
      throw new ArgumentOutOfRangeException($@"Unexpected settings: {setting} ({setting.GetType().FullName}).");
    }
  }
}
