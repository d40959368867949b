/*
 * Keeps per-user settings through ApplicationSettingsBase. Each property reads and writes the base
 * indexer under its own name. Until a value has been saved, the string in its DefaultSettingValue
 * attribute is converted to the property's type and returned. The whole program shares the one
 * instance from Default, and changes stay in memory until Save is called on it.
 */
using System.Configuration;
using System.Drawing;
using System.Windows.Forms;

namespace GALNOTIA.Properties
{
    /// <summary>
    /// The program's user settings. The server names default to this machine.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the instance so its settings may be read and written from more than
        /// one thread; the wrapped object is built once, when the class is first used.
        /// </summary>
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("127.0.0.1")]
        public string DataServer
        {
            // The indexer key must match the property name, since the base class builds one
            // setting per property; a misspelt key throws instead of returning null.
            get { return (string)this["DataServer"]; }
            set { this["DataServer"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("127.0.0.1")]
        public string FeedServer
        {
            get { return (string)this["FeedServer"]; }
            set { this["FeedServer"] = value; }
        }

        /// <summary>
        /// Unlike the other server settings, this default carries a port after the host.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("127.0.0.1:8080")]
        public string WinServer
        {
            get { return (string)this["WinServer"]; }
            set { this["WinServer"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("127.0.0.1")]
        public string ChartServer
        {
            get { return (string)this["ChartServer"]; }
            set { this["ChartServer"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string Username
        {
            get { return (string)this["Username"]; }
            set { this["Username"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string Symbol
        {
            get { return (string)this["Symbol"]; }
            set { this["Symbol"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string Style
        {
            get { return (string)this["Style"]; }
            set { this["Style"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("Maximized")]
        public FormWindowState WindowState
        {
            get { return (FormWindowState)this["WindowState"]; }
            set { this["WindowState"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0, 0")]
        public Point LastPositionSnapQuote
        {
            get { return (Point)this["LastPositionSnapQuote"]; }
            set { this["LastPositionSnapQuote"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0, 0")]
        public Point LastLocationFindSymbol
        {
            get { return (Point)this["LastLocationFindSymbol"]; }
            set { this["LastLocationFindSymbol"] = value; }
        }
    }
}
