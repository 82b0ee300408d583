namespace IxteMex.Controllers.Interfaces
{
    /// <summary>
    /// Контроллер системных операций с рабочим местом.
    /// </summary>
    public interface ISystemOperationsController
    {
        /// <summary>
        /// Попытаться выключить рабочее место.
        /// </summary>
        /// <returns>Начат ли процесс выключения.</returns>
        bool TryShutdownTerminal();
    }
}
