namespace Brarovo.CashServer.Plugins.BindingValidation
{
    /// <summary>
    /// All three methods report failures through out error. The module id is nullable, so callers
    /// must handle null.
    /// </summary>
    internal interface IPeMetadataReader
    {
        /// <summary>
        /// Возвращает публичный ключ сборки.
        /// При ошибке описание возвращается в out error.
        /// </summary>
        byte[] GetAssemblyPublicKey(string dllPath, out string error);

        /// <summary>
        /// Проверяет strong-name подпись сборки.
        /// </summary>
        bool VerifyStrongNameSignature(string dllPath, out string error);

        /// <summary>
        /// Возвращает ModuleId, указанный в атрибуте плагина для заданного типа.
        /// </summary>
        int? GetPluginModuleIdAttribute(string dllPath, string typeName, out string error);
    }
}
