/*
 * Extension that turns a cash server setup status into display text. Most statuses map to fixed
 * localized resource strings. A license wait shows the live connection error instead, and any
 * status not listed yields an empty string.
 */
using IxteMex.Localization.Resources;

namespace Brarovo.CashServer.Services.Core
{
    /// <summary>
    /// Хэлпер для получения описаний статуса при первоначальной настройке кассового сервера
    /// </summary>
    public static class CashServerSetupStatusStatusHelper
    {
        /// <summary>
        /// Получить текстовое описание статуса
        /// </summary>
        public static string GetTextDescription(this CashServerSetupStatus status)
        {
            switch (status)
            {
                case CashServerSetupStatus.NoTablesDefined:
                    return CommonLocalResources.NoTablesDefined;

                case CashServerSetupStatus.CashRegisterAccountNotDefined:
                    return CommonLocalResources.CashRegisterAccountNotDefined;

                case CashServerSetupStatus.DefaultTableNotDefined:
                    return CommonLocalResources.DefaultTableNotDefined;

                case CashServerSetupStatus.GroupNotDefine:
                    return CommonLocalResources.GroupNotDefine;

                case CashServerSetupStatus.LocalDataProcessing:
                    return CommonLocalResources.CashServerStartup_LocalDataProcessing;

                case CashServerSetupStatus.WaitingForLicense:
                    // The text is read from RmsConnection.ConnectionError on the ServiceFactory
                    // singleton, so it follows the current connection state and needs that
                    // instance to exist.
                    return ServiceFactory.Instance.RmsConnection.ConnectionError;

                case CashServerSetupStatus.TerminalNotRegistered:
                    return CommonLocalResources.TerminalNotRegistered;

                case CashServerSetupStatus.ServerVersionMismatch:
                    // Taken from CommonUILocalResources rather than from CommonLocalResources like
                    // the other cases.
                    return IxteMex.Localization.Resources.CommonUILocalResources.WrongVersion;

                // Statuses without a case here return an empty string instead of throwing.
                default:
                    return string.Empty;
            }
        }
    }
}
