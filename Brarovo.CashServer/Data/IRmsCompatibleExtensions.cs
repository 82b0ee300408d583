namespace Brarovo.CashServer.Data
{
    public static class IRmsCompatibleExtensions
    {
        /// <summary>
        /// Преобразует объект <see cref="source"/> из серверного формата в клиентский.
        /// Если <see cref="source"/> is null, возвращает null.
        /// </summary>
        /// <typeparam name="T">Тип, в формат которого надо преобразовать объект</typeparam>
        /// <param name="source">Объект, который надо преобразовать</param>
        /// <returns>
        /// Если <see cref="source"/> is null, то возвращает null. Иначе - результат <see cref="IRmsCompatible{T}.ConvertTo"/>.
        /// </returns>
        public static T NullSafeConvertTo<T>(this IRmsCompatible<T> source)
        {
            // For a reference type T this returns null; for a value type T it returns that type's
            // default value, not null.
            return source != null ? source.ConvertTo() : default(T);
        }

        /// <summary>
        /// Создает сущность кассового сервера с помощью общих полей объекта <see cref="ServerEntity.Id"/>, <see cref="ServerEntity.Revision"/> и <see cref="ServerEntity.Deleted"/>.
        /// </summary>
        /// <typeparam name="T">Тип создаваемой сущности.</typeparam>
        /// <param name="source">Источник, из которого копируются значения свойств <see cref="ServerEntity.Id"/>, <see cref="ServerEntity.Revision"/> и <see cref="ServerEntity.Deleted"/>.</param>
        public static T CreatePersistedEntityWithCommonFields<T>(this ServerEntity source) where T: Brarovo.Framework.Data.PersistedEntity, new()
        {
            // Only Id, Revision and Deleted are copied; every other property of the new entity
            // keeps its default value from the parameterless constructor.
            var result = new T {Id = source.Id, Revision = source.Revision, Deleted = source.Deleted};
            return result;
        }
    }
}
