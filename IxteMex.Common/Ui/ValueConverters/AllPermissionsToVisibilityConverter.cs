using Brarovo.Data;

namespace IxteMex.Common.Ui.ValueConverters
{
    /// <summary>
    /// Конвертер, возвращает Visibility.Visible при условии, что коллекция
    /// Parameter является подмножеством Value
    /// </summary>
    internal sealed class AllPermissionsToVisibilityConverter : PermissionsToVisibilityConverterBase
    {
        /// <summary>
        /// One stateless instance is kept per converter and reused for every conversion.
        /// </summary>
        private readonly AllPermissionsToBoolConverter converter = new AllPermissionsToBoolConverter();

        /// <summary>
        /// All-of semantics: visible only when every checked permission has been granted.
        /// </summary>
        protected override PermissionsToBoolConverterBase PermissionsToBoolConverter => converter;
    }
}
