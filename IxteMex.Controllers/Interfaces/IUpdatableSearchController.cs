namespace IxteMex.Controllers.Interfaces
{
    /// <summary>
    /// Контроллер обновляемого поиска.
    /// </summary>
    public interface IUpdatableSearchController
    {
        /// <summary>
        /// Обновить экран поиска.
        /// </summary>
        void Update();
    }
}
