/*
 * Reads facts about a plugin DLL directly from its PE file without loading it: the assembly's
 * public key blob, whether its strong-name signature exists and verifies, and the integer argument
 * of a marker attribute on a given type. Each method opens the file on its own. Each reports
 * problems through the out error and a null or false result, and every exception is turned into
 * that same failure form.
 */
using System;
using System.IO;
using System.Reflection.Metadata;
using System.Reflection.Metadata.Ecma335;
using System.Reflection.PortableExecutable;
using System.Runtime.InteropServices;

namespace Brarovo.CashServer.Plugins.BindingValidation
{
    internal sealed class PeMetadataReader : IPeMetadataReader
    {
        /// <summary>
        /// Returns the raw public key blob from the assembly table; the validator hashes exactly
        /// these bytes.
        /// </summary>
        public byte[] GetAssemblyPublicKey(string dllPath, out string error)
        {
            error = null;
            try
            {
                using (var stream = File.OpenRead(dllPath))
                using (var peReader = new PEReader(stream))
                {
                    var metadataReader = peReader.GetMetadataReader();
                    // GetAssemblyDefinition throws for a module that has no assembly manifest, and
                    // the catch below reports that as an error.
                    var assemblyDef = metadataReader.GetAssemblyDefinition();
                    var publicKeyHandle = assemblyDef.PublicKey;

                    var bytes = metadataReader.GetBlobBytes(publicKeyHandle);
                    // An empty blob means the assembly carries no public key; returning null keeps
                    // the caller's single null check sufficient.
                    if (bytes.Length == 0)
                    {
                        error = "Assembly is not strong-named (no public key in PE metadata)";
                        return null;
                    }

                    return bytes;
                }
            }
            catch (Exception ex)
            {
                error = "Cannot read PE metadata from '" + Path.GetFileName(dllPath) + "': " + ex.Message;
                return null;
            }
        }

        /// <summary>
        /// Verifies the RSA strong-name signature of the DLL using the native mscoree.dll API.
        /// This proves the DLL has not been tampered with since it was signed with sn.exe.
        /// </summary>
        public bool VerifyStrongNameSignature(string dllPath, out string error)
        {
            error = null;
            try
            {
                // Check that the assembly actually has a strong name signature in the PE headers
                using (var stream = File.OpenRead(dllPath))
                using (var peReader = new PEReader(stream))
                {
                    // CorHeader is null for native PE files that have no CLR header.
                    var corHeader = peReader.PEHeaders.CorHeader;
                    if (corHeader == null)
                    {
                        error = "Not a managed (CLR) PE file";
                        return false;
                    }

                    var sigDir = corHeader.StrongNameSignatureDirectory;
                    // A zero address or zero size means there is no signature area at all, so the
                    // native call is skipped.
                    if (sigDir.RelativeVirtualAddress == 0 || sigDir.Size == 0)
                    {
                        error = "Assembly has no strong name signature (not signed with SNK)";
                        return false;
                    }
                }

                // Invoke native API — fForceVerification=true bypasses the verification skip list
                int hr = NativeMethods.StrongNameSignatureVerificationEx(dllPath, true, out bool verified);

                // Negative HRESULTs signal that the call itself failed; the value is printed as
                // eight hex digits, so -2147024894 appears as 0x80070002.
                if (hr < 0)
                {
                    error = string.Format("StrongNameSignatureVerificationEx failed with HRESULT 0x{0:X8}", hr);
                    return false;
                }

                // The call can succeed while the signature still fails to verify; true is returned
                // only when both conditions hold.
                if (!verified)
                {
                    error = "Strong-name RSA signature verification failed: DLL has been tampered with";
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                error = "Strong-name signature verification error: " + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Scans type definitions for an exact, case-sensitive full name and returns the first
        /// int32 argument of the first attribute recognised as the marker.
        /// </summary>
        public int? GetPluginModuleIdAttribute(string dllPath, string typeName, out string error)
        {
            error = null;
            try
            {
                using (var stream = File.OpenRead(dllPath))
                using (var peReader = new PEReader(stream))
                {
                    var reader = peReader.GetMetadataReader();

                    foreach (var typeHandle in reader.TypeDefinitions)
                    {
                        var type = reader.GetTypeDefinition(typeHandle);

                        var typeNs   = reader.GetString(type.Namespace);
                        var typeName2 = reader.GetString(type.Name);
                        // Types with an empty namespace in metadata are matched by bare name, so
                        // the caller must pass "Plugin" rather than "Ns.Plugin" for them.
                        var fullName = string.IsNullOrEmpty(typeNs) ? typeName2 : typeNs + "." + typeName2;

                        if (!string.Equals(fullName, typeName, StringComparison.Ordinal))
                        {
                            continue;
                        }

                        foreach (var attrHandle in type.GetCustomAttributes())
                        {
                            var attr = reader.GetCustomAttribute(attrHandle);
                            if (!IsPluginLicenseModuleIdAttribute(reader, attr))
                            {
                                continue;
                            }

                            // PluginLicenseModuleIdAttribute(int moduleId)
                            // Custom attribute blob: prolog (0x0001) + int32 + NamedArgCount(0x0000)
                            var blobReader = reader.GetBlobReader(attr.Value);
                            ushort prolog = blobReader.ReadUInt16();
                            if (prolog != 0x0001)
                            {
                                error = string.Format("Invalid attribute blob prolog: 0x{0:X4}", prolog);
                                return null;
                            }

                            // Named arguments after the int are not read; a blob shorter than the
                            // prolog plus four bytes makes the reader throw, which the catch
                            // reports.
                            int moduleId = blobReader.ReadInt32();
                            return moduleId;
                        }

                        // Reached when the type matched but none of its attributes did; the search
                        // ends at the first type with that name.
                        error = "[PluginLicenseModuleId] attribute not found on type '" + typeName + "'";
                        return null;
                    }

                    error = "Type '" + typeName + "' not found in assembly";
                    return null;
                }
            }
            catch (Exception ex)
            {
                error = "Cannot read [PluginLicenseModuleId] from '" + Path.GetFileName(dllPath) + "': " + ex.Message;
                return null;
            }
        }

        /// <summary>
        /// Recognises the attribute only by the simple name of the type its constructor is
        /// referenced on. Constructors defined in the same assembly, or whose parent is not a type
        /// reference, never match.
        /// </summary>
        private static bool IsPluginLicenseModuleIdAttribute(System.Reflection.Metadata.MetadataReader reader, CustomAttribute attr)
        {
            if (attr.Constructor.Kind != HandleKind.MemberReference)
            {
                return false;
            }

            var memberRef = reader.GetMemberReference((MemberReferenceHandle)attr.Constructor);
            if (memberRef.Parent.Kind != HandleKind.TypeReference)
            {
                return false;
            }

            var typeRef = reader.GetTypeReference((TypeReferenceHandle)memberRef.Parent);
            var name = reader.GetString(typeRef.Name);
            return name == "PluginLicenseModuleIdAttribute";
        }

        /// <summary>
        /// Binds to the runtime's native strong-name API; if mscoree.dll or the entry point cannot
        /// be loaded, the resulting exception is reported through the verification method's catch.
        /// </summary>
        private static class NativeMethods
        {
            [DllImport("mscoree.dll", CharSet = CharSet.Unicode)]
            public static extern int StrongNameSignatureVerificationEx(
                [MarshalAs(UnmanagedType.LPWStr)] string wszFilePath,
                [MarshalAs(UnmanagedType.Bool)] bool fForceVerification,
                [MarshalAs(UnmanagedType.Bool)] out bool pfWasVerified);
        }
    }
}
