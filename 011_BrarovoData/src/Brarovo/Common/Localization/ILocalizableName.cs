namespace Brarovo.Common.Localization
{
    /// <summary>
    /// Объекты, реализующие данный интерфейс, предоставляют информацию для локализации своего наименования.
    /// </summary>
    public interface ILocalizableName
    {
        /// <summary>
        /// Возвращает id ключа локализации наименования.
        /// </summary>
        string NameResId { get; }
    }
}
