-- XMPP server for the Jabber tests (Debian's prosody on 127.0.0.1:5222; .ci/run starts it and registers alice and bob, password "secret")
daemonize = false
pidfile = "/tmp/xmpp/prosody.pid"
data_path = "/tmp/xmpp/data"
log = { info = "/tmp/xmpp/prosody.log" }
interfaces = { "127.0.0.1" }
c2s_ports = { 5222 }
modules_enabled = { "roster", "saslauth", "disco", "ping" }
modules_disabled = { "s2s" }
c2s_require_encryption = false
allow_unencrypted_plain_auth = true
authentication = "internal_plain"
VirtualHost "localhost"
