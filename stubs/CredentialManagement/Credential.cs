// Stand-in for CredentialManagement.Credential: a user name and password kept under a target name.
// Instead of the Windows credential store, session entries stay in memory and lasting ones go to a
// file per target under the user's local application data, the password protected for the user.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace CredentialManagement
{
    public class Credential : IDisposable
    {
        private static readonly ConcurrentDictionary<string, string[]> SessionStore =
            new ConcurrentDictionary<string, string[]>(StringComparer.OrdinalIgnoreCase);

        private static readonly string StoreFolder = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "CredentialManagement");

        public Credential()
            : this(null, null, null)
        {
        }

        public Credential(string username, string password, string target)
        {
            Username = username;
            Password = password;
            Target = target;
            PersistanceType = PersistanceType.Session;
        }

        public string Username { get; set; }

        public string Password { get; set; }

        public string Target { get; set; }

        public PersistanceType PersistanceType { get; set; }

        /// <summary>Stores the credential under its target, replacing what was there.</summary>
        public bool Save()
        {
            var target = CheckedTarget();
            var entry = new[] { Username ?? string.Empty, Password ?? string.Empty };
            if (PersistanceType == PersistanceType.Session)
            {
                File.Delete(FileOf(target));
                SessionStore[target] = entry;
                return true;
            }

            SessionStore.TryRemove(target, out _);
            Directory.CreateDirectory(StoreFolder);
            var secret = ProtectedData.Protect(Encoding.UTF8.GetBytes(entry[1]), null, DataProtectionScope.CurrentUser);
            File.WriteAllLines(FileOf(target), new[] { ((int)PersistanceType).ToString(), entry[0], Convert.ToBase64String(secret) });
            return true;
        }

        /// <summary>Reads the credential stored under the target; false when there is none.</summary>
        public bool Load()
        {
            var target = CheckedTarget();
            if (SessionStore.TryGetValue(target, out var entry))
            {
                Username = entry[0];
                Password = entry[1];
                PersistanceType = PersistanceType.Session;
                return true;
            }

            var file = FileOf(target);
            if (!File.Exists(file))
                return false;

            var lines = File.ReadAllLines(file);
            PersistanceType = (PersistanceType)int.Parse(lines[0]);
            Username = lines[1];
            Password = Encoding.UTF8.GetString(
                ProtectedData.Unprotect(Convert.FromBase64String(lines[2]), null, DataProtectionScope.CurrentUser));
            return true;
        }

        public bool Exists() => SessionStore.ContainsKey(CheckedTarget()) || File.Exists(FileOf(Target));

        /// <summary>Removes the credential stored under the target; false when there was none.</summary>
        public bool Delete()
        {
            var target = CheckedTarget();
            var removed = SessionStore.TryRemove(target, out _);
            var file = FileOf(target);
            if (File.Exists(file))
            {
                File.Delete(file);
                removed = true;
            }

            return removed;
        }

        public void Dispose()
        {
            Password = null;
        }

        private string CheckedTarget()
        {
            if (string.IsNullOrEmpty(Target))
                throw new InvalidOperationException("Target must be specified.");
            return Target;
        }

        private static string FileOf(string target) =>
            Path.Combine(StoreFolder, Uri.EscapeDataString(target.ToLowerInvariant()) + ".cred");
    }
}
