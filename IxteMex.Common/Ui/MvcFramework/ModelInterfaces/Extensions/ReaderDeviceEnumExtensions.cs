using System;
using IxteMex.Common.Ui.ValueConverters;
using Brarovo.Framework.Common.CardProcessor;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Extensions
{
    /// <summary>
    /// Thin wrappers so enum-to-text goes through the same converters the UI binds to.
    /// </summary>
    public static class ReaderDeviceEnumExtensions
    {
        /// <summary>
        /// Преобразует тип считывателя в строку.
        /// </summary>
        /// <param name="type">Тип считывателя.</param>
        /// <returns>Строка.</returns>
        public static String ConvertToString(this ReaderDeviceType type)
        {
            // The text returned is whatever the converter gives; unknown values follow the
            // converter's rules.
            return ReaderDeviceTypeToStringConverter.Convert(type);
        }

        /// <summary>
        /// Преобразует тип настройки в строку.
        /// </summary>
        /// <param name="type">Тип настройки.</param>
        /// <returns>Строка.</returns>
        public static String ConvertToString(this ReaderDeviceSetupMethod type)
        {
            // Same converter-backed pattern for the setup method.
            return ReaderDeviceSetupMethodToStringConverter.Convert(type);
        }
        
        /// <summary>
        /// Преобразует тип конвертирования регистра в строку.
        /// </summary>
        /// <param name="caseConversion">Тип конвертирования регистра.</param>
        /// <returns>Строка.</returns>
        public static String ConvertToString(this ReaderDeviceCaseConversion caseConversion)
        {
            // Same converter-backed pattern for case conversion.
            return ReaderDeviceCaseConversionToStringConverter.Convert(caseConversion);
        }
    }
}
