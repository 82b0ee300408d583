#region Usings

using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;

using Brarovo.Framework.Common;
using Brarovo.Framework.Common.CardProcessor;
using IxteMex.Common.MessageBox;
using IxteMex.Common.MVCFramework;
using IxteMex.Common.MVCFramework.ModelInterfaces;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Core.Interfaces;
using IxteMex.Localization.Resources;

#endregion

namespace IxteMex.Controllers
{
    /// <summary>
    /// Контроллер конфигурации считывателя карт
    /// </summary>
    public sealed class CardReaderConfigurationController : PopupController
    {
        #region Fields

        /// <summary>
        /// Модель конфигурации считывателя карт
        /// </summary>
        private readonly ICardReaderConfigurationModel model;

        /// <summary>
        /// Флаг, что считывание карты закончилось
        /// </summary>
        private bool cardHandled;

        /// <summary>
        /// Флаг, что идет считывание данных с карты
        /// </summary>
        private bool cardSliding;

        #endregion

        #region Constructors

        /// <summary>
        /// Создает котроллер для модели конфигурации считывателя карт
        /// </summary>
        /// <param name="model">Модель конфигурации считывателя карт</param>
        /// <param name="popup">Всплывающая область</param>
        public CardReaderConfigurationController(ICardReaderConfigurationModel model, IPopup popup) : base(popup)
        {
            // The interval is the configured card reader timeout; with AutoReset off it fires once
            // per swipe, measured from the first key-up of that swipe.
            timer = new Timer(Controller.Services.Config.CardReaderConfig.Timeout);
            this.model = model;
            timer.Elapsed += timer_Elapsed;
            timer.AutoReset = false;
            Events.SaveCardReaderConfiguration += Events_SaveCardReaderConfiguration;
            ComponentDispatcher.ThreadPreprocessMessage += ComponentDispatcher_ThreadPreprocessMessage;
        }

        #endregion

        #region Event handlers and helpers

        /// <summary>
        /// Таймер, определяющий, что конец карты встречен
        /// </summary>
        private readonly Timer timer;

        /// <summary>
        /// Он сохраняет данные конфигурации и закрывает всплывающую область
        /// </summary>
        private void Events_SaveCardReaderConfiguration(object sender, RoutedEventArgs e)
        {
            // On an invalid model the popup closes with Cancel and nothing is written to the saved
            // configuration.
            if (model.IsValidConfig)
            {
                Controller.Services.Config.CardReaderConfig.IsPOSCardReader = model.IsPOSCardReader;
                Controller.Services.Config.CardReaderConfig.IsUnicode = model.IsUnicode.GetValueOrDefault();

                CollectionHelper.Set(Controller.Services.Config.CardReaderConfig.CardReaderPrefix,
                    model.CardReaderPrefix);
                CollectionHelper.Set(Controller.Services.Config.CardReaderConfig.CardReaderSuffix,
                    model.CardReaderSuffix);

                Controller.Services.Config.CardReaderConfig.ServiceObjectName = model.SelectedPOSDeviceName;
                Controller.Services.Config.CardReaderConfig.Configured = true;

                // All fields, including Configured, are set before Save so the stored
                // configuration is complete; the popup closes only after saving.
                Controller.Services.Config.CardReaderConfig.Save();
                ClosePopup(DialogResult.Ok);
            }
            else
            {
                ClosePopup(DialogResult.Cancel);
                Controller.MessageBox.ShowError(CommonLocalResources.CardReaderNotConfiguredError);
            }
        }

