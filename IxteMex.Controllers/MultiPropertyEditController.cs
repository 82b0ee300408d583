/*
 * Drives a popup that edits a list of string values, where the user picks, adds or edits entries
 * through keyboard dialogs chosen by the model's keyboard style. Added and edited text is trimmed
 * and checked with the optional validator. If accepted, it goes through the optional normalizer
 * and is stored; if rejected, a retry reopens the dialog prefilled with the trimmed text.
 * Selecting and adding clear every IsSelected flag first. Keys that KeyboardUtils maps to an entry
 * of SortedValues raise the value-selected event, and Escape closes the popup.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Brarovo.Framework.Common;
using IxteMex.Common;
using IxteMex.Common.MessageBox;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Keyboard;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.MultiProps;
using IxteMex.Common.Utils;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Core.Interfaces;
using IxteMex.Controllers.Interfaces;
using IxteMex.Localization.Resources;

namespace IxteMex.Controllers
{
    internal sealed class MultiPropertyEditController : PopupController, IKeyboardController
    {
        private readonly IStringListEditModel model;
        /// <summary>
        /// May be null, in which case Validate accepts any text.
        /// </summary>
        private readonly Func<string, bool> validator;
        /// <summary>
        /// May be null, in which case Normalize returns the text unchanged.
        /// </summary>
        private readonly Func<string, string> normalizator;

        public MultiPropertyEditController(IPopup control, IStringListEditModel model,
            Func<string, bool> validator, Func<string, string> normalizator) : base(control)
        {
            // Only the model is required; validator and normalizator are optional.
            if (model == null) throw new ArgumentNullException("model");
            this.model = model;
            this.validator = validator;
            this.normalizator = normalizator;
            Events.MultiPropertyValueSelected += Events_MultiPropertyValueSelected;
            Events.MultiPropertyValueAdd += Events_MultiPropertyValueAdd;
            Events.MultiPropertyValueEdit += Events_MultiPropertyValueEdit;
        }

        /// <summary>
        /// Makes the chosen value the only selected one, then closes the popup with true.
        /// </summary>
        private void Events_MultiPropertyValueSelected(object sender, ModelEventArgs<ICustomerMultiPropertyValueEditModel> e)
        {
            Unselect();
            e.Model.IsSelected = true;
            ClosePopup(true);
        }

        private void Unselect()
        {
            model.Values.ForEach(i => i.IsSelected = false);
        }

        /// <summary>
        /// With no value, the dialog starts from NewItemTemplate. A retry passes the rejected
        /// trimmed text so the user can correct it instead of retyping. The caller stops when the
        /// result is null or whitespace.
        /// </summary>
        private string ShowAddItemDialog(string value = null)
        {
            switch (model.KeyboardStyle)
            {
                case KeyboardStyle.Default:
                    return Controller.MessageBox.ShowKeyboardWithCancel(
                        model.AddValueTitle,
                        false,
                        value ?? model.NewItemTemplate,
                        model.ItemMaxLength);
                // The phone keyboard is not given ItemMaxLength.
                case KeyboardStyle.Phone:
                    return Controller.MessageBox.ShowPhoneKeyboard(
                        model.AddValueTitle,
                        value ?? model.NewItemTemplate);
                default:
                    // Only the Default and Phone keyboard styles are supported.
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Unlike adding, editing always starts from the item's current value and has no template
        /// fallback.
        /// </summary>
        private string ShowEditItemDialog(string value)
        {
            switch (model.KeyboardStyle)
            {
                case KeyboardStyle.Default:
                    return Controller.MessageBox.ShowKeyboardWithCancel(
                        model.EditValueTitle,
                        false,
                        value,
                        model.ItemMaxLength);
                case KeyboardStyle.Phone:
                    return Controller.MessageBox.ShowPhoneKeyboard(
                        model.EditValueTitle,
                        value);
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        private bool Validate(string value)
        {
            return validator == null || validator(value);
        }

        private string Normalize(string value)
        {
            return normalizator == null ? value : normalizator(value);
        }

        private void Events_MultiPropertyValueAdd(object sender, RoutedEventArgs e)
        {
            // The limit is checked once, before any dialog. For example, with MaxItemsCount 5 and
            // five values, only the info message appears.
            if (model.Values.Count >= model.MaxItemsCount)
            {
                Controller.MessageBox.ShowInfo(CommonUILocalResources.RecordLimitReached);
                return;
            }

            var newItem = ShowAddItemDialog();
            // Repeats until valid text is added, the dialog yields null or whitespace, or the user
            // cancels the error box.
            while (!newItem.IsNullOrWhiteSpace())
            {
                // The validator sees the trimmed text, and only text that passed is normalized
                // before storing.
                var value = newItem.Trim();
                if (Validate(value))
                {
                    Unselect();
                    model.AddNewValue(Normalize(value));
                    break;
                }

                // The box offers only Retry and Cancel, and any other result throws
                // NotSupportedException.
                switch (
                    Controller.MessageBox.Show(
                        model.ValidationErrorMessage,
                        model.ValidationErrorTitle, MessageBoxButtons.RetryCancel))
                {
                    case DialogResult.Cancel:
                        return;
                    case DialogResult.Retry:
                        newItem = ShowAddItemDialog(value);
                        break;
                    default:
                        throw new NotSupportedException();
                }
            }
        }

        private void Events_MultiPropertyValueEdit(object sender, ModelEventArgs<ICustomerMultiPropertyValueEditModel> e)
        {
            var newValue = ShowEditItemDialog(e.Model.Value);
            // When the model has a reset value, clearing the text removes the old value instead of
            // editing it. The first remaining value then becomes selected and is copied into the
            // edited item. If no values remain, nothing is selected and the item keeps its old
            // value.
            if (model.IsHasResetValue && (newValue == null || newValue.IsEmpty() || newValue.IsWhiteSpace()))
            {
                Unselect();

                model.RemoveOldValue(e.Model.Value);
                var first = model.Values.FirstOrDefault();
                if (first != null)
                {
                    first.IsSelected = true;
                    e.Model.Value = first.Value;
                }

                return;
            }
            // Without a reset value, null or whitespace input leaves the item unchanged because
            // the loop never runs.
            while (!newValue.IsNullOrWhiteSpace())
            {
                var value = newValue.Trim();
                if (Validate(value))
                {
                    // Edits write straight into the item and leave the selection as it is.
                    e.Model.Value = Normalize(value);
                    break;
                }
                switch (
                    Controller.MessageBox.Show(
                        model.ValidationErrorMessage,
                        model.ValidationErrorTitle, MessageBoxButtons.RetryCancel))
                {
                    case DialogResult.Cancel:
                        return;
                    case DialogResult.Retry:
                        newValue = ShowEditItemDialog(value);
                        break;
                    default:
                        throw new NotSupportedException();
                }
            }
        }

        public void HandleKeyPress(KeyEventArgs e)
        {
            // Selection by key goes through the same MultiPropertyValueSelected event as a click
            // rather than setting flags here.
            var value = KeyboardUtils.GetValueByKeyIndex(model.SortedValues, e.Key);
            if (value != null)
            {
                Events.OnMultiPropertyValueSelected(this, value);
                e.Handled = true;
            }

            // Escape closes without a result argument, which keeps it distinct from the true used
            // for a selection.
            if (e.Key == Key.Escape)
            {
                ClosePopup();
                e.Handled = true;
            }
        }
    }
}
