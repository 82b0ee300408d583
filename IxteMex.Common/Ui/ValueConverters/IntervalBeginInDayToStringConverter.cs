/*
 * Start variant: a time on another day gets the asterisk before it.
 */
namespace IxteMex.Common.Ui.ValueConverters
{
    internal sealed class IntervalBeginInDayToStringConverter : IntervalTerminationInDayToStringConverter
    {
        protected override bool PutAsteriskBeforeDate => true;
    }
}
