using System.Collections.Generic;
using com.torvinex.rpc.userservice;
using UnityEngine;

namespace com.torvinex.network
{
    /// <summary>
    /// The account this device signs in with, kept in PlayerPrefs. Cinta is the account the server
    /// gave on the first sign-in; null means the device has never signed in.
    /// </summary>
    public class AuthSettings
    {
        private const string CintaKey = "AuthSettings.Cinta";
        private const string ClideKey = "AuthSettings.Clide";
        private const string UsernameKey = "AuthSettings.Username";

        public string Cinta;

        /// <summary>
        /// The player profile the account plays.
        /// </summary>
        public string Clide;

        public string Username;

        /// <summary>
        /// Profiles the last sign-in found for the device's other accounts; not saved.
        /// </summary>
        public List<LoginConflict> Conflicts;

        public static AuthSettings Load()
        {
            var settings = new AuthSettings();
            settings.Cinta = Read(CintaKey);
            settings.Clide = Read(ClideKey);
            settings.Username = Read(UsernameKey);
            return settings;
        }

        public void Save()
        {
            Write(CintaKey, Cinta);
            Write(ClideKey, Clide);
            Write(UsernameKey, Username);
            PlayerPrefs.Save();
        }

        private static string Read(string key)
        {
            return PlayerPrefs.HasKey(key) ? PlayerPrefs.GetString(key) : null;
        }

        private static void Write(string key, string value)
        {
            if (value == null)
            {
                PlayerPrefs.DeleteKey(key);
            }
            else
            {
                PlayerPrefs.SetString(key, value);
            }
        }
    }
}
