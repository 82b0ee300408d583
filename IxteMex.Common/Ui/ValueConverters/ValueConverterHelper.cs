/*
 * Reads a converter parameter as the value meaning visible: null or a non-boolean gives true, and
 * a boolean gives itself.
 */
namespace IxteMex.Common.Ui.ValueConverters
{
    internal static class ValueConverterHelper
    {
        internal static bool TrueIsVisible(object parameter)
        {
            if (parameter == null)
            {
                return true;
            }

            bool compareVal = true;
            if (parameter is bool)
            {
                compareVal = (bool)parameter;
            }
            return compareVal;
        }            
    }
}
