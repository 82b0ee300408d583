/*
 * End variant: a time on another day gets the asterisk after it.
 */
namespace IxteMex.Common.Ui.ValueConverters
{
    internal sealed class IntervalEndInDayToStringConverter : IntervalTerminationInDayToStringConverter
    {
        protected override bool PutAsteriskBeforeDate => false;
    }
}
