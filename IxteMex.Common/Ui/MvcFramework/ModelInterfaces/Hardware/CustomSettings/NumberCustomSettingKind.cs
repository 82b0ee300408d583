/*
 * Lists the kinds of numeric custom setting; Integer is first and is therefore the default.
 */
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Hardware.CustomSettings
{
    public enum NumberCustomSettingKind
    {
        Integer,
        Decimal,
        Amount,
        TimeSpan
    }
}
