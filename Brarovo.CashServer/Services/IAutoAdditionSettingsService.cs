/*
 * Provides auto-addition settings through a single method that returns them as
 * IAutoAdditionSettings.
 */
using Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.Services
{
    public interface IAutoAdditionSettingsService
    {
        /// <summary>
        /// Получить настройки автодобавления.
        /// </summary>
        IAutoAdditionSettings TryGetAdditionSettings();
    }
}
