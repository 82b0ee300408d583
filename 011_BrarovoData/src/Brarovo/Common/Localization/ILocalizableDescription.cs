namespace Brarovo.Common.Localization
{
    /// <summary>
    /// Объекты, реализующие данный интерфейс, предоставляют информацию для локализации своего описания.
    /// </summary>
    public interface ILocalizableDescription
    {
        /// <summary>
        /// Возвращает id ключа локализации описания.
        /// </summary>
        string DescriptionResId { get; }
    }
}
