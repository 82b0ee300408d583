using System;

using IxteMex.Localization.Resources;

namespace IxteMex.Common.MessageBox
{
    /// <summary>
    /// Функции-расширения для DialogResult.
    /// </summary>
    public static class DialogResultExtensions
    {
        /// <summary>
        /// Универсальная возможность преобразования кода результата диалога (нажатой кнопки) в текст кнопки.
        /// </summary>
        /// <param name="button">
        /// Код результата диалога.
        /// </param>
        /// <returns>
        /// Текст кнопки для данного кода результата.
        /// </returns>
        public static string GetButtonText(this DialogResult button)
        {
            // None has no button, so null is returned and callers must cope with a missing
            // caption.
            switch (button)
            {
                case DialogResult.None:
                    return null;
                case DialogResult.Ok:
                    return CommonUILocalResources.OK;
                case DialogResult.Cancel:
                    return CommonUILocalResources.CANCEL;
                case DialogResult.Retry:
                    return CommonUILocalResources.Repeat;
                case DialogResult.Ignore:
                    return CommonUILocalResources.Ignore;
                case DialogResult.Yes:
                    return CommonUILocalResources.YES;
                case DialogResult.No:
                    return CommonUILocalResources.NO;
                default:
                    // Values outside the seven listed throw; a new DialogResult member needs a
                    // case here and in GetButtonAutoId.
                    throw new NotSupportedException("Button of type " + button);
            }
        }

        /// <summary>
        /// Универсальная возможность преобразования кода результата диалога (нажатой кнопки) в идентификатор элемента автоматизации Auto-id.
        /// </summary>
        /// <param name="button">Код результата диалога.</param>
        /// <returns>Идентификатор элемента автоматизации Auto-id.</returns>
        public static string GetButtonAutoId(this DialogResult button)
        {
            switch (button)
            {
                // None maps to null here too, matching GetButtonText.
                case DialogResult.None:
                    return null;
                case DialogResult.Ok:
                    return "btnOK";
                case DialogResult.Cancel:
                    return "btnCancel";
                case DialogResult.Retry:
                    return "btnRetry";
                case DialogResult.Ignore:
                    return "btnIgnore";
                case DialogResult.Yes:
                    return "btnYes";
                case DialogResult.No:
                    return "btnNo";
                default:
                    // Changing one of these strings changes the automation id the button is found
                    // by.
                    throw new NotSupportedException("Button of type " + button);
            }
        }
    }
}
