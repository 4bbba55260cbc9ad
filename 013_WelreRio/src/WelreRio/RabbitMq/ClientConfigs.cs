/*
 * Keeps RabbitMQ client settings as a string-to-string dictionary and puts typed properties over
 * it. Each getter reads a key and turns the stored text into the property's type with the
 * TypeDescriptor converter for that type, or returns a default when the key is absent. Setters
 * write the value back as text, mostly through ToString. Two hashing methods build an int from the
 * entries: one uses every entry, the other only the connection settings plus a caller-supplied
 * name.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using WelreRio.SqlServer.SSIS;
using static WelreRio.SqlServer.SSIS.Utils;
using HashCode = WelreRio.SqlServer.SSIS.Utils.HashCode;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using System.ComponentModel;

namespace WelreRio.RabbitMq
{
    public class ClientConfigs : Dictionary<string, string>
    {
        /// <summary>
        /// Copies every entry into this dictionary, which uses the default case-sensitive comparer,
        /// so a source key "hostname" is not found by HostName, which looks up "Hostname".
        /// </summary>
        public ClientConfigs(Dictionary<string, string> parameters)
        {
            foreach (var param in parameters)
            {
                this.Add(param.Key, param.Value);
            }
        }

        #region Connection Tab

        /// <summary>
        /// The stored key is spelled "Hostname"; when it is missing the getter returns null.
        /// </summary>
        public string HostName
        {
            get
            {
                return GetProperty<string>("Hostname");
            }
            set
            {
                this["Hostname"] = value;
            }
        }

        /// <summary>
        /// Falls back to -1 when the key is missing, while RequestedConnectionTimeout falls back to
        /// 0. A present but non-numeric value makes the converter throw instead of returning -1.
        /// </summary>
        public int Port
        {
            get
            {
                return GetProperty<int>("Port", -1);
            }
            set
            {
                this["Port"] = value.ToString();
            }
        }

        public string VirtualHost
        {
            get
            {
                return GetProperty<string>("VirtualHost");
            }
            set
            {
                this["VirtualHost"] = value;
            }
        }
        public string UserName
        {
            get
            {
                return GetProperty<string>("Username");
            }
            set
            {
                this["Username"] = value;
            }
        }
        public string Password
        {
            get
            {
                return GetProperty<string>("Password");
            }
            set
            {
                this["Password"] = value;
            }
        }

        public string ClientCertificatePath
        {
            get
            {
                return GetProperty<string>("ClientCertificatePath");
            }
            set
            {
                this["ClientCertificatePath"] = value;
            }
        }

        public string ClientCertificatePassword
        {
            get
            {
                return GetProperty<string>("ClientCertificatePassword");
            }
            set
            {
                this["ClientCertificatePassword"] = value;
            }
        }

        /// <summary>
        /// Stored as "True" or "False" by bool.ToString; a missing key reads as false.
        /// </summary>
        public bool SslEnabled
        {
            get
            {
                return GetProperty<bool>("SslEnabled");
            }
            set
            {
                this["SslEnabled"] = value.ToString();
            }
        }

        public bool CheckClientCertificateRevocation
        {
            get
            {
                return GetProperty<bool>("CheckClientCertificateRevocation");
            }
            set
            {
                this["CheckClientCertificateRevocation"] = value.ToString();
            }
        }

        /// <summary>
        /// A missing key reads as 0 through default(int).
        /// </summary>
        public int RequestedConnectionTimeout
        {
            get
            {
                return GetProperty<int>("RequestedConnectionTimeout");
            }
            set
            {
                this["RequestedConnectionTimeout"] = value.ToString();
            }
        }

        #endregion

        #region Exchange Tab

        public bool AutoAck
        {
            get
            {
                return GetProperty<bool>("AutoAck", false);
            }
            set
            {
                this["AutoAck"] = value.ToString();
            }
        }

        public string Exchange
        {
            get
            {
                return GetProperty<string>("Exchange", string.Empty);
            }
            set
            {
                this["Exchange"] = value.ToString();
            }
        }

        /// <summary>
        /// ExchangeType below stores and returns a plain string, not a value of this enum.
        /// </summary>
        [TypeConverter(typeof(EnumDescriptionConverter))]
        public enum ExchangeTypes
        {
            [Description("Direct")]
            Direct = 0,

            [Description("Fanout")]
            Fanout = 1,

            [Description("Headers")]
            Headers = 2,

            [Description("Topic")]
            Topic = 3
        }

        public string ExchangeType
        {
            get
            {
                // Lowercases the stored text, so "Topic" is returned as "topic"; a missing key
                // gives an empty string, which ToLower leaves empty.
                return GetProperty<string>("ExchangeType", string.Empty).ToLower();
            }
            set
            {
                this["ExchangeType"] = value.ToString();
            }
        }
        public bool ExchangeAutoCreate
        {
            get
            {
                return GetProperty<bool>("ExchangeAutoCreate");
            }
            set
            {
                this["ExchangeAutoCreate"] = value.ToString();
            }
        }

        public bool IsExchangeDurable
        {
            get
            {
                return GetProperty<bool>("IsExchangeDurable");
            }
            set
            {
                this["IsExchangeDurable"] = value.ToString();
            }
        }

        public string RoutingKey
        {
            get
            {
                return GetProperty<string>("RoutingKey", string.Empty);
            }
            set
            {
                this["RoutingKey"] = value;
            }
        }

        public bool IsQueueDurable
        {
            get
            {
                return GetProperty<bool>("IsQueueDurable");
            }
            set
            {
                this["IsQueueDurable"] = value.ToString();
            }
        }
        public bool IsQueueExclusive
        {
            get
            {
                return GetProperty<bool>("IsQueueExclusive");
            }
            set
            {
                this["IsQueueExclusive"] = value.ToString();
            }
        }
        public bool QueueAutoDelete
        {
            get
            {
                return GetProperty<bool>("QueueAutoDelete");
            }
            set
            {
                this["QueueAutoDelete"] = value.ToString();
            }
        }
        public bool QueueAutoCreate
        {
            get
            {
                return GetProperty<bool>("QueueAutoCreate");
            }
            set
            {
                this["QueueAutoCreate"] = value.ToString();
            }
        }
        #endregion


        #region Common

        /// <summary>
        /// Text that the converter for T cannot parse, such as "abc" for an int, throws rather than
        /// returning def. def is used only when the key is absent.
        /// </summary>
        private T GetProperty<T>(string key, T def)
        {
            string value;
            if (this.TryGetValue(key, out value))
                return (T)System.ComponentModel.TypeDescriptor.GetConverter(typeof(T)).ConvertFromString(value);
            else
                return def;
        }

        /// <summary>
        /// The default is default(T): null for string, false for bool and 0 for int.
        /// </summary>
        private T GetProperty<T>(string key)
        {
            return GetProperty<T>(key, default(T));
        }

        /// <summary>
        /// Each entry is folded in as its key and value joined with no separator, so Port with
        /// "5672" contributes "Port5672". Because of this, the pairs ("ab", "c") and ("a", "bc")
        /// contribute the same text. The seed is folded in after all entries.
        /// </summary>
        public int GetHashCode(string additionalSeed)
        {
            return (int)HashCode.OfEach(this.Select(x => x.Key + x.Value)).And(additionalSeed);
        }

        /// <summary>
        /// Combines the origin name with the connection-level settings only, so two configs that
        /// differ only in exchange or queue settings feed identical values into the hash. Each
        /// getter is evaluated here, so a stored Port or timeout that cannot be parsed throws from
        /// this call. The resulting chain is cast to int.
        /// </summary>
        public int GetHashCodeForConnection(string originConnectionManager)
        {
            return (int)HashCode.Of(originConnectionManager)
                .And(this.HostName)
                .And(this.Port)
                .And(this.UserName)
                .And(this.Password)
                .And(this.VirtualHost)
                .And(this.RequestedConnectionTimeout)
                .And(this.ClientCertificatePassword)
                .And(this.ClientCertificatePath)
                .And(this.SslEnabled)
                .And(this.CheckClientCertificateRevocation);
        }
        #endregion
    }
}