        /// <summary>
        /// Хээндлер сообщений
        /// </summary>
        /// <param name="msg">Сообщение</param>
        /// <param name="handled">Признак, что сообщение обработано</param>
        private void ComponentDispatcher_ThreadPreprocessMessage(ref MSG msg, ref bool handled)
        {
            // Keyboard hook for learning prefix and suffix from a test swipe; it sees every thread
            // message but only records key-up codes, and leaves handled untouched so keys still
            // reach the window.
            if (model.IsPOSCardReader)
            {
                return;
            }
            // Если мы еще не определились с unicode, то запретить обработку данных с карты до тех пор, пока unicode не определился.
            if (model.IsUnicode == null)
            {
                return;
            }

            // Если тип сообщения не KEYUP (257), то просто выйти.
            if (msg.message != 257 || cardHandled)
            {
                return;
            }

            // The first key-up of a swipe clears the previous prefix, suffix and symbols and
            // starts the timer, so every swipe is learned from scratch.
            if (!cardSliding)
            {
                cardSliding = true;
                model.InfoText = LoginPageLocalResources.CardSlidingStarted;
                model.CardReaderPrefix.Clear();
                model.CardReaderSuffix.Clear();
                model.Symbols.Clear();
                timer.Start();
            }

            // Если мы встретили конец карты, то исключить последние Enter из считанного коренжа.
            if ((int)msg.wParam == KeyInterop.VirtualKeyFromKey(Key.Return) && model.Symbols.Count > 2)
            {
                // Once cardHandled is set, further key-ups are ignored until the timer has run and
                // reset it.
                cardHandled = true;
                return;
            }
			model.Symbols.Add((int)msg.wParam);
        }

        /// <summary>
        /// Определяет, когда был считан полная карта
        /// </summary>
        private void timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (!UiDispatcher.CheckAccess())
            {
                UiDispatcher.Execute(() => timer_Elapsed(sender, e));
                return;
            }

            cardSliding = false;
            // Если произошел timeout, а конец карты не был встречен или ничего не считалось.
            if (!cardHandled || model.Symbols.Count < 3)
            {
                model.Symbols.Clear();
                UpdateText();
                cardHandled = false;
                return;
            }

            // Довольно неестественное считывание буквенных и символьных кодов, т.к. невозможно связать символьные коды с префиксом и суффиксом.
            bool isIdSlidingStarted = false;
            model.CardReaderPrefix.Clear();
            model.CardReaderSuffix.Clear();
            // Digits, '=' and '»' are treated as card data. Only the last non-data code before the
            // first data code is kept as the prefix, and every non-data code after data starts
            // goes to the suffix. Example: codes A, B, 1, 2, C give prefix [B] and suffix [C].
            foreach (int symbol in model.Symbols)
            {
                char c = (char) symbol;
                bool isIdSymbol = Char.IsDigit(c) || c == '=' || c == '»';
                if (isIdSymbol)
                {
                    isIdSlidingStarted = true;
                }
                else
                {
                    if (isIdSlidingStarted)
                    {
                        model.CardReaderSuffix.Add(symbol);    
                    }
                    else
                    {
                        model.CardReaderPrefix.Clear();
                        model.CardReaderPrefix.Add(symbol);
                    }
                }
            }
            UpdateText();
            cardHandled = false;
        }

        /// <summary>
        /// Исполнитель изменения текста
        /// </summary>
        private void UpdateText()
        {
            if (!UiDispatcher.CheckAccess())
            {
                UiDispatcher.Execute(UpdateText);
                return;
            }

            // More than two remaining symbols means recognized; the failed-timeout branch clears
            // the list first, so it always shows the error text.
            model.InfoText = model.Symbols.Count > 2
                ? LoginPageLocalResources.CardRecognized
                : LoginPageLocalResources.ErrorInCardRecognition;
        }

        #endregion

        #region Overrides of Controller

        protected override void DisposeCore()
        {
            // Unhooks the static ComponentDispatcher handler so the disposed controller stops
            // receiving keyboard messages.
            base.DisposeCore();
            timer.Elapsed -= timer_Elapsed;
            timer.Dispose();
            ComponentDispatcher.ThreadPreprocessMessage -= ComponentDispatcher_ThreadPreprocessMessage;
        }

        #endregion
    }
}
