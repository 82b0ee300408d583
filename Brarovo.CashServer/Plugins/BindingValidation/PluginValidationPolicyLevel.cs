namespace Brarovo.CashServer.Plugins.BindingValidation
{
    /// <summary>
    /// Уровень реакции сервера на нарушения, обнаруженные при проверке плагинов.
    /// </summary>
    public enum PluginValidationPolicyLevel
    {
        /// <summary>
        /// None is zero and therefore the default when unset.
        /// </summary>
        None,

        LogOnly,

        Notification,

        Strict
    }
}
