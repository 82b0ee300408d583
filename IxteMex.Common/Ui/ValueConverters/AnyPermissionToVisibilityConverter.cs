using Brarovo.Data;

namespace IxteMex.Common.Ui.ValueConverters
{
    /// <summary>
    /// Конвертер, возвращает Visibility.Visible при условии наличия общих элементов
    /// в коллекциях Parameter и Value
    /// </summary>
    internal sealed class AnyPermissionToVisibilityConverter : PermissionsToVisibilityConverterBase
    {
        /// <summary>
        /// One stateless instance is kept per converter and reused for every conversion.
        /// </summary>
        private readonly AnyPermissionToBoolConverter converter = new AnyPermissionToBoolConverter();

        /// <summary>
        /// Any-of semantics: visible when at least one checked permission has been granted.
        /// </summary>
        protected override PermissionsToBoolConverterBase PermissionsToBoolConverter => converter;
    }
}
