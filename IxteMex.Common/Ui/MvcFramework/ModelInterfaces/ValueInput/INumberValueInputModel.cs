using IxteMex.Common.Ui.CustomControls.Numpad;


namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ValueInput
{
    public interface INumberValueInputModel : IBaseDecimalValueInputModel, INumpadStateProvider
    {
        /// <summary>
        /// Mode is settable next to Precision, so callers can change it at any time.
        /// </summary>
        NumberValueInputModelMode Mode { get; set; }
        int Precision { get; set; }

        /// <summary>
        /// Asks once for the permission the input needs; false when it is refused.
        /// </summary>
        bool ConfirmPermission();
    }

    /// <summary>
    /// Custom is 0, so an unset Mode means Custom.
    /// </summary>
    public enum NumberValueInputModelMode
    {
        Custom,
        Count,
        Weight,
        /// <summary>A duration, which the amount editor shows without its extra buttons.</summary>
        TimeSpan
    }
}
