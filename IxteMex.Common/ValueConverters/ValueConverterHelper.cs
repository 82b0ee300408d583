/*
 * Reads a visibility flag from a converter parameter. A bool or a parsable boolean string gives
 * its value, and anything else gives true.
 */
using System;

namespace IxteMex.Common.ValueConverters
{
    static class ValueConverterHelper
    {
        internal static bool TrueIsVisible(object parameter)
        {
            var checkTrue = false;
            if (parameter != null && (parameter is bool && ((checkTrue = (bool)parameter) || true) || parameter is string && Boolean.TryParse((string)parameter, out checkTrue)))
                return checkTrue;
            return true;
        }
    }
}
