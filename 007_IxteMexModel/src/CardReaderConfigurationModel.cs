/*
 * Holds the editable card reader settings for a login-page configuration screen and decides
 * whether they form a usable setup. The constructor seeds the state from an ICardReaderConfig and
 * fills the device list from the installed magnetic stripe readers. InfoText is shared state
 * written from three places: the constructor, the POS-mode change callback and the Unicode change
 * callback. IsValidConfig applies one of two rules, chosen by IsPOSCardReader.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Microsoft.PointOfService;
using Brarovo.Framework;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.CardProcessor;
using Brarovo.Framework.POS;
using IxteMex.Common.MVCFramework;
using IxteMex.Common.MVCFramework.ModelInterfaces;
using IxteMex.Localization.Resources;

namespace IxteMex.Model {
    internal sealed class CardReaderConfigurationModel : ModelBase<CardReaderConfigurationModel>, ICardReaderConfigurationModel {

        /// <summary>
        /// Prefix and suffix start from the stored configuration, and callers edit them through the
        /// IList properties.
        /// </summary>
        private readonly List<int> cardReaderPrefix = new List<int>();
        private readonly List<int> cardReaderSuffix = new List<int>();
        /// <summary>
        /// Starts empty and is filled only through the Symbols property; IsValidConfig counts its
        /// entries.
        /// </summary>
        private readonly List<int> symbols = new List<int>();
        /// <summary>
        /// Entry 0 is always the empty string, which stands for no device; the service object names
        /// follow.
        /// </summary>
        private readonly List<string> posItems = new List<string>();

        public static readonly DependencyProperty InfoTextProperty =
            Register<string>(o => o.InfoText);
        public string InfoText {
            get { return (string)GetValue(InfoTextProperty); }
            set { SetValue(InfoTextProperty, value); }
        }

        public static readonly DependencyProperty IsUnicodeProperty =
            Register<bool?>(o => o.IsUnicode, IsUnicodeChanged_UpdateCache);

        private static void IsUnicodeChanged_UpdateCache(CardReaderConfigurationModel self, DpChangedEventArgs<bool?> e) {
            self.IsUnicodeChanged(e);
        }

        public bool? IsUnicode {
            get { return (bool?)GetValue(IsUnicodeProperty); }
            set { SetValue(IsUnicodeProperty, value); }
        }

        public static readonly DependencyProperty IsPOSCardReaderProperty = Register<bool>(
            o => o.IsPOSCardReader, IsPOSCardReaderChanged_UpdateCache);

        private static void IsPOSCardReaderChanged_UpdateCache(CardReaderConfigurationModel self, DpChangedEventArgs<bool> e) {
            self.IsPOSCardReaderChanged();
        }

        public bool IsPOSCardReader {
            get { return (bool)GetValue(IsPOSCardReaderProperty); }
            set {
                SetValue(IsPOSCardReaderProperty, value);
            }
        }

        public static readonly DependencyProperty SelectedPOSDeviceNameProperty = Register<string>(
            o => o.SelectedPOSDeviceName);

        public string SelectedPOSDeviceName {
            get { return (string)GetValue(SelectedPOSDeviceNameProperty); }
            set {
                SetValue(SelectedPOSDeviceNameProperty, value);
            }
        }

        public CardReaderConfigurationModel(ICardReaderConfig cardReaderConfig) {
            // An unconfigured reader always starts in non-POS mode, whatever the stored flag says.
            IsPOSCardReader = cardReaderConfig.Configured && cardReaderConfig.IsPOSCardReader;
            // Null marks the encoding as not chosen yet, which keeps IsValidConfig false in
            // non-POS mode.
            IsUnicode = cardReaderConfig.Configured ? cardReaderConfig.IsUnicode : (bool?)null;
            cardReaderPrefix.Set(cardReaderConfig.CardReaderPrefix);
            cardReaderSuffix.Set(cardReaderConfig.CardReaderSuffix);
            posItems.Add(string.Empty);
            posItems.AddRange(TryGetDeviceInfo());
            // A missing name becomes the empty string so that it matches the blank entry at the
            // head of PosItems.
            SelectedPOSDeviceName = cardReaderConfig.ServiceObjectName ?? string.Empty;
            // Runs after both flags are set, so InfoText reflects their final values whatever the
            // change callbacks wrote earlier.
            UpdateText();
        }

        /// <summary>
        /// On an exception it logs the error and yields no names, so the list holds only the blank
        /// entry.
        /// </summary>
        private IEnumerable<string> TryGetDeviceInfo() {
            try {
                return POSWraper.MsrDevices().OfType<DeviceInfo>().Select(d => d.ServiceObjectName);
            } catch (Exception e) {
                Log.Error(e);
                return Enumerable.Empty<string>();
            }
        }

        public IList<string> PosItems {
            get { return posItems; }
        }

        public IList<int> CardReaderPrefix {
            get { return cardReaderPrefix; }
        }

        public IList<int> CardReaderSuffix {
            get { return cardReaderSuffix; }
        }

        public IList<int> Symbols {
            get { return symbols; }
        }
        
        private void IsPOSCardReaderChanged() {
            UpdateText();
        }

        private void UpdateText() {
            // The prompt appears only in non-POS mode once the encoding is chosen; for example,
            // IsPOSCardReader false with IsUnicode true shows it, and IsUnicode null clears it.
            InfoText = !IsPOSCardReader && IsUnicode != null ? LoginPageLocalResources.SlideCardToRecognize : string.Empty;
        }

        public bool IsValidConfig {
            // POS mode needs a non-empty device name. Otherwise the encoding must be chosen and
            // Symbols must hold at least three entries, so two symbols still give false.
            get { return IsPOSCardReader ? !SelectedPOSDeviceName.IsNullOrEmpty() : IsUnicode != null && Symbols.Count > 2; }
        }

        private void IsUnicodeChanged(DpChangedEventArgs<bool?> e) {
            // Looks only at the new Unicode value, not at IsPOSCardReader, and clears the text to
            // null rather than to the empty string.
            InfoText = e.NewValue != null ? LoginPageLocalResources.SlideCardToRecognize : null;
        }
    }
}
