/*
 * Decimal input contract with numpad state, plus a settable mode from the enum below and a
 * settable integer precision.
 */
using IxteMex.Common.CustomControls.Numpad;


namespace IxteMex.Common.MVCFramework.ModelInterfaces.ValueInput
{
    public interface INumberValueInputModel : IBaseDecimalValueInputModel, INumpadStateProvider
    {
        NumberValueInputModelMode Mode { get; set; }
        int Precision { get; set; }
    }

    public enum NumberValueInputModelMode
    {
        Custom,
        Count,
        Weight
    }
}
