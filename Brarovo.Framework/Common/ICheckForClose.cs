namespace Brarovo.Framework.Common
{
    /// <summary>
    /// Позволяет отследить закрытие окна пользователем и применить свою проверку.
    /// </summary>
    public interface ICheckForClose
    {
        /// <summary>
        /// Выполняет проверку: будет ли закрыто окно. Например: при наличии изменений в данных
        /// окна можно выводить соответствующую информацию с вопросом о закрытии.
        /// </summary>
        /// <returns>True - можно закрывать.</returns>
        bool CheckForClose();
    }
}
