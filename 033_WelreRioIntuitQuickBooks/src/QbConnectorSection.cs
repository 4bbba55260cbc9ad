using System;
using System.Configuration;

namespace WelreRio.Intuit.QuickBooks
{
    /// <summary>How the gateway opens the company files in QuickBooks.</summary>
    public enum QbConnectionMode
    {
        /// <summary>As QuickBooks finds the file open already.</summary>
        Default,
        /// <summary>Alone: no other user can open the file meanwhile.</summary>
        Single,
        /// <summary>Shared with other users.</summary>
        Multi
    }

    /// <summary>
    /// The gateway's settings in the program's configuration file: the listening port and
    /// address, the log, the company-file mode, when idle sessions close, SSL and the users.
    /// </summary>
    public sealed class QbConnectorSection : ConfigurationSection
    {
        [ConfigurationProperty("openStart", DefaultValue = false)]
        public bool OpenStart
        {
            get { return (bool)this["openStart"]; }
            set { this["openStart"] = value; }
        }

        [ConfigurationProperty("port", DefaultValue = 3081)]
        [IntegerValidator(MinValue = 1, MaxValue = 65535)]
        public int Port
        {
            get { return (int)this["port"]; }
            set { this["port"] = value; }
        }

        /// <summary>The log file; empty means no log.</summary>
        [ConfigurationProperty("logFile", DefaultValue = "")]
        public string LogFile
        {
            get { return (string)this["logFile"]; }
            set { this["logFile"] = value; }
        }

        [ConfigurationProperty("connectionMode", DefaultValue = QbConnectionMode.Default)]
        public QbConnectionMode ConnectionMode
        {
            get { return (QbConnectionMode)this["connectionMode"]; }
            set { this["connectionMode"] = value; }
        }

        /// <summary>"Any", or the one local address the gateway listens on.</summary>
        [ConfigurationProperty("acceptAddress", DefaultValue = "Any")]
        public string AcceptAddress
        {
            get { return (string)this["acceptAddress"]; }
            set { this["acceptAddress"] = value; }
        }

        /// <summary>Minutes after which an unused QuickBooks session closes; 0 keeps it open.</summary>
        [ConfigurationProperty("inactiveClose", DefaultValue = 0)]
        public int InactiveClose
        {
            get { return (int)this["inactiveClose"]; }
            set { this["inactiveClose"] = value; }
        }

        /// <summary>Empty for no SSL, "embedded" for the built-in certificate, else a .pfx file.</summary>
        [ConfigurationProperty("sslCertificateFile", DefaultValue = "")]
        public string SslCertificateFile
        {
            get { return (string)this["sslCertificateFile"]; }
            set { this["sslCertificateFile"] = value; }
        }

        [ConfigurationProperty("sslCertificatePassword", DefaultValue = "")]
        public string SslCertificatePassword
        {
            get { return (string)this["sslCertificatePassword"]; }
            set { this["sslCertificatePassword"] = value; }
        }

        [ConfigurationProperty("users", IsDefaultCollection = false)]
        [ConfigurationCollection(typeof(UserCollection))]
        public UserCollection Users
        {
            get { return (UserCollection)this["users"]; }
        }

        /// <summary>
        /// The section is always written whole: saved in "modified" mode, Mono leaves out a users
        /// list that was read from the file and not changed, and the users would be lost.
        /// </summary>
        protected override string SerializeSection(ConfigurationElement parentElement, string name, ConfigurationSaveMode saveMode)
        {
            return base.SerializeSection(parentElement, name, ConfigurationSaveMode.Full);
        }
    }

    /// <summary>A gateway user: name, password hash (QbServer.GetPasswordHash) and company file.</summary>
    public sealed class User : ConfigurationElement
    {
        [ConfigurationProperty("name", IsRequired = true, IsKey = true)]
        public string Name
        {
            get { return (string)this["name"]; }
            set { this["name"] = value; }
        }

        [ConfigurationProperty("password", DefaultValue = "")]
        public string Password
        {
            get { return (string)this["password"]; }
            set { this["password"] = value; }
        }

        [ConfigurationProperty("file", DefaultValue = "")]
        public string File
        {
            get { return (string)this["file"]; }
            set { this["file"] = value; }
        }
    }

    public sealed class UserCollection : ConfigurationElementCollection
    {
        public void Add(User user)
        {
            BaseAdd(user);
        }

        public void Remove(string name)
        {
            BaseRemove(name);
        }

        protected override ConfigurationElement CreateNewElement()
        {
            return new User();
        }

        protected override object GetElementKey(ConfigurationElement element)
        {
            return ((User)element).Name;
        }
    }
}
