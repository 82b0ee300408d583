namespace Brarovo.Data
{
    /// <summary>
    /// Интерфейс описывает сущности имеющие названия.
    /// </summary>
    public interface INamed
    {
        /// <summary>
        /// Локализованное название.
        /// </summary>
        string NameLocal { get; set; }
    }
}
