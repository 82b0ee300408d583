/*
 * Serves plugin UI requests through the cash desk's view manager. Each dialog method first checks
 * that the instance is neither disposed nor in background mode, then validates its arguments. It
 * then runs the popup on the UI thread through UiDispatcher.Execute and converts the answer to the
 * plugin API's types. The message-box methods share the generic Show helper, which does the same
 * checks and passes the controller's message box to a delegate. Background mode is fixed at
 * construction: a manager created with a null progress callback rejects every popup, and its
 * ChangeProgressBarMessage calls do nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using Brarovo.CashServer.Services.Api;
using IxteMex.Api.Data.View;
using IxteMex.Api.Extensions;
using IxteMex.Api.UI;
using Brarovo.Framework.Common;
using IxteMex.Common.ExtendedKeyboardFormatting;
using IxteMex.Common.MessageBox;
using IxteMex.Common.MVCFramework;
using IxteMex.Common.MVCFramework.ModelInterfaces;
using IxteMex.Controllers.Core;

namespace IxteMex.Api.V7Preview7
{
    internal sealed partial class PluginViewManager : DisconnectableMarshalByRefObject, IViewManager
    {
        /// <summary>
        /// Set only in the constructors and never changed afterwards.
        /// </summary>
        private bool IsBackground { get; }

        /// <summary>
        /// The factory uses the private constructor, which assigns no progress callback but still
        /// allows popups.
        /// </summary>
        [Obsolete("Оставлено ради API оборудовния. Исправить в RMS-49151 и RMS-49136")]
        public static PluginViewManager CreateInObsoleteWay()
        {
            return new PluginViewManager();
        }

        private PluginViewManager()
        {
            IsBackground = false;
        }

        /// <summary>
        /// A null callback marks the instance as a background operation. Any non-null callback
        /// allows popups and receives the progress text.
        /// </summary>
        public PluginViewManager(Action<string> changeProgressBarMessage)
        {
            this.changeProgressBarMessage = changeProgressBarMessage;
            IsBackground = (changeProgressBarMessage == null);
        }

        private void CheckNotDisposed()
        {
            if (Disposed)
            {
                throw new ObjectDisposedException(nameof(PluginViewManager));
            }
        }

        private void CheckNotBackground()
        {
            if (IsBackground)
            {
                throw new InvalidOperationException("It is background operation.");
            }
        }

        IInputDialogResult IViewManager.ShowInputDialog(string title, InputDialogTypes type, int? initialValue)
        {
            CheckNotDisposed();
            CheckNotBackground();
            // Only Card, Number and Quantity pass this check; any other type throws before the UI
            // is touched.
            if (type.NotIn(InputDialogTypes.Card, InputDialogTypes.Number, InputDialogTypes.Quantity))
            {
                throw new ArgumentOutOfRangeException(nameof(type), type, "Type must be InputDialogTypes.Card or InputDialogTypes.Number");
            }
            // The popup's raw result is converted into the V7Preview7 result type.
            var resultOfShowingInputDialog = UiDispatcher.Execute(() => Controller.ViewManager.ShowChangerPopup(title, type, null, null, null, initialValue));
            return ConvertToV7Preview7InputResult(resultOfShowingInputDialog);
        }
        
        int IViewManager.ShowChooserPopup(string title, IList<string> input, int selectedItemindex, ButtonWidth buttonWidth)
        {
            CheckNotDisposed();
            CheckNotBackground();
            if (input == null)
            {
                throw new ArgumentNullException(nameof(input));
            }
            if (input.Count == 0)
            {
                return -1;
            }
            // An out-of-range index means nothing is preselected; for example, index 5 with three
            // items gives null.
            string selectedItem = (selectedItemindex >= 0 && selectedItemindex < input.Count) ? input[selectedItemindex] : null;
            string result = UiDispatcher.Execute(
                () => Controller.ViewManager.ShowPluginChooserPopup(input, title, selectedItem, (int)buttonWidth));
            // The chosen string is mapped back with IndexOf, so duplicates resolve to the first
            // match: with ["A","B","A"], picking either "A" returns 0. Cancelling yields null and
            // therefore -1, the same value as empty input.
            return result == null ? -1 : input.IndexOf(result);
        }

        IReadOnlyCollection<int> IViewManager.ShowQuantityChangerPopup(
            string title,
            string text,
            int minimalQuantity,
            int maximalQuantity,
            IReadOnlyCollection<(string Item1, int InitialQuantity, int MinimalQuantity, int MaximalQuantity)> items)
        {
            CheckNotDisposed();
            CheckNotBackground();
            // The title is required and the text is optional; both are limited to 255 characters.
            if (string.IsNullOrWhiteSpace(title))
            {
                throw new ArgumentOutOfRangeException(nameof(title), title, "Title cannot be null or empty.");
            }
            if (title.Length > 255)
            {
                throw new ArgumentOutOfRangeException(nameof(title), title, string.Format("Title length must be less or equal to {0}.", 255));
            }
            if (text != null && text.Length > 255)
            {
                throw new ArgumentOutOfRangeException(nameof(text), text, string.Format("Text length must be less or equal to {0}.", 255));
            }
            // The overall bounds must each lie in 0..1000 with minimum ≤ maximum: 0 and 1000 pass,
            // while 5 and 3 throw.
            if (minimalQuantity < 0 || minimalQuantity > 1000)
            {
                throw new ArgumentOutOfRangeException(nameof(minimalQuantity), minimalQuantity, string.Format("Minimal quantity value must be >= 0 and <= {0}.", 1000));
            }
            if (maximalQuantity < 0 || maximalQuantity > 1000)
            {
                throw new ArgumentOutOfRangeException(nameof(maximalQuantity), maximalQuantity, string.Format("Maximal quantity value must be >= 0 and <= {0}.", 1000));
            }
            if (minimalQuantity > maximalQuantity)
            {
                throw new ArgumentOutOfRangeException(nameof(minimalQuantity), minimalQuantity, string.Format("Minimal quantity value must be <= {0}.", maximalQuantity));
            }
            if (items == null)
            {
                throw new ArgumentNullException(nameof(items));
            }
            // An empty item list returns null without showing anything, unlike the chooser, which
            // returns -1.
            if (items.Count == 0)
            {
                return null;
            }
            // Each item's own bounds (Item3 and Item4) must lie in 0..maximalQuantity and satisfy
            // Item3 ≤ Item4. The initial quantity is passed on without checks. For example, with
            // maximalQuantity 10, an item with bounds 3 and 12 throws on its maximum.
            foreach (var item in items)
            {
                if (string.IsNullOrWhiteSpace(item.Item1))
                {
                    throw new ArgumentOutOfRangeException(nameof(items), item.Item1, "Item name cannot be null or empty.");
                }
                if (item.Item1.Length > 255)
                {
                    throw new ArgumentOutOfRangeException(nameof(items), item.Item1, string.Format("Item name length must be less or equal to {0}.", 255));
                }
                if (item.Item3 < 0 || item.Item3 > maximalQuantity)
                {
                    throw new ArgumentOutOfRangeException(nameof(items), item.Item3, string.Format("Minimal quantity value of item '{0}' must be >= 0 and <= {1}.", item.Item1, maximalQuantity));
                }
                if (item.Item4 < 0 || item.Item4 > maximalQuantity)
                {
                    throw new ArgumentOutOfRangeException(nameof(items), item.Item4, string.Format("Maximal quantity value of item '{0}' must be >= 0 and <= {1}.", item.Item1, maximalQuantity));
                }
                if (item.Item3 > item.Item4)
                {
                    throw new ArgumentOutOfRangeException(nameof(items), item.Item3, string.Format("Minimal quantity value of item '{0}' must be <= {1}.", item.Item1, item.Item4));
                }
            }
            // The items go to the popup unchanged, and the collection it returns is passed
            // straight back to the caller.
            return UiDispatcher.Execute(
                () => Controller.ViewManager.ShowPluginQuantityChangerPopup(
                    title,
                    text,
                    minimalQuantity,
                    maximalQuantity,
                    items));
        }

        IInputDialogResult IViewManager.ShowExtendedInputDialog(string title, string hint, ExtendedInputDialogSettings settings)
        {
            CheckNotDisposed();
            CheckNotBackground();
            if (settings == null)
            {
                throw new ArgumentNullException(nameof(settings));
            }
            // Each enabled tab maps its input type to its tab title. The keys are distinct, so Add
            // cannot meet a duplicate.
            var inputTypeHints = new Dictionary<InputTypes, string>();
            if (settings.EnableNumericString)
            {
                inputTypeHints.Add(InputTypes.NumericString, settings.TabTitleNumericString);
            }
            if (settings.EnableBarcode)
            {
                inputTypeHints.Add(InputTypes.BarCode, settings.TabTitleBarcode);
            }
            if (settings.EnablePhone)
            {
                inputTypeHints.Add(InputTypes.Phone, settings.TabTitlePhone);
            }
            // If any tab is enabled, the card slider is passed as a flag to the extended popup. If
            // the card slider is the only option, the plain card input dialog is used instead. If
            // nothing is enabled, the method throws.
            if (inputTypeHints.Count != 0)
            {
                var resultOfShowingExtendedInputDialog =      
                    UiDispatcher.Execute(
                        () => Controller.ViewManager.ShowExtendedNumericInputPopup(
                            title,
                            hint,
                            inputTypeHints,
                            settings.EnableCardSlider));
                return ConvertToV7Preview7InputResult(resultOfShowingExtendedInputDialog);
            }
            if (settings.EnableCardSlider)
            {
                // The call goes through the interface because ShowInputDialog is implemented
                // explicitly; it repeats the disposal and background checks.
                return ((IViewManager)this).ShowInputDialog(title, InputDialogTypes.Card, null);
            }
            throw new ArgumentOutOfRangeException(nameof(settings), settings, "Some input types must be selected.");
        }

        public void ShowOkPopup(string title, string message)
        {
            Show(mb => mb.ShowOk(message, title));
        }

        public void ShowClosePopup(string title, string message)
        {
            Show(mb => mb.Show(message, title, MessageBoxButtons.Close));
        }

        public void ShowErrorPopup(string message)
        {
            Show(mb => mb.ShowError(message));
        }

        public bool ShowYesNoPopup(string title, string message)
        {
            return Show(mb => mb.ShowYesNo(message, title));
        }

        public bool ShowOkCancelPopup(string title, string message)
        {
            // Only OK gives true; any other result gives false.
            return Show(mb => mb.Show(message, title, MessageBoxButtons.OkCancel)) == DialogResult.OK;
        }

        public bool ShowRetryCancelPopup(string title, string message)
        {
            // Only Retry gives true; any other result gives false.
            return Show(mb => mb.Show(message, title, MessageBoxButtons.RetryCancel)) == DialogResult.Retry;
        }

        public bool? ShowYesNoCancelPopup(string title, string message)
        {
            // Yes maps to true and No to false; Cancel or any other result maps to null.
            switch (Show(mb => mb.Show(message, title, MessageBoxButtons.YesNoCancel)))
            {
                case DialogResult.Yes: return true;
                case DialogResult.No: return false;
                default: return null;
            }
        }

        public bool? ShowRetryIgnoreCancelPopup(string title, string message)
        {
            // Retry maps to true and Ignore to false; Cancel or any other result maps to null.
            switch (Show(mb => mb.Show(message, title, MessageBoxButtons.RetryIgnoreCancel)))
            {
                case DialogResult.Retry: return true;
                case DialogResult.Ignore: return false;
                default: return null;
            }
        }

        public string ShowKeyboard(string title, string initialText = "", bool isMultiline = true, int maxLength = Int32.MaxValue, bool capitalize = false, bool isPassword = false)
        {
            // The message box takes isMultiline before initialText, so the arguments are reordered
            // here.
            return Show(mb => mb.ShowKeyboard(title, isMultiline, initialText, maxLength, capitalize, isPassword));
        }

        public IInputDialogResult ShowExtendedKeyboardDialog(string title, string initialText = "", bool isMultiline = true, int maxLength = Int32.MaxValue, bool capitalize = false, bool isPassword = false, bool enableCardSlider = false, bool enableBarcode = false)
        {
           // Same argument order as ShowKeyboard, plus the card-slider and barcode flags; the
           // result is converted to the API's input result type.
           return ConvertToV7Preview7InputResult(Show(mb => mb.ShowExtendedKeyboardDialog(title, isMultiline, initialText, maxLength, capitalize, isPassword, enableCardSlider, enableBarcode)));
        }
        
        public void ChangeProgressBarMessage(string message)
        {
            // The null check comes before the disposal check, so a null message throws
            // ArgumentNullException even on a disposed instance. There is no background check, but
            // a background instance has no callback, so its messages are dropped.
            if (message == null)
            {
                throw new ArgumentNullException(nameof(message));
            }
            CheckNotDisposed();
            changeProgressBarMessage?.Invoke(message);
        }
        
        /// <summary>
        /// Checks disposal and then background mode before running the delegate on the UI thread
        /// with the controller's message box.
        /// </summary>
        private TResult Show<TResult>(Func<IMessageBox, TResult> func)
        {
            CheckNotDisposed();
            CheckNotBackground();
            return UiDispatcher.Execute(() => func(((IViewManagerBase)Controller.ViewManager).MessageBox));
        }

        private void Show(Action<IMessageBox> action)
        {
            // The action is wrapped in a function that returns Unit.Default, so popups with no
            // result use the same generic path.
            Show(mb =>
            {
                action(mb);
                return Unit.Default;
            });
        }
    }
}
