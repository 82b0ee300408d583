/*
 * Holds the portal's public keys for token verification, built from PEM strings delivered in
 * server configuration and shared across threads under one lock. Loading is idempotent: a
 * fingerprint of the raw input skips repeated identical deliveries. Each key is parsed from PEM to
 * raw P-256 coordinates and trial-imported, invalid entries are skipped, and the stored
 * collections are swapped only when the usable keys actually differ. Readers get copies, so a
 * verifier works on a stable set while a reload replaces the fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Logger = log4net.ILog;

namespace Brarovo.CashServer.Plugins.BindingValidation
{
    /// <summary>
    /// Portal manifest-signing public keys received from the server config in-memory only.
    /// No local persistence, no bundle bootstrap, no first-use pinning.
    /// </summary>
    internal sealed class PortalKeyStore
    {
        private static readonly Logger Log = LogFactory.Instance.GetLogger(typeof(PortalKeyStore));

        /// <summary>
        /// Guards the three fields below; every read and write of them takes this lock.
        /// </summary>
        private readonly object syncRoot = new object();
        /// <summary>
        /// Replaced wholesale when keys change rather than edited in place; only Clear empties it
        /// directly.
        /// </summary>
        private Dictionary<string, ECParameters> keysByName = new Dictionary<string, ECParameters>(StringComparer.Ordinal);
        /// <summary>
        /// Every key that imported, in input order, including ones whose name a later key overwrote
        /// in the map above.
        /// </summary>
        private List<PluginValidationPublicKey> validKeys = new List<PluginValidationPublicKey>();
        /// <summary>
        /// Fingerprint of the last input processed, even when that input changed nothing; it stays
        /// null until the first load and after Clear.
        /// </summary>
        private string lastRawFingerprint;

        public bool HasKey
        {
            get
            {
                lock (syncRoot)
                {
                    return keysByName.Count > 0;
                }
            }
        }

        public IReadOnlyDictionary<string, ECParameters> Snapshot()
        {
            lock (syncRoot)
            {
                // New dictionary + ECParameters is a struct value type; safe snapshot for verifier.
                return new Dictionary<string, ECParameters>(keysByName, StringComparer.Ordinal);
            }
        }

        public IReadOnlyCollection<PluginValidationPublicKey> ValidKeysSnapshot()
        {
            lock (syncRoot)
            {
                // The list is copied, but the key objects inside it are shared with the store.
                return new List<PluginValidationPublicKey>(validKeys);
            }
        }

        /// <summary>
        /// Imports SPKI PEM public keys from server config.
        /// Returns false only when no keys are given; invalid keys are skipped.
        /// </summary>
        public bool TryLoadFromServer(ICollection<PluginValidationPublicKey> keys, out bool keyChanged)
        {
            keyChanged = false;
            // An empty or null delivery leaves the current keys untouched and reports false.
            if (keys == null || keys.Count == 0)
            {
                return false;
            }

            lock (syncRoot)
            {
                var fingerprint = BuildFingerprint(keys);
                // The same keys delivered in any order give the same fingerprint, so the method
                // returns early with keyChanged false and does no parsing.
                if (string.Equals(fingerprint, lastRawFingerprint, StringComparison.Ordinal))
                {
                    return true;
                }

                var imported = new Dictionary<string, ECParameters>(StringComparer.Ordinal);
                var imports = new List<PluginValidationPublicKey>();
                int failed = 0;
                foreach (var m in keys)
                {
                    if (m == null || string.IsNullOrWhiteSpace(m.Data)
                        || !TryImportPem(m.Data, out var p))
                    {
                        failed++;
                        continue;
                    }

                    // A null name is stored under the empty string, and when names repeat, the
                    // last valid key wins.
                    imported[m.Name ?? string.Empty] = p;
                    imports.Add(new PluginValidationPublicKey(m.Data) { Name = m.Name });
                }

                // If every key fails to import, the empty result differs from a non-empty current
                // set, so the store ends up with no keys while still returning true.
                keyChanged = !SameKeys(keysByName, imported);
                if (keyChanged)
                {
                    keysByName = imported;
                    validKeys = imports;
                }

                // Stored even when nothing changed, so a repeat of an input containing invalid
                // keys is neither re-parsed nor warned about again.
                lastRawFingerprint = fingerprint;

                if (failed > 0)
                {
                    Log.Warn($"Plugin validation: {failed} public key(s) from RMS skipped (empty or invalid PEM).");
                }

                return true;
            }
        }

        private static string BuildFingerprint(ICollection<PluginValidationPublicKey> keys)
        {
            var parts = new List<string>(keys.Count);
            foreach (var k in keys)
            {
                if (k == null)
                {
                    continue;
                }
                parts.Add((k.Name ?? string.Empty) + "\0" + (k.Data ?? string.Empty));
            }
            parts.Sort(StringComparer.Ordinal);
            return string.Join("\u0001", parts);
        }

        /// <summary>
        /// Compares key names and the public point coordinates only, since every imported key is on
        /// the same curve.
        /// </summary>
        private static bool SameKeys(
            Dictionary<string, ECParameters> current,
            Dictionary<string, ECParameters> candidate)
        {
            if (current.Count != candidate.Count)
            {
                return false;
            }

            foreach (var p in current)
            {
                if (!candidate.TryGetValue(p.Key, out var other))
                {
                    return false;
                }
                if (!BytesEqual(p.Value.Q.X, other.Q.X) || !BytesEqual(p.Value.Q.Y, other.Q.Y))
                {
                    return false;
                }
            }

            return true;
        }

        private static bool BytesEqual(byte[] a, byte[] b)
        {
            if (ReferenceEquals(a, b))
            {
                return true;
            }
            if (a == null || b == null || a.Length != b.Length)
            {
                return false;
            }
            // Lengths are equal at this point, so b[i] is always in range; the result is true when
            // no index differs.
            return !a.Where((t, i) => t != b[i]).Any();
        }

        // .NET Framework ECDsa lacks ImportSubjectPublicKeyInfo.
        // Manually parse SPKI DER and extract raw P-256 EC parameters instead.
        private bool TryImportPem(string pem, out ECParameters parameters)
        {
            try
            {
                var der = PemToDer(pem);
                parameters = ImportSpkiDer(der);

                // Validate by creating ECDsa instance (will throw if the key is not on a valid P-256 point)
                using (var ecdsa = ECDsa.Create(parameters.Curve))
                {
                    ecdsa.ImportParameters(parameters);
                    return true;
                }
            }
            catch (Exception ex)
            {
                Log.Warn($"Cannot import portal public key: {ex.Message}");
                // The default value has null coordinates; callers ignore it when the method
                // returns false.
                parameters = default;
                return false;
            }
        }

        /// <summary>
        /// Extracts raw P-256 (x, y) coordinates from a standard SubjectPublicKeyInfo DER blob.
        /// The structure is always the same for secp256r1 uncompressed EC keys:
        ///   SEQUENCE { SEQUENCE { OID 1.2.840.10045.2.1 (id-ecPublicKey) OID 1.2.840.10045.3.1.7 (secp256r1) } BIT STRING { 0x04 x y } }
        /// The uncompressed point (0x04 followed by 64 bytes) is taken from the end of the blob and x/y are imported directly.
        /// </summary>
        private static ECParameters ImportSpkiDer(byte[] der)
        {
            // Minimum SPKI size check: BIT STRING (0x04 + 32 + 32 = 65 bytes) must fit at the end
            if (der.Length < 65)
            {
                throw new FormatException($"SPKI DER too short ({der.Length} bytes) to contain an uncompressed P-256 point");
            }

            // The last 65 bytes of the SPKI must be the BIT STRING content: 0x04 + x(32) + y(32)
            // The known OIDs are checked before them as a sanity check.
            // OID id-ecPublicKey: 06 07 2A 86 48 CE 3D 02 01
            // OID secp256r1:      06 08 2A 86 48 CE 3D 03 01 07
            var oidEcPublicKey  = new byte[] { 0x06, 0x07, 0x2A, 0x86, 0x48, 0xCE, 0x3D, 0x02, 0x01 };
            var oidSecp256r1    = new byte[] { 0x06, 0x08, 0x2A, 0x86, 0x48, 0xCE, 0x3D, 0x03, 0x01, 0x07 };

            // For a 91-byte blob, searchEnd is 26: both identifiers must lie entirely within bytes
            // 0 to 25, and bytes 26 to 90 hold the point.
            int searchEnd = der.Length - 65; // OIDs must lie before the last 65 bytes
            // The identifiers are searched for anywhere before the point rather than at fixed
            // offsets, so differing length bytes around them do not matter.
            bool foundAlg = Contains(der, 0, searchEnd, oidEcPublicKey)
                         && Contains(der, 0, searchEnd, oidSecp256r1);

            if (!foundAlg)
            {
                throw new FormatException("Unsupported SPKI algorithm identifier (expected id-ecPublicKey with secp256r1)");
            }

            // The last 65 bytes: 0x04 || x(32 bytes) || y(32 bytes)
            int bitStringOffset = der.Length - 65;
            if (der[bitStringOffset] != 0x04)
            {
                throw new FormatException("Expected uncompressed EC point (0x04 prefix) in SPKI");
            }

            var xBytes = new byte[32];
            var yBytes = new byte[32];
            Buffer.BlockCopy(der, bitStringOffset + 1, xBytes, 0, 32);
            Buffer.BlockCopy(der, bitStringOffset + 1 + 32, yBytes, 0, 32);

            // Only the public point is filled, with no private part, so the result can verify
            // signatures but not create them.
            return new ECParameters
            {
                Curve = ECCurve.NamedCurves.nistP256,
                Q = new ECPoint { X = xBytes, Y = yBytes }
            };
        }

        private static bool Contains(byte[] haystack, int start, int end, byte[] needle)
        {
            // The needle must fit entirely before end, so the loop stops once i + needle.Length
            // would pass it.
            for (int i = start; i + needle.Length <= end; i++)
            {
                bool match = true;
                for (int j = 0; j < needle.Length; j++)
                {
                    if (haystack[i + j] != needle[j])
                    {
                        match = false;
                        break;
                    }
                }
                if (match)
                {
                    return true;
                }
            }
            return false;
        }

        private static byte[] PemToDer(string pem)
        {
            const string beginTag = "-----BEGIN PUBLIC KEY-----";
            const string endTag   = "-----END PUBLIC KEY-----";

            // Text before the BEGIN marker and after the END marker is ignored, and only the first
            // key block is used.
            int begin = pem.IndexOf(beginTag, StringComparison.Ordinal);
            if (begin < 0)
            {
                throw new FormatException("PEM does not contain BEGIN PUBLIC KEY marker");
            }

            begin += beginTag.Length;

            int end = pem.IndexOf(endTag, begin, StringComparison.Ordinal);
            if (end < 0)
            {
                throw new FormatException("PEM does not contain END PUBLIC KEY marker");
            }

            // Line breaks and spaces are stripped before decoding; invalid base64 throws
            // FormatException, which TryImportPem catches.
            var base64 = pem.Substring(begin, end - begin)
                .Replace("\r", "")
                .Replace("\n", "")
                .Replace(" ", "");

            return Convert.FromBase64String(base64);
        }

        /// <summary>
        /// Resetting the fingerprint as well means the next load re-imports even identical input
        /// and reports keyChanged true when any key is valid.
        /// </summary>
        public void Clear()
        {
            lock (syncRoot)
            {
                keysByName.Clear();
                validKeys.Clear();
                lastRawFingerprint = null;
            }
        }
    }
}
