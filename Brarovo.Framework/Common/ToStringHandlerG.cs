namespace Brarovo.Framework.Common
{
    /// <summary>
    /// Метод преобразования в строку.
    /// </summary>
    /// <typeparam name="T">Тип исходного объекта.</typeparam>
    public delegate string ToStringHandler<T>(T obj);
}
