namespace IxteMex.Controllers.Interfaces.Settings
{
    /// <summary>
    /// Контроллер шага мастера настроек с выбором интервала времени.
    /// </summary>
    public interface ITimeIntervalStepController : IStepController
    {
    }
}
