/*
 * Decides whether a plugin directory holds a valid binding token for its DLL, and returns the
 * first failing check as a result object rather than throwing. The public entry rejects an empty
 * key set. The checks then run in a fixed order: find and read the token, verify and decode it
 * through the injected JWT verifier, and compare its module id with the manifest's. Next it proves
 * that the DLL's signing key, either strong name or Authenticode, matches the one named in the
 * token. Finally it reads the module id attribute off the plugin type through the injected PE
 * reader. Every step after verification works on the payload that verification decoded.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace Brarovo.CashServer.Plugins.BindingValidation
{
    internal sealed class BindingTokenValidator
    {
        /// <summary>
        /// Any file ending in this extension counts as the token, whatever its name.
        /// </summary>
        private const string BindingTokenExtension = ".jwt";

        /// <summary>
        /// Checks the token's signature against the portal keys and yields its payload, or null
        /// together with an error.
        /// </summary>
        private readonly IJwtVerifier jwtVerifier;
        /// <summary>
        /// Supplies the public key blob, the strong-name verification outcome and the module id
        /// attribute value read from the plugin DLL.
        /// </summary>
        private readonly IPeMetadataReader peMetadataReader;

        /// <summary>
        /// Both collaborators are required; a null throws here, so no check ever runs with a
        /// missing dependency.
        /// </summary>
        public BindingTokenValidator(IJwtVerifier jwtVerifier, IPeMetadataReader peMetadataReader)
        {
            this.jwtVerifier       = jwtVerifier       ?? throw new ArgumentNullException(nameof(jwtVerifier));
            this.peMetadataReader  = peMetadataReader  ?? throw new ArgumentNullException(nameof(peMetadataReader));
        }

        public BindingValidationResult Validate(
            string pluginDirectory,
            string pluginFileName,
            string pluginTypeName,
            int manifestModuleId,
            IReadOnlyDictionary<string, ECParameters> portalPublicKeys)
        {
            // An empty or missing key set fails here before any file in the plugin directory is
            // touched.
            if (portalPublicKeys == null || portalPublicKeys.Count == 0)
            {
                return BindingValidationResult.Fail("No portal public key available");
            }

            return ValidateInternal(pluginDirectory, pluginFileName, pluginTypeName, manifestModuleId, portalPublicKeys);
        }

        private BindingValidationResult ValidateInternal(
            string pluginDirectory,
            string pluginFileName,
            string pluginTypeName,
            int manifestModuleId,
            IReadOnlyDictionary<string, ECParameters> portalPublicKeys)
        {
            // 1. Locate binding.jwt
            string[] jwtFiles = Directory.GetFiles(pluginDirectory, "*" + BindingTokenExtension);
            if (jwtFiles.Length == 0)
            {
                return BindingValidationResult.Fail("binding.jwt not found");
            }
            // When several files match, only the first path returned is read.
            string jwtPath = jwtFiles[0];

            string rawJwt;
            // Read failures such as access denied or a vanished file become a failed result
            // instead of propagating.
            try
            {
                // Trim removes surrounding whitespace and line breaks, so a token saved with a
                // trailing newline still splits into exactly three parts.
                rawJwt = File.ReadAllText(jwtPath).Trim();
            }
            catch (Exception ex)
            {
                return BindingValidationResult.Fail("Cannot read binding.jwt: " + ex.Message);
            }

            if (string.IsNullOrEmpty(rawJwt))
            {
                return BindingValidationResult.Fail("binding.jwt is empty");
            }

            // 2. Verify JWT signature and decode payload
            string jwtError;
            var payload = jwtVerifier.VerifyAndDecode(rawJwt, portalPublicKeys, out jwtError);
            // A null payload comes with the verifier's error text, which is appended to the
            // failure message.
            if (payload == null)
            {
                return BindingValidationResult.Fail("JWT verification failed: " + jwtError);
            }

            // 3. Validate ModuleId matches manifest
            var moduleIdResult = ValidateModuleId(payload, manifestModuleId);
            // Each step returns its own failing result unchanged, so the caller sees the most
            // specific reason.
            if (!moduleIdResult.IsValid)
            {
                return moduleIdResult;
            }

            // 4. Validate assembly key (SNK or Authenticode)
            string dllPath = Path.Combine(pluginDirectory, pluginFileName);
            // Checked once here because both the key check and the attribute check open this same
            // path.
            if (!File.Exists(dllPath))
            {
                return BindingValidationResult.Fail("Plugin DLL not found: " + pluginFileName);
            }

            var keyResult = ValidateAssemblyKey(payload, dllPath);
            if (!keyResult.IsValid)
            {
                return keyResult;
            }

            // 5. Validate PluginLicenseModuleId attribute matches
            var attrResult = ValidatePluginAttribute(dllPath, pluginTypeName, manifestModuleId);
            if (!attrResult.IsValid)
            {
                return attrResult;
            }

            return BindingValidationResult.Success();
        }

        /// <summary>
        /// Compares as strings, with the manifest int formatted by ToString: manifest 42 matches
        /// token "42" but not "042" or " 42".
        /// </summary>
        private static BindingValidationResult ValidateModuleId(BindingTokenPayload payload, int manifestModuleId)
        {
            if (!string.Equals(payload.ModuleId, manifestModuleId.ToString(), StringComparison.Ordinal))
            {
                return BindingValidationResult.Fail(
                    string.Format("ModuleId mismatch: manifest={0}, token={1}",
                        manifestModuleId, payload.ModuleId));
            }
            return BindingValidationResult.Success();
        }

        private BindingValidationResult ValidateAssemblyKey(BindingTokenPayload payload, string dllPath)
        {
            // KeyType is non-empty here because the verifier rejects payloads without it; it is
            // matched case-insensitively, so "SNK" works, and any other value fails.
            switch (payload.KeyType.ToLowerInvariant())
            {
                case "snk":
                    return ValidateSnkKey(payload, dllPath);
                case "authenticode":
                    return ValidateAuthenticode(payload, dllPath);
                default:
                    return BindingValidationResult.Fail("Unknown keyType: '" + payload.KeyType + "'");
            }
        }

        private BindingValidationResult ValidateSnkKey(BindingTokenPayload payload, string dllPath)
        {
            string readError;
            // Null means the DLL could not be read or carries no public key; readError normally
            // says which.
            var publicKeyBytes = peMetadataReader.GetAssemblyPublicKey(dllPath, out readError);
            if (publicKeyBytes == null)
            {
                return BindingValidationResult.Fail(readError ?? "Assembly has no public key");
            }

            if (string.IsNullOrEmpty(payload.SnkPublicKeySha256))
            {
                return BindingValidationResult.Fail("JWT payload missing snkPublicKeySha256 field");
            }

            using (var sha256 = SHA256.Create())
            {
                // The digest covers the whole public key blob as read from metadata, so the token
                // must carry the SHA-256 of exactly those bytes, base64url-encoded.
                var actualFingerprint = sha256.ComputeHash(publicKeyBytes);

                byte[] expectedFingerprint;
                try
                {
                    expectedFingerprint = Base64UrlHelper.Decode(payload.SnkPublicKeySha256);
                }
                catch (Exception ex)
                {
                    return BindingValidationResult.Fail("Cannot decode snkPublicKeySha256: " + ex.Message);
                }

                // A decoded value whose length differs from the 32-byte digest fails immediately;
                // equal lengths are compared byte by byte.
                if (!ConstantTimeEquals(actualFingerprint, expectedFingerprint))
                {
                    return BindingValidationResult.Fail(
                        "SNK public key does not match registered key in binding token");
                }
            }

            // RSA strong-name signature verification via native mscoree.dll API
            // Proves that DLL actually went through sn.exe and has not been tampered with
            string sigError;
            // Because the embedded key already matched the registered fingerprint, a passing
            // signature check ties the file contents to that registered key.
            if (!peMetadataReader.VerifyStrongNameSignature(dllPath, out sigError))
            {
                return BindingValidationResult.Fail(sigError ?? "Strong-name signature verification failed");
            }

            return BindingValidationResult.Success();
        }

        private BindingValidationResult ValidateAuthenticode(BindingTokenPayload payload, string dllPath)
        {
            try
            {
                // CreateFromSignedFile extracts the signer certificate from the file's
                // Authenticode signature and throws CryptographicException when there is none,
                // which the catch below maps to a failed result.
                var cert = new X509Certificate2(X509Certificate.CreateFromSignedFile(dllPath));
                using (cert)
                {
                    using (var sha256 = SHA256.Create())
                    {
                        // Uppercase hex of the SHA-256 over the DER certificate bytes; for
                        // example, digest bytes 0A 1B become "0A-1B" and then "0A1B" once the
                        // dashes are removed.
                        var actualFingerprint = BitConverter.ToString(
                            sha256.ComputeHash(cert.RawData)).Replace("-", "");

                        if (string.IsNullOrEmpty(payload.CertSha256Fingerprint))
                        {
                            return BindingValidationResult.Fail(
                                "JWT payload missing certSha256Fingerprint field");
                        }

                        // Colon-separated forms are accepted: "0a:1b" becomes "0a1b", which equals
                        // "0A1B" because case is ignored below.
                        var expectedFingerprint = payload.CertSha256Fingerprint
                            .Replace(":", "");

                        if (!string.Equals(actualFingerprint, expectedFingerprint, StringComparison.OrdinalIgnoreCase))
                        {
                            return BindingValidationResult.Fail(
                                "Authenticode certificate fingerprint does not match registered certificate");
                        }
                    }
                }
            }
            catch (CryptographicException ex)
            {
                // Only cryptographic errors are turned into a result here; other exceptions from
                // opening the file propagate to the caller.
                return BindingValidationResult.Fail("Authenticode verification failed: " + ex.Message);
            }

            return BindingValidationResult.Success();
        }

        private BindingValidationResult ValidatePluginAttribute(
            string dllPath, string pluginTypeName, int manifestModuleId)
        {
            string attrError;
            var attrValue = peMetadataReader.GetPluginModuleIdAttribute(dllPath, pluginTypeName, out attrError);
            // No value means the type or attribute is missing or unreadable; the reader's message
            // is preferred when it gives one.
            if (!attrValue.HasValue)
            {
                return BindingValidationResult.Fail(
                    attrError ?? "[PluginLicenseModuleId] not found on '" + pluginTypeName + "'");
            }

            // Ties the compiled type to the manifest: attribute 7 with manifest 7 passes, while 7
            // with manifest 8 fails.
            if (attrValue.Value != manifestModuleId)
            {
                return BindingValidationResult.Fail(
                    string.Format("[PluginLicenseModuleId] attribute value ({0}) does not match manifest ModuleId ({1})",
                        attrValue.Value, manifestModuleId));
            }

            return BindingValidationResult.Success();
        }

        /// <summary>
        /// Visits every byte and ORs the differences, so the running time does not depend on where
        /// the first difference lies; only a length mismatch returns early.
        /// </summary>
        private static bool ConstantTimeEquals(byte[] a, byte[] b)
        {
            if (a.Length != b.Length)
            {
                return false;
            }
            int diff = 0;
            for (int i = 0; i < a.Length; i++)
            {
                // XOR is zero only for equal bytes, and any set bit survives the OR: 0x3C against
                // 0x3D leaves diff at 1, so the result is false.
                diff |= a[i] ^ b[i];
            }
            return diff == 0;
        }
    }
}
