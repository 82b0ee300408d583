namespace Brarovo.CashServer.Plugins {
    /// <summary>
    /// Helper functions for extending <see cref="PluginEnvironment"/> enum.
    /// </summary>
    public static class PluginEnvironmentHelper {
        /// <summary>
        /// Determine whether cash server exists.
        /// </summary>
        public static bool IsCashServerExists(this PluginEnvironment environment) {
            // All bits of the flag must be set; a value holding only some of them returns false.
            return (environment & PluginEnvironment.CashServerExists) == PluginEnvironment.CashServerExists;
        }

        /// <summary>
        /// Determine whether main controller exists.
        /// </summary>
        public static bool IsMainControllerExists(this PluginEnvironment environment) {
            // Like the check above, this tests that every bit of MainControllerExists is present
            // in the value.
            return (environment & PluginEnvironment.MainControllerExists) == PluginEnvironment.MainControllerExists;
        }
    }
}
