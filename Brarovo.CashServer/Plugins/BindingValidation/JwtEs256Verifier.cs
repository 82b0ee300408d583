/*
 * Verifies a compact ES256 token against a set of named portal keys and returns its decoded
 * payload, or null with an error message in the out parameter. The header is decoded first to
 * check the algorithm and type and to pick the key. The signature is then checked over the
 * original encoded text. Only after that is the payload decoded, deserialized and checked for the
 * fields the binding validator needs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;

namespace Brarovo.CashServer.Plugins.BindingValidation
{
    internal sealed class JwtEs256Verifier : IJwtVerifier
    {
        /// <summary>
        /// Compared case-insensitively with the header's alg, so "es256" is accepted too.
        /// </summary>
        private const string ExpectedAlgorithm = "ES256";

        public BindingTokenPayload VerifyAndDecode(
            string rawJwt,
            IReadOnlyDictionary<string, ECParameters> portalPublicKeys,
            out string error)
        {
            // Set up front so the out value is null whenever a payload is returned.
            error = null;

            // Split into 3 parts: header, payload, signature
            var parts = rawJwt.Split('.');
            // Exactly two dots are required; a token missing its signature segment or carrying an
            // extra segment stops here.
            if (parts.Length != 3)
            {
                error = "Invalid JWT format: expected 3 parts separated by '.'";
                return null;
            }

            var headerJson = parts[0];
            var payloadJson = parts[1];
            var signatureB64 = parts[2];

            // Decode header
            string headerStr;
            try
            {
                var headerBytes = Base64UrlHelper.Decode(headerJson);
                headerStr = Encoding.UTF8.GetString(headerBytes);
            }
            catch (Exception ex)
            {
                error = "Cannot decode JWT header: " + ex.Message;
                return null;
            }

            // The anonymous template only fixes the shape, so header fields absent from the JSON
            // come back as null.
            var header = JsonConvert.DeserializeAnonymousType(headerStr, new { alg = "", typ = "", kid = "" });
            if (header == null || !string.Equals(header.alg, ExpectedAlgorithm, StringComparison.OrdinalIgnoreCase))
            {
                error = "Unsupported JWT algorithm: '" + header?.alg + "', expected 'ES256'";
                return null;
            }
            // typ is optional, but when present it must be "JWT" in any letter case.
            if (!string.IsNullOrEmpty(header.typ) && !string.Equals(header.typ, "JWT", StringComparison.OrdinalIgnoreCase))
            {
                error = "Unexpected JWT typ: '" + header.typ + "', expected 'JWT'";
                return null;
            }

            // Select the key
            if (portalPublicKeys == null || portalPublicKeys.Count == 0)
            {
                error = "No portal public key available";
                return null;
            }

            ECParameters publicKey;
            // With a single key, kid is not consulted at all, so any kid value, or none, is
            // verified against that one key.
            if (portalPublicKeys.Count == 1)
            {
                publicKey = portalPublicKeys.Values.First();
            }
            else
            {
                // Multiple keys — JWT must carry the key identifier in `kid`.
                if (string.IsNullOrEmpty(header.kid))
                {
                    error = "JWT header missing 'kid' (multiple portal keys available)";
                    return null;
                }

                // Lookup follows the dictionary's own comparer; the key store builds it ordinal,
                // so kid must match the key name's case exactly.
                if (!portalPublicKeys.TryGetValue(header.kid, out publicKey))
                {
                    error = "Unknown portal key id (kid): '" + header.kid + "'";
                    return null;
                }
            }

            // The curve is taken from the key itself, and keys built by the key store are always
            // P-256.
            using (var ecdsa = ECDsa.Create(publicKey.Curve))
            {
                ecdsa.ImportParameters(publicKey);

                // Decode JWT signature (base64url → raw bytes)
                byte[] signatureBytes;
                try
                {
                    signatureBytes = Base64UrlHelper.Decode(signatureB64);
                }
                catch (Exception ex)
                {
                    error = "Cannot decode JWT signature: " + ex.Message;
                    return null;
                }

                // JWT ES256 uses IEEE P1363 (raw r||s) format, not DER.
                // .NET ECDsa.VerifyData expects P1363 for this format.
                if (signatureBytes.Length != 64)
                {
                    // P-256 gives 32-byte r and s values, 64 bytes in total; a DER-encoded
                    // signature has a different, variable length and is rejected here.
                    error = string.Format("Invalid ES256 signature length: {0}, expected 64", signatureBytes.Length);
                    return null;
                }

                // Verify signature over "header.payload" (raw ASCII, NOT decoded — RFC 7515 §5.1)
                var headerPayloadUtf8 = Encoding.ASCII.GetBytes(parts[0] + "." + parts[1]);

                bool isValid;
                try
                {
                    // VerifyData hashes the signing input with SHA-256 itself and then checks the
                    // raw r and s against that hash.
                    isValid = ecdsa.VerifyData(headerPayloadUtf8, signatureBytes, HashAlgorithmName.SHA256);
                }
                catch (Exception ex)
                {
                    error = "Signature verification error: " + ex.Message;
                    return null;
                }

                if (!isValid)
                {
                    error = "JWT signature is invalid";
                    return null;
                }
            }

            // Decode payload only after successful signature verification
            string payloadStr;
            try
            {
                var payloadBytes = Base64UrlHelper.Decode(payloadJson);
                payloadStr = Encoding.UTF8.GetString(payloadBytes);
            }
            catch (Exception ex)
            {
                error = "Cannot decode JWT payload: " + ex.Message;
                return null;
            }

            // Deserialize payload
            BindingTokenPayload payload;
            try
            {
                // Newtonsoft ignores unknown JSON members and leaves absent ones at their
                // defaults, which is why the required fields are checked explicitly below.
                payload = JsonConvert.DeserializeObject<BindingTokenPayload>(payloadStr);
            }
            catch (Exception ex)
            {
                error = "Cannot deserialize JWT payload: " + ex.Message;
                return null;
            }

            if (payload == null)
            {
                error = "JWT payload deserialized to null";
                return null;
            }

            // ModuleId and KeyType are read by the validator without its own null checks, while
            // Jti must merely be present.
            if (string.IsNullOrEmpty(payload.ModuleId))
            {
                error = "JWT payload missing required field 'ModuleId'";
                return null;
            }

            if (string.IsNullOrEmpty(payload.Jti))
            {
                error = "JWT payload missing required field 'Jti'";
                return null;
            }

            if (string.IsNullOrEmpty(payload.KeyType))
            {
                error = "JWT payload missing required field 'KeyType'";
                return null;
            }

            return payload;
        }
    }
}
