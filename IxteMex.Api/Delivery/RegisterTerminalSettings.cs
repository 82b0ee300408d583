/*
 * Adds a plugin menu button that lets an operator register the delivery terminal, either by a
 * numeric connection code looked up through ConnectionCodeService or by typing server URL, user
 * name and password. The menu action runs a confirmation, a permission check and a chooser, then
 * one of two input flows. A flow that completes clears all stored values, keeps only its own, and
 * raises TerminalRegisterSettingsChanged. Only the code flow writes the shared config service.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using IxteMex.Api.Data.View;
using IxteMex.Api.UI;
using Brarovo.Framework.Common;
using IxteMex.Localization.Resources;
using IxteMex.Api.Delivery.ConnectionCode;
using Brarovo.Common.Services.ConnectionCode;

namespace IxteMex.Api.Delivery
{
    internal class RegisterTerminalSettings : IDisposable
    {
        private const string ConnectionCodeServiceDomain = "id.connect.example";

        /// <summary>
        /// Fetched from the service factory on every access; no instance is cached here.
        /// </summary>
        private static IConfigService Config
        {
            get
            {
                return ServiceFactory.Instance.ConfigService;
            }
        }

        public string ServerUrl { get; private set; }

        public string UserName { get; private set; }

        public string UserPassword { get; private set; }

        private readonly IDisposable subscription;

        public string ConnectionCode { get; private set; }

        public event TerminalSettingsChangedEventHandler TerminalRegisterSettingsChanged;

        public RegisterTerminalSettings()
        {
            // The remotable action receives a view manager and receipt printer pair; only the view
            // manager is used.
            subscription = PluginContext.Operations.AddButtonToPluginsMenu(DeliveryLocalResources.RegisterDeliveryTerminal, new RemotingHelpers.RemotableAction<(IViewManager, IReceiptPrinter)>(x => ShowRegisterDeliveryTerminalPopup(x.Item1)));
        }

        /// <summary>
        /// &amp;&amp; binds tighter than ||, so this is true when a connection code is set, or when
        /// URL, user name and password are all non-empty; URL and name with no password and no code
        /// gives false.
        /// </summary>
        public bool Initialized()
        {
            return !ConnectionCode.IsNullOrEmpty()
                || !ServerUrl.IsNullOrEmpty() && !UserName.IsNullOrEmpty() && !UserPassword.IsNullOrEmpty();
        }

        private void ShowRegisterDeliveryTerminalPopup(IViewManager viewManager)
        {
            // An already registered terminal needs explicit confirmation; cancelling leaves all
            // settings unchanged.
            if (Config.TerminalRegistered)
            {
                if (!viewManager.ShowOkCancelPopup(DeliveryLocalResources.Delivery,
                    DeliveryLocalResources.DeliveryTerminalWasRegistered))
                {
                    return;
                }
            }
            var result = viewManager.ShowCheckPermissionPopup("F_SAP", false, null);
            // A null permission result ends the flow before the chooser is shown.
            if (result is null)
                return;
            var items = new List<string>
            {
                DeliveryLocalResources.ConnectionCode,
                DeliveryLocalResources.UserName + "/" + DeliveryLocalResources.UserPassword
            };
            var index = viewManager.ShowChooserPopup(DeliveryLocalResources.SelectTerminalRegistrationType, items, -1, ButtonWidth.ExtraLong, null);
            // The index follows the items list order: 0 is connection code, 1 is user name and
            // password; any other value matches no case and nothing happens.
            switch (index)
            {
                case 0:
                    ShowInputRegisterTerminalSettingsByCode(viewManager);
                    break;
                case 1:
                    ShowInputRegisterTerminalSettingsByPassword(viewManager);
                    break;
            }
        }

        private void ShowInputRegisterTerminalSettingsByPassword(IViewManager viewManager)
        {
            // Three dialogs in a row, the first prefilled with the configured server URL; a result
            // that is not a StringInputDialogResult at any step returns without touching stored
            // values.
            if (!(viewManager.ShowExtendedKeyboardDialog(DeliveryLocalResources.InputServerUrl, ServiceFactory.Instance.ConfigService.ServerUrl, false)
                is StringInputDialogResult serverResult))
            {
                return;
            }
            if (!(viewManager.ShowExtendedKeyboardDialog(DeliveryLocalResources.InputUserName, "", false)
                is StringInputDialogResult userNameResult))
            {
                return;
            }
            if (!(viewManager.ShowExtendedKeyboardDialog(DeliveryLocalResources.InputUserPassword, "", true, isPassword: true)
                is StringInputDialogResult userPasswordResult))
            {
                return;
            }
            // Values are assigned only after all three inputs succeed; Clean drops any earlier
            // connection code, so Initialized reflects this mode alone.
            Clean();
            ServerUrl = serverResult.Result;
            UserName = userNameResult.Result;
            UserPassword = userPasswordResult.Result;
            TerminalRegisterSettingsChanged?.Invoke();
        }

        private void ShowInputRegisterTerminalSettingsByCode(IViewManager viewManager)
        {
            if (!(viewManager.ShowInputDialog(DeliveryLocalResources.InputConnectionCode, InputDialogTypes.Number, null, null, null)
                is NumberInputDialogResult codeResult))
                return;

            var code = codeResult.Number.ToString();

            ConnectionCodeServiceFailReason failReason;
            var maybeTerminalInfo = ConnectionCodeService.GetTerminalInfo(code, out failReason);
            // Null terminal info means the lookup failed; the reason becomes a message that is
            // shown and logged, and no state changes.
            if (maybeTerminalInfo is null)
            {
                var errorMessage = GetConnectByCodeErrorMessage(failReason);
                viewManager.ShowOkPopup(DeliveryLocalResources.Delivery, errorMessage);
                PluginContext.Log.Error(errorMessage);
                return;
            }

            Clean();
            ConnectionCode = code;
            Config.TerminalId = maybeTerminalInfo.TerminalId;
            // The service-supplied URL is normalized with http as default scheme and http/https as
            // allowed schemes, then passed through Uri before being stored.
            Config.ServerUrl = new Uri(UriNormalizer.NormalizeUrl(maybeTerminalInfo.ServerUrl, Uri.UriSchemeHttp, new List<string> { Uri.UriSchemeHttp, Uri.UriSchemeHttps })).ToString();
            Config.TerminalWithConnectionCode = true;
            // Config is saved before the event fires, so handlers see the new terminal id and URL
            // already persisted.
            Config.Save();
            TerminalRegisterSettingsChanged?.Invoke();
        }

        /// <summary>
        /// None maps to null; the two service-side failures put the connection code service domain
        /// into their format strings, and any unlisted reason gets the generic unexpected-error
        /// text.
        /// </summary>
        private static string GetConnectByCodeErrorMessage(ConnectionCodeServiceFailReason error)
        {
            string maybeMessage;
            switch (error)
            {
                case ConnectionCodeServiceFailReason.None:
                    maybeMessage = null;
                    break;
                case ConnectionCodeServiceFailReason.CodeNotFound:
                    maybeMessage = DeliveryLocalResources.CodeNotFound;
                    break;
                case ConnectionCodeServiceFailReason.CodeWasUsed:
                    maybeMessage = DeliveryLocalResources.CodeWasUsed;
                    break;
                case ConnectionCodeServiceFailReason.InternalServiceError:
                    maybeMessage = string.Format(DeliveryLocalResources.InternalConnectionCodeServiceErrorFormat, ConnectionCodeServiceDomain);
                    break;
                case ConnectionCodeServiceFailReason.ServiceUnavailable:
                    maybeMessage = string.Format(DeliveryLocalResources.ConnectionCodeServiceUnavailableErrorFormat, ConnectionCodeServiceDomain);
                    break;
                default:
                    maybeMessage = DeliveryLocalResources.ConnectionCodeServiceUnexpectedError;
                    break;
            }
            return maybeMessage;
        }

        private void Clean()
        {
            ServerUrl = null;
            UserName = null;
            UserPassword = null;
            ConnectionCode = null;
        }

        public void Dispose()
        {
            subscription.Dispose();
        }

        public delegate void TerminalSettingsChangedEventHandler();
    }
}
