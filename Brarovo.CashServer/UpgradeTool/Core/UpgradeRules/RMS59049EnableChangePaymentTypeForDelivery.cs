/*
 * An action rule that switches on EnableChangePaymentTypeForDelivery in the cash server config and
 * saves it. It runs once per upgrade, after the entity rules.
 */
using System;

using log4net;

using Brarovo.CashServer.Services;
using Brarovo.CashServer.UpgradeTool.Core.UpgradeEngine;

namespace Brarovo.CashServer.UpgradeTool.Core.UpgradeRules
{
    /// <summary>
    /// Правило обновления интерфейса для включения возможности изменения типа оплаты для заказов на доставку
    /// </summary>
    internal sealed class RMS59049EnableChangePaymentTypeForDelivery : IActionUpgradeRule
    {
        #region Implementation of IUpgradeRule

        /// <inheritdoc/>
        public int Number => 77;

        /// <inheritdoc/>
        public void Execute(string homePath, string pluginsPath, ILog log)
        {
            try
            {
                var config = ServiceFactory.Instance.Config.CashServerConfig;

                // The config is saved only when the flag is off, so a repeated run leaves the file
                // untouched.
                if (!config.EnableChangePaymentTypeForDelivery)
                {
                    config.EnableChangePaymentTypeForDelivery = true;
                    config.Save();
                    log.Info(@"Value of enableChangePaymentTypeForDelivery key of config.xml changed to: true");
                }
            }
            catch (Exception ex)
            {
                // Only the message is logged and the exception is swallowed, so a failure here
                // stops neither the upgrade nor the later actions.
                log.Error(@"Error when changing enableChangePaymentTypeForDelivery key of config.xml: " + ex.Message);
            }
        }

        #endregion
    }
}
