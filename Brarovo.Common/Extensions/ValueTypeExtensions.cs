using System;

namespace Brarovo.Common.Extensions
{
    public static class ValueTypeExtensions
    {
        /// <summary>
        /// Выпиливать по мере возможности. Добавлено в места использования некорректных свойств, сгенерированных старым ClassConverter'ом (RMS-35418).
        /// </summary>
        [Obsolete("Выпиливать по мере возможности. Добавлено в места использования некорректных свойств, сгенерированных старым ClassConverter'ом (RMS-35418).")]
        public static T GetValueOrFakeDefault<T>(this T? value) where T : struct
        {
            return value.GetValueOrDefault();
        }
    }
}
