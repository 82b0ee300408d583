/*
 * Reuses the interval-termination base converter with the asterisk-before-date option switched
 * off.
 */
namespace IxteMex.Common.ValueConverters
{
    internal sealed class IntervalEndInDayToStringConverter : IntervalTerminationInDayToStringConverter
    {
        protected override bool PutAsteriskBeforeDate => false;
    }
}
