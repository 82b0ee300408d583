using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.PortableExecutable;
using System.Security.Cryptography;
using Brarovo.CashServer.Plugins.BindingValidation;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Licensing;
using Brarovo.Data;
using Brarovo.Framework.Windows.PortableExecutable;
using NSubstitute;
using Xunit;

namespace Brarovo.Tests.CashServer
{
    /// <summary>
    /// The plug-in signature checker (Plugins/SignatureChecker, internal static): a plug-in signed
    /// with a key the licence doesn't list is refused; a plug-in checked by its binding token is let
    /// in or blocked as the server's validation policy says; the keys it keeps for offline checks
    /// survive their cache text.
    /// </summary>
    public class SignatureCheckerTests : IDisposable
    {
        private const string Ns = "Brarovo.CashServer.Plugins.";
        private static readonly Assembly Library = typeof(IServiceFactory).Assembly;
        private static readonly Type Checker = Library.GetType(Ns + "SignatureChecker", true);
        private readonly ILicensingService licensing = Substitute.For<ILicensingService>();
        private readonly string dir = Path.Combine(Path.GetTempPath(), "sigcheck-" + Guid.NewGuid().ToString("N"));

        public SignatureCheckerTests()
        {
            Directory.CreateDirectory(dir);
            var validator = Activator.CreateInstance(Library.GetType(Ns + "BindingValidation.BindingTokenValidator", true), new[]
            {
                Activator.CreateInstance(Library.GetType(Ns + "BindingValidation.JwtEs256Verifier", true), true),
                Activator.CreateInstance(Library.GetType(Ns + "BindingValidation.PeMetadataReader", true), true)
            });
            var store = Activator.CreateInstance(Library.GetType(Ns + "BindingValidation.PortalKeyStore", true), true);
            Call("InitializeBindingValidation", validator, store, licensing);
        }

        public void Dispose()
        {
            Call("UpdateBindingValidationData", null, null);
            Call("TakeValidationFailures");
            Directory.Delete(dir, true);
        }

        [Fact]
        public void APlugInSignedWithAKeyTheLicenceDoesNotListIsRefused()
        {
            using (var signer = new RSACryptoServiceProvider(2048))
            using (var other = new RSACryptoServiceProvider(2048))
            {
                var path = SignedCopy(signer);
                licensing.GetCertificateKeys().Returns(new[] { other.ToXmlString(false) });
                Assert.False((bool)Call("VerifyNoApiPlugin", Plugin(null), path));

                licensing.GetCertificateKeys().Returns(new[] { other.ToXmlString(false), signer.ToXmlString(false) });
                Assert.True((bool)Call("VerifyNoApiPlugin", Plugin(null), path));
            }
        }

        [Fact]
        public void AnUnsignedPlugInIsRefusedUnlessThePlugInDeveloperModuleIsLicensed()
        {
            var path = Path.Combine(dir, "plugin.dll");
            File.Copy(typeof(SignatureCheckerTests).Assembly.Location, path);
            Assert.False((bool)Call("VerifyNoApiPlugin", Plugin(null), path));

            licensing.IsModulePresent(21009108).Returns(true);
            Assert.True((bool)Call("VerifyNoApiPlugin", Plugin(null), path));
        }

        /// <summary>With no portal key, a plug-in's binding token can't be checked: the policy decides.</summary>
        [Theory]
        [InlineData(null, true, 0)]
        [InlineData(PluginValidationPolicyLevel.None, true, 0)]
        [InlineData(PluginValidationPolicyLevel.LogOnly, true, 0)]
        [InlineData(PluginValidationPolicyLevel.Notification, true, 1)]
        [InlineData(PluginValidationPolicyLevel.Strict, false, 1)]
        public void AnUnverifiedBindingTokenIsLetInOrBlockedAsThePolicySays(PluginValidationPolicyLevel? policy, bool loaded, int reported)
        {
            Call("UpdateBindingValidationData", null, policy);

            var result = (bool)Call("VerifyApiPlugin", Plugin(12345), Path.Combine(dir, "plugin.dll"));

            Assert.Equal(loaded, result);
            var failures = ((IEnumerable)Call("TakeValidationFailures")).Cast<object>().ToList();
            Assert.Equal(reported, failures.Count);
            if (reported > 0)
                Assert.Equal(!loaded, (bool)failures[0].GetType().GetProperty("IsBlocked").GetValue(failures[0]));
        }

        [Fact]
        public void TheCachedKeysComeBackByNameWithoutTheEmptyOnes()
        {
            var text = (string)Call("SerializePublicKeys", new List<PluginValidationPublicKey>
            {
                new PluginValidationPublicKey("PEM-B") { Name = "b" },
                new PluginValidationPublicKey(" ") { Name = "empty" },
                new PluginValidationPublicKey("PEM-A") { Name = "a" }
            });

            var keys = (List<PluginValidationPublicKey>)Call("DeserializePublicKeys", text);

            Assert.Equal(new[] { "a:PEM-A", "b:PEM-B" }, keys.Select(k => k.Name + ":" + k.Data));
            Assert.Null(Call("SerializePublicKeys", new List<PluginValidationPublicKey> { new PluginValidationPublicKey("") }));
            Assert.Null(Call("DeserializePublicKeys", "not json"));
        }

        private static object Plugin(int? moduleId)
        {
            var plugin = Activator.CreateInstance(Library.GetType(Ns + "PluginMetadata", true), true);
            plugin.GetType().GetProperty("Name").SetValue(plugin, "Test plug-in " + Guid.NewGuid());
            plugin.GetType().GetProperty("TypeName").SetValue(plugin, "Test.Plugin");
            plugin.GetType().GetProperty("FileName").SetValue(plugin, "plugin.dll");
            plugin.GetType().GetProperty("ModuleId").SetValue(plugin, moduleId);
            return plugin;
        }

        /// <summary>
        /// A copy of a real assembly with one Authenticode entry in its certificate table: the
        /// signer's signature of the file's hashable content.
        /// </summary>
        private string SignedCopy(RSA signer)
        {
            var source = File.ReadAllBytes(typeof(SignatureCheckerTests).Assembly.Location);
            var headers = new PEHeaders(new MemoryStream(source));
            var entry = headers.PEHeaderStartOffset + (headers.PEHeader.Magic == PEMagic.PE32Plus ? 112 : 96) + 4 * 8;
            var offset = (source.Length + 7) & ~7;
            var length = 8 + 256;
            var content = new byte[offset + length];
            Buffer.BlockCopy(source, 0, content, 0, source.Length);
            BitConverter.GetBytes(offset).CopyTo(content, entry);
            BitConverter.GetBytes(length).CopyTo(content, entry + 4);
            BitConverter.GetBytes(length).CopyTo(content, offset);
            BitConverter.GetBytes((ushort)0x0200).CopyTo(content, offset + 4);
            BitConverter.GetBytes((ushort)CertificateType.Authenticode).CopyTo(content, offset + 6);
            var path = Path.Combine(dir, "plugin.dll");
            File.WriteAllBytes(path, content);
            var signature = signer.SignData(PeUtils.GetHashableContent(new PeFile(path)), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            signature.CopyTo(content, offset + 8);
            File.WriteAllBytes(path, content);
            return path;
        }

        private static object Call(string name, params object[] args)
        {
            try
            {
                return Checker.GetMethod(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, args);
            }
            catch (TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }
    }
}
