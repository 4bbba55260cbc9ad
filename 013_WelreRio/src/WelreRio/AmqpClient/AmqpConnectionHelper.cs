/*
 * Opens and caches AMQP sessions for clients described by a ClientConfigs. GetConnectionWrapper
 * builds a ConnectionWrapper that hashes the settings twice. The first hash combines the settings
 * with the connection manager name and is the key into the static OriginSession cache. The second
 * combines them with the queue and a seed such as System or Producer, and is exposed as
 * ClientHashCode. GetOrCreateSession reuses a cached session for a key, or opens a new connection
 * and session and caches it, while CreateSession opens an uncached one on each call.
 * ReleaseResources removes the wrapper's cached entry and closes that session and its connection,
 * so it belongs after the last use of sessions taken from the cache.
 */
using Amqp;
using Amqp.Framing;
using WelreRio.SqlServer.SSIS;
using static WelreRio.SqlServer.SSIS.Utils;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;

namespace WelreRio.AmqpClient
{
    public static class AmqpConnectionHelper
    {
        /// <summary>
        /// The hash seeds of a consumer's and a producer's connection (the callers take their names), which keep
        /// the two apart on the same queue and settings.
        /// </summary>
        public const string System = nameof(System), Producer = nameof(Producer);

        /// <summary>
        /// Shared by every wrapper in the process and keyed by GetHashCodeForConnection, so
        /// wrappers with the same manager name and connection settings get the same session.
        /// </summary>
        private static readonly ConcurrentDictionary<int, Session> OriginSession = new ConcurrentDictionary<int, Session>();

        public static ConnectionWrapper GetConnectionWrapper(ClientConfigs clientConfigs, string originConnectionManager, string queue, string additionalHashSeed)
        {
            // The inner factory takes the manager name last; the arguments are only reordered
            // here.
            return ConnectionWrapper.GetConnectionWrapper(clientConfigs, queue, additionalHashSeed, originConnectionManager);
        }

        public class ConnectionWrapper
        {
            private readonly int _originalClientHashCode;
            private readonly int _originalConnectionHashCode;
            private readonly string _originalConnectionManager;
            private readonly ClientConfigs _clientConfigs;

            private ConnectionWrapper(ClientConfigs clientConfigs, string originConnectionManager, string queue, string additionalHashSeed)
            {
                _clientConfigs = clientConfigs;
                // This is the key ReleaseResources removes from the cache, fixed at construction
                // from this manager name.
                _originalConnectionHashCode = _clientConfigs.GetHashCodeForConnection(originConnectionManager);
                // The seed is appended to the queue name, so queue "orders" with seed Producer
                // hashes "ordersProducer"; a consumer and a producer on the same queue get
                // different ClientHashCode values.
                _originalClientHashCode = _clientConfigs.GetHashCode(queue + additionalHashSeed);
                _originalConnectionManager = originConnectionManager;
            }

            public static ConnectionWrapper GetConnectionWrapper(ClientConfigs clientConfigs, string queue, string additionalHashSeed, string originConnectionManager)
            {
                
                return new ConnectionWrapper(clientConfigs, originConnectionManager, queue, additionalHashSeed);
            }


            public int ClientHashCode => _originalClientHashCode;
            public string ConnectionManagerId => _originalConnectionManager;
            public Session GetOrCreateSession(string originConnectionManager = "")
            {
                Session session;
                // The key comes from the argument, not from the name stored at construction, so
                // ReleaseResources removes this entry only when the same name was given to the
                // wrapper.
                var key = _clientConfigs.GetHashCodeForConnection(originConnectionManager);
                if (OriginSession.TryGetValue(key, out var existedSession))
                {
                    session = existedSession;
                }
                else
                {
                    session = CreateConnectionWithSession(_clientConfigs);
                    // If another caller added the key first, TryAdd keeps the existing entry and
                    // this call still returns its own new session, which is then not in the cache.
                    OriginSession.TryAdd(key, session);
                }

                return session;
            }

            public Session CreateSession()
            {
                return CreateConnectionWithSession(_clientConfigs);
            }

            private Session CreateConnectionWithSession(ClientConfigs configs)
            {
                // Blocks on the asynchronous open, so every call opens a new connection; if the
                // connect fails, the exception reaches the caller and nothing is cached.
                return new Session(CreateConnectionFactory(configs).CreateAsync(CreateAddress(configs)).GetAwaiter().GetResult());
            }

            private Address CreateAddress(ClientConfigs configs)
            {
                return new Address(configs.HostName, configs.Port, configs.UserName, configs.Password, configs.Path,
                    configs.Scheme);
            }

            private ConnectionFactory CreateConnectionFactory(ClientConfigs configs)
            {
                // The string comparison is case-sensitive, so the scheme must be spelled exactly
                // as the enum member name to get TLS settings.
                if (configs.Scheme == AmqpConnectionManager.Schemes.Amqps.ToString())
                {
                    // Without a certificate path the TLS connection is made with no client
                    // certificate, and revocation checking still follows the setting.
                    if (!string.IsNullOrWhiteSpace(configs.ClientCertificatePath))
                    {
                        // The certificate file is opened with its own password, not the broker credential.
                        return new ConnectionFactory
                        {
                            SSL =
                            {
                                ClientCertificates = new X509CertificateCollection{new X509Certificate(configs.ClientCertificatePath, configs.ClientCertificatePassword)},
                                CheckCertificateRevocation = configs.CheckClientCertificateRevocation
                            },

                            TCP = { ReceiveTimeout = configs.RequestedConnectionTimeout ,SendTimeout = configs.RequestedConnectionTimeout },

                        };
                    }
                    else
                    {
                        return new ConnectionFactory
                        {

                            SSL =
                            {
                                CheckCertificateRevocation =  configs.CheckClientCertificateRevocation
                            },

                            TCP = { ReceiveTimeout = configs.RequestedConnectionTimeout ,SendTimeout = configs.RequestedConnectionTimeout },
                        };
                    }
                }
                else
                {

                    // Any other scheme gets a plain connection with only the TCP timeouts set.
                    return new ConnectionFactory
                    {
                        TCP = { ReceiveTimeout = configs.RequestedConnectionTimeout ,SendTimeout = configs.RequestedConnectionTimeout },
                    };
                }
            }

            public void ReleaseResources()
            {
                // The checks short-circuit in order: a zero key skips everything, and an entry
                // that is removed but already closed is dropped without closing anything.
                if (_originalConnectionHashCode != 0
                    && OriginSession.TryRemove(_originalConnectionHashCode, out var session)
                    && session != null
                    && session.IsClosed == false)
                {
                    session.Close();
                    // The connection is closed after its session, and only if it is still open.
                    if (session.Connection != null && session.Connection.IsClosed == false)
                    {
                        session.Connection?.Close();
                    }
                }
            }
        }
    }
}
