/*
 * Decides which licensable operations a plugin may perform by OR-ing two sources: flags derived
 * from the license module id, and flags looked up by plugin assembly name in a fixed table. The
 * name lookup accepts the bare table key, or the key followed by a version suffix, so versioned
 * assembly names map to the same entry. IsSpecialPlugin uses the same matcher to tell whether a
 * name belongs to any table entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxteMex.Api.Licensing
{
    /// <summary>
    /// Methods to get general licensing information from plugins
    /// </summary>
    public static class LicensingHelper
    {
        /// <summary>
        /// Keys are matched with IsNameMatch, not by dictionary lookup, so Updater does not capture
        /// UpdaterAssistant: the leftover 'Assistant' starts with a letter and fails. With the
        /// current keys no name can match two entries, so enumeration order does not change the
        /// result.
        /// </summary>
        private static readonly IReadOnlyDictionary<string, LicensableOperations> InternalPluginPermissions =
            new Dictionary<string, LicensableOperations>
            {
                // These plugis can be licensed by number of people, so any postfix should be accepted
                { "IxteMex.Api.DeliverySms", LicensableOperations.None},
                // These plugis should use Payments
                { "IxteMex.Api.Delivery", LicensableOperations.PaymentCreating | LicensableOperations.PaymentExecuting },
                { "IxteMex.Api.WebApiServer", LicensableOperations.PaymentCreating | LicensableOperations.PaymentExecuting },
                { "IxteMex.Api.braratroTransport", LicensableOperations.PaymentCreating | LicensableOperations.PaymentExecuting },
                { "IxteMex.Api.Transport", LicensableOperations.PaymentCreating | LicensableOperations.PaymentExecuting },
                // These plugins are free
                { "IxteMex.Api.Updater", LicensableOperations.None },
                { "IxteMex.Api.UpdaterAssistant", LicensableOperations.None },
                { "IxteMex.Api.Configurator", LicensableOperations.None },
                { "IxteMex.Api.AlcoholMarkingPlugin", LicensableOperations.None }
            };

        /// <summary>
        /// pluginName must not be null, because GetAdditionalPermissions throws on null. Example:
        /// module id 118 with plugin 'IxteMex.Api.Delivery' gives PaymentProcessing |
        /// PaymentCreating | PaymentExecuting from the id, plus Creating | Executing from the
        /// table, which is the same union.
        /// </summary>
        internal static LicensableOperations GetLicensedOperations(int? licenseModuleId, string pluginName)
        {
            return GetModuleIdBasedPermissions(licenseModuleId) |
                   GetAdditionalPermissions(pluginName);
        }

        private static LicensableOperations GetModuleIdBasedPermissions(int? licenseModuleId)
        {
            // 'null' means no module at all, e.g. updater
            if (licenseModuleId is null)
            {
                return LicensableOperations.None;
            }

            // Only the last two decimal digits count, so 108 and 2008 both give PaymentProcessing.
            // A negative id keeps its sign under %, so -8 matches neither branch.
            if (licenseModuleId % 100 == 8)
            {
                return LicensableOperations.PaymentProcessing;
            }

            if (licenseModuleId % 100 == 18)
            {
                return LicensableOperations.PaymentProcessing | LicensableOperations.PaymentCreating | LicensableOperations.PaymentExecuting;
            }

            return LicensableOperations.None;
        }

        /// <summary>
        /// Is this{pluginName} is from our Product?
        /// </summary>
        /// <param name="pluginName">Assembly name (with optional version)</param>
        public static bool IsSpecialPlugin(string pluginName)
        {
            if (pluginName == null) throw new ArgumentNullException(nameof(pluginName));

            return InternalPluginPermissions.Keys.Any(entry => IsNameMatch(entry, pluginName));
        }

        private static LicensableOperations GetAdditionalPermissions(string pluginName)
        {
            if (pluginName == null) throw new ArgumentNullException(nameof(pluginName));

            // Takes the permissions of the first table key that matches the plugin name.
            return InternalPluginPermissions
                .FirstOrDefault(pair => IsNameMatch(pair.Key, pluginName), pair => pair.Value);
        }

        /// <summary>
        /// Name must contain version (e.g., '3.0.0.0') or not contain version
        /// Version should go after a dot or a dash
        /// </summary>
        internal static bool IsNameMatch(string nameBase, string derivedName)
        {
            if (derivedName.Length < nameBase.Length ||
                !derivedName.StartsWith(nameBase, StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            // The loop allows an optional '.' or '-' at index 0 and an optional 'v' or 'V' at
            // index 1, then requires a digit. '.3.0.0.0' passes at i=1 and '-v2' passes at i=2,
            // while 'Sms' fails at i=0. '.' alone or '.v' fall out of the loop and fail because
            // the postfix is not empty. Only the first digit is checked, so anything after it is
            // accepted.
            var postfix = derivedName.Remove(0, nameBase.Length);
            for (var i = 0; i < postfix.Length; i++)
            {
                var postfixChar = postfix[i];
                if (i == 0 && (postfixChar == '.' || postfixChar == '-'))
                {
                    continue;
                }

                if (i == 1 && (postfixChar == 'v' || postfixChar == 'V'))
                {
                    continue;
                }

                return i > 0 && char.IsDigit(postfix[i]);
            }

            return postfix.Length == 0;
        }
    }
}
