/*
 * Looks up a version by its exact, case-sensitive protocol string. It returns the first match in
 * list order, or defaultValue when nothing matches, including when the list is empty.
 */
using System.Collections.Generic;
using System.Linq;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Hardware.CashRegisters
{
    public static class OfdVersionDataSourceItemExtensions
    {
        public static OfdVersion GetOrDefault(this IEnumerable<OfdVersion> versions, string s, OfdVersion defaultValue)
        {
            return versions.FirstOrDefault(
                       pair => pair.OfdProtocolVersion == s) ?? defaultValue;
        }
    }
}
