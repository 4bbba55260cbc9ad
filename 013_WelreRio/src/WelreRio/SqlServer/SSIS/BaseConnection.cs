namespace WelreRio.SqlServer.SSIS {
    using System;

    /// <summary>
    /// Owns a connection that can be shared across uses; Close releases it only when it is not
    /// retained.
    /// </summary>
    internal abstract class BaseConnection : IDisposable {
        /// <summary>
        /// The connection-string keyword of RetainSameConnection.
        /// </summary>
        protected const string RetainSameConnectionPropName = "retainSameConnection";

        private bool? retainSameConnection;

        public abstract object Connect();

        public abstract void Dispose();

        protected BaseConnection() { }

        public bool RetainSameConnection {
            get { return retainSameConnection ?? DefaultRetainSameConnection; }
            set {
                // Switching from retained (explicit or default) to false disposes the shared
                // connection right away, so nothing stays open unowned.
                if (RetainSameConnection && !value) {
                    Dispose();
                }
                retainSameConnection = value;
            }
        }

        /// <summary>
        /// Unset means retained by default.
        /// </summary>
        protected virtual bool DefaultRetainSameConnection {
            get { return true; }
        }

        public void Close() {
            if (!RetainSameConnection) {
                Dispose();
            }
        }
    }
}
