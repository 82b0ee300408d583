using System.Windows;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ValueInput;
using IxteMex.Localization.Resources;

namespace IxteMex.Model
{
    /// <summary>
    /// Dialog model for entering a whole number within optional bounds through a numpad; the number
    /// input is owned and disposed with this model.
    /// </summary>
    internal sealed class GenericNumpadModel: DisposableModelBase<GenericNumpadModel>, IGenericNumpadModel
    {
        /// <summary>
        /// Min and max templates and the title are kept only for the view's validation messages;
        /// the input model itself gets the numeric bounds.
        /// </summary>
        public GenericNumpadModel(int? minValue, int? maxValue, string minValueValidationContentTemplate, string maxValueValidationContentTemplate,
            string validationTitle, bool allowZeroValue = false, string okBtnText = null, string cancelBtnText = null)
        {
            MinValue = minValue;
            MinValueValidationContentTemplate = minValueValidationContentTemplate;
            MaxValue = maxValue;
            MaxValueValidationContentTemplate = maxValueValidationContentTemplate;
            ValidationTitle = validationTitle;
            // Null button texts fall back to the localized OK and Cancel captions, so callers pass
            // only the texts they want to override.
            OkButtonText = okBtnText ?? CommonUILocalResources.OK;
            CancelButtonText = cancelBtnText ?? CommonUILocalResources.CANCEL;

            // A null maxValue falls back to a ceiling above any int, so the input is effectively
            // unbounded above; a null minValue makes both the lower bound and the starting value
            // 0.
            NumberValueInput =
                AddDisposable(ModelFactory.GetNumberValueInput(
                NumberValueInputModelMode.Custom, maxValue ?? 99999999999999999999.99999m,
                minValue ?? 0, minValue ?? 0, allowZeroValue));
        }
        /// <summary>
        /// Минимально допустимое для ввода числовое значение.
        /// </summary>
        public int? MinValue { get; }

        /// <summary>
        /// Максимально допустимое для ввода числовое значение.
        /// </summary>
        public int? MaxValue { get; }

        /// <summary>
        /// Строка сообщения, отображаемая при невыполнении условия проверки минимального значения.
        /// </summary>
        public string MinValueValidationContentTemplate { get; }

        /// <summary>
        /// Строка сообщения, отображаемая при невыполнении условия проверки максимального значения.
        /// </summary>
        public string MaxValueValidationContentTemplate { get; }

        /// <summary>
        /// Заголовок окна формы отображающей сообщения об ошибках.
        /// </summary>
        public string ValidationTitle { get; }

        /// <summary>
        /// Строка, отображаемая на кнопке <<Ок>> формы.
        /// </summary>
        public string OkButtonText { get; }

        /// <summary>
        /// Строка, отображаемая на кнопке <<Отмена>> формы.
        /// </summary>
        public string CancelButtonText { get; }

        /// <summary>
        /// Модель числового с плавающей запятой ввода.
        /// </summary>
        public INumberValueInputModel NumberValueInput { get; }

        /// <summary>
        /// Выбранное пользователем число. Значение задается с помощью Numpad.
        /// </summary>
        public int? AmountSelected
        {
            get { return (int?)GetValue(AmountSelectedProperty);}
            set { SetValue(AmountSelectedProperty, value); }
        }
        /// <summary>
        /// Holds the chosen amount as a nullable int; it stays null until something sets it, so
        /// readers must treat null as nothing chosen.
        /// </summary>
        public static readonly DependencyProperty AmountSelectedProperty = Register<int?>(o => o.AmountSelected);

        /// <summary>
        /// Контрол с цифровым блоком включен? Значение по умолчанию - <c>False</c>.
        /// </summary>
        public bool ShowNumpad{
            get {return (bool)GetValue(ShowNumpadProperty);}
            set{SetValue(ShowNumpadProperty, value);}
        }
        /// <summary>
        /// Registered without an explicit default, so the numpad starts hidden until the view or
        /// caller turns it on.
        /// </summary>
        public static readonly DependencyProperty ShowNumpadProperty = Register<bool>(o => o.ShowNumpad);
    }
}
