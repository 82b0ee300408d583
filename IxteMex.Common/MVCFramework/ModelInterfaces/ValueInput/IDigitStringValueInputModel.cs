/*
 * Contract for a string-valued input model with a read-only length limit, a settable mask
 * character and mask switch, a masked read-only view, and numpad state.
 */
using IxteMex.Common.CustomControls.Numpad;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.ValueInput {
    public interface IDigitStringValueInputModel : IBaseValueInputModel, INumpadStateProvider {
        int MaxLength { get; }
        char MaskChar { get; set; }
        bool IsMaskNeeded { get; set; }
        string MaskedStringValue { get; }

        /// <summary>
        /// Устанавливает значение в контролы ввода
        /// </summary>
        void SetValue(string value);

        bool IsNotEmptyInput { get; }
    }
}
