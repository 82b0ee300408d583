/*
 * Reuses the interval-termination base converter with the asterisk-before-date option switched on.
 */
namespace IxteMex.Common.ValueConverters
{
    internal sealed class IntervalBeginInDayToStringConverter : IntervalTerminationInDayToStringConverter
    {
        protected override bool PutAsteriskBeforeDate => true;
    }
}
