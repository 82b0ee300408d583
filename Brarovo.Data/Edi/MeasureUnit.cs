namespace Brarovo.Data.Edi
{
    /// <summary>
    /// Unit in which an EDI partner document counts a line amount (EdiAdditionalItem.EdiAmountUnit);
    /// kept apart from the local Brarovo.Data.MeasureUnit.
    /// </summary>
    public enum MeasureUnit
    {
    }
}
