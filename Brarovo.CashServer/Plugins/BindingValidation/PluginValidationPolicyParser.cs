/*
 * Turns a configured policy level name into its enum value. Blank input yields null with no error,
 * and the four known names match after trimming and ignoring case, so " Strict " gives Strict.
 * Anything else yields null with an error message.
 */
using System;

namespace Brarovo.CashServer.Plugins.BindingValidation
{
    internal static class PluginValidationPolicyParser
    {
        public static PluginValidationPolicyLevel? ParseLevel(string level, out string error)
        {
            error = null;
            if (string.IsNullOrWhiteSpace(level))
            {
                return null;
            }

            switch (level.Trim().ToLowerInvariant())
            {
                case "none":        return PluginValidationPolicyLevel.None;
                case "log-only":    return PluginValidationPolicyLevel.LogOnly;
                case "notification": return PluginValidationPolicyLevel.Notification;
                case "strict":      return PluginValidationPolicyLevel.Strict;
                default:
                    error = "Unknown plugin validation policy level: '" + level + "'";
                    return null;
            }
        }
    }
}
