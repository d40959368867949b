// Stands in for the advisors' web service, which can't be had: the stand-in keeps the user data in
// a folder on this machine, one file per entry, under the client id and licence the caller passes
// (entries stored under the licence "Public" are shared by all clients). It only ever answers what
// was stored through it: an entry never stored reads as nothing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace GALNOTIA.modulusfe.platform
{
    public class Service
    {
        private const string PublicLicense = "Public";

        /// <summary>Where the entries are kept; by default UserData next to the program.</summary>
        public static string DataFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "UserData");

        private static readonly object Sync = new object();

        private static string Encode(string text)
        {
            var sb = new StringBuilder();
            foreach (byte b in Encoding.UTF8.GetBytes(text ?? ""))
                sb.Append(b.ToString("x2"));
            return sb.Length == 0 ? "_" : sb.ToString();
        }

        private static string Decode(string name)
        {
            if (name == "_")
                return "";
            var bytes = new byte[name.Length / 2];
            for (int i = 0; i < bytes.Length; i++)
                bytes[i] = Convert.ToByte(name.Substring(2 * i, 2), 16);
            return Encoding.UTF8.GetString(bytes);
        }

        private static string Folder(string clientId, string license)
        {
            if (license == PublicLicense)
                return Path.Combine(DataFolder, "public");
            return Path.Combine(DataFolder, "clients", Encode(clientId), Encode(license));
        }

        private static object[] Keys(string folder, string prefix)
        {
            if (!Directory.Exists(folder))
                return new object[0];
            return Directory.GetFiles(folder, "*.dat")
                .Select(f => Decode(Path.GetFileNameWithoutExtension(f)))
                .Where(k => prefix == null || k.StartsWith(prefix, StringComparison.Ordinal))
                .OrderBy(k => k, StringComparer.Ordinal)
                .Cast<object>()
                .ToArray();
        }

        /// <summary>The entry stored under this client, licence and key, or null when none was stored.</summary>
        public string GetUserData(string clientId, string password, string license, string key)
        {
            lock (Sync)
            {
                string file = Path.Combine(Folder(clientId, license), Encode(key) + ".dat");
                return File.Exists(file) ? File.ReadAllText(file, Encoding.UTF8) : null;
            }
        }

        /// <summary>Keys of the entries stored under this client and licence.</summary>
        public object[] ListUserData(string clientId, string password, string license)
        {
            lock (Sync)
                return Keys(Folder(clientId, license), null);
        }

        /// <summary>Keys of the shared entries that start with <paramref name="prefix"/>.</summary>
        public object[] ListPublicData(string prefix)
        {
            lock (Sync)
                return Keys(Folder(null, PublicLicense), prefix);
        }

        /// <summary>Stores an entry; empty data removes it.</summary>
        public void SetUserData(string clientId, string password, string license, string key, string data)
        {
            lock (Sync)
            {
                string folder = Folder(clientId, license);
                string file = Path.Combine(folder, Encode(key) + ".dat");
                if (string.IsNullOrEmpty(data))
                {
                    if (File.Exists(file))
                        File.Delete(file);
                    return;
                }
                Directory.CreateDirectory(folder);
                File.WriteAllText(file, data, Encoding.UTF8);
            }
        }
    }
}
