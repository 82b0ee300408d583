namespace Brarovo.Common.Localization
{
    /// <summary>
    /// Объекты, реализующие данный интерфейс, предоставляют информацию для локализации своего короткого наименования.
    /// </summary>
    public interface ILocalizableShortName
    {
        /// <summary>
        /// Возвращает id ключа локализации короткого наименования.
        /// </summary>
        string ShortNameResId { get; }
    }
}
