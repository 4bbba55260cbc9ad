/*
 * Holds AMQP client settings as string key-value pairs, with typed properties that read by
 * converting the stored string and write by storing the value's ToString. A missing key reads as
 * the type's default, or as -1 for Port. The two hash methods produce the keys
 * AmqpConnectionHelper uses: one over every stored pair plus a seed, and one over the manager name
 * and the connection settings.
 */
using WelreRio.SqlServer.SSIS;
using static WelreRio.SqlServer.SSIS.Utils;
using HashCode = WelreRio.SqlServer.SSIS.Utils.HashCode;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Amqp;
using Amqp.Framing;
using System.Security.Cryptography.X509Certificates;

namespace WelreRio.AmqpClient
{
    public class ClientConfigs : Dictionary<string, string>
    {
        /// <summary>
        /// This setting is kept in a field, not in the dictionary. The constructor's parameters
        /// never set it and GetHashCode(string) ignores it, while GetHashCodeForConnection includes
        /// it.
        /// </summary>
        private bool _checkClientCertificateRevocation;

        /// <summary>
        /// The copy uses the default case-sensitive comparer whatever the source used, so only keys
        /// spelled exactly like the property names, such as "HostName", are read by the properties.
        /// </summary>
        public ClientConfigs(Dictionary<string, string> parameters)
        {
            foreach (var param in parameters)
            {
                Add(param.Key, param.Value);
            }
        }

        public string HostName
        {
            get => Get<string>(nameof(HostName));
            set => this[nameof(HostName)] = value;
        }

        public int Port
        {
            // A missing port reads as -1, not 0.
            get => Get<int>(nameof(Port), -1);
            set => this[nameof(Port)] = value.ToString();
        }
        public string Path
        {
            get => Get<string>(nameof(Path));
            set => this[nameof(Path)] = value;
        }
        public string Scheme
        {
            get => Get<string>(nameof(Scheme));
            set => this[nameof(Scheme)] = value;
        }
        public string UserName
        {
            get => Get<string>(nameof(UserName));
            set => this[nameof(UserName)] = value;
        }

        public string Password
        {
            get => Get<string>(nameof(Password));
            set => this[nameof(Password)] = value;
        }

        [ConnectionManagerProperty("CheckForCertificateRevocation", false)]
        public bool CheckClientCertificateRevocation
        {
            get => _checkClientCertificateRevocation;
            set => _checkClientCertificateRevocation = value;
        }

        public string ClientCertificatePath
        {
            get => Get<string>(nameof(ClientCertificatePath));
            set => this[nameof(ClientCertificatePath)] = value;
        }

        public string ClientCertificatePassword
        {
            get => Get<string>(nameof(ClientCertificatePassword));
            set => this[nameof(ClientCertificatePassword)] = value;
        }

        public bool SslEnabled
        {
            get => Get<bool>(nameof(SslEnabled));
            // Stored as "True" or "False", which the boolean converter reads back.
            set => this[nameof(SslEnabled)] = value.ToString();
        }
        public int RequestedConnectionTimeout
        {
            // A missing timeout reads as 0.
            get => Get<int>(nameof(RequestedConnectionTimeout));
            set => this[nameof(RequestedConnectionTimeout)] = value.ToString();
        }


        private T Get<T>(string fieldName, T def)
        {
            if (TryGetValue(fieldName, out var value))
            {
                // The stored text is converted with no fallback: "5671" gives 5671 for Port, but
                // text the converter cannot parse throws instead of returning the default.
                return (T)TypeDescriptor.GetConverter(typeof(T)).ConvertFromString(value);
            }

            return def;
        }
        private T Get<T>(string fieldName)
        {
            return Get<T>(fieldName, default(T));
        }

        public int GetHashCode(string additionalSeed)
        {
            // Each entry contributes its key and value joined, e.g. "Port" and "5671" as
            // "Port5671", followed by the seed. This overloads rather than overrides
            // object.GetHashCode.
            return (int)HashCode.OfEach(this.Select(a => a.Key + a.Value)).And(additionalSeed);
        }

        public int GetHashCodeForConnection(string originConnectionManager)
        {
            // Putting the manager name first gives two managers with identical settings separate
            // cache keys, and therefore separate sessions.
            return (int)HashCode.Of(originConnectionManager)
                .And(HostName)
                .And(Path)
                .And(Scheme)
                .And(Port)
                .And(UserName)
                .And(Password)
                .And(Path)
                .And(RequestedConnectionTimeout)
                .And(ClientCertificatePassword)
                .And(ClientCertificatePath)
                .And(SslEnabled)
                .And(CheckClientCertificateRevocation);
        }
    }
}
