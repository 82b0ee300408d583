using System;
using System.Collections.Generic;

namespace Brarovo.Framework.Common
{
    public static class Int32Extensions
    {
        /// <summary>
        /// Возвращает цифры неотрицательного числа, начиная со старшей, дополненные ведущими нулями до минимального количества цифр.
        /// 
        /// Для 0 без заданного минимального количества цифр возвращается пустой список.
        /// </summary>
        /// <param name="value">Неотрицательное число</param>
        /// <param name="minDigitsCount">Минимальное количество возвращаемых цифр</param>
        /// <returns>Цифры числа</returns>
        public static List<int> GetDigits(this int value, int minDigitsCount = 0)
        {
            if (value < 0)
                throw new ArgumentOutOfRangeException("value");

            if (minDigitsCount < 0)
                throw new ArgumentOutOfRangeException("minDigitsCount");

            List<int> digits = new List<int>();

            // Digits are collected least significant first, so zero yields none and any padding
            // must be added before the reverse.
            while (value > 0)
            {
                digits.Add(value%10);
                value /= 10;
            }

            // Padding goes on the end before reversing so it becomes leading zeros, e.g. 42 with
            // minDigitsCount 4 gives [0, 0, 4, 2].
            while (digits.Count < minDigitsCount)
                digits.Add(0);

            digits.Reverse();

            return digits;
        }
    }
}
