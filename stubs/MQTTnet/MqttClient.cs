// Stand-in for MQTTnet 4's client (MQTTnet 4 is not served for net48): an MQTT 3.1 / 3.1.1 / 5.0 client over TCP or TLS.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Runtime.ExceptionServices;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using MQTTnet.Protocol;

namespace MQTTnet.Client
{
    public interface IMqttClient : IDisposable
    {
        bool IsConnected { get; }

        event Func<MqttApplicationMessageReceivedEventArgs, Task> ApplicationMessageReceivedAsync;

        Task ConnectAsync(MqttClientOptions options);

        Task ReconnectAsync();

        Task DisconnectAsync();

        Task SubscribeAsync(MqttClientSubscribeOptions options);

        Task PublishAsync(MqttApplicationMessage applicationMessage);
    }

    /// <summary>
    /// One broker session: CONNECT/CONNACK, PUBLISH at QoS 0 or 1, SUBSCRIBE/SUBACK, PINGREQ every keep-alive
    /// period and DISCONNECT. A reader thread raises received messages and completes the acknowledgements waited on.
    /// </summary>
    internal class MqttClient : IMqttClient
    {
        const int CONNECT = 1, CONNACK = 2, PUBLISH = 3, PUBACK = 4, SUBSCRIBE = 8, SUBACK = 9, PINGREQ = 12, DISCONNECT = 14;

        readonly object writeLock = new object();
        readonly ConcurrentDictionary<int, TaskCompletionSource<byte[]>> pending = new ConcurrentDictionary<int, TaskCompletionSource<byte[]>>();
        MqttClientOptions options;
        TcpClient tcp;
        Stream stream;
        Timer keepAlive;
        int lastPacketId;
        volatile bool connected;

        public bool IsConnected => connected;

        public event Func<MqttApplicationMessageReceivedEventArgs, Task> ApplicationMessageReceivedAsync;

        public Task ConnectAsync(MqttClientOptions options) => Task.Run(() => Connect(options));

        public Task ReconnectAsync() => Task.Run(() => Connect(options ?? throw new InvalidOperationException("The MQTT client was never connected.")));

        public Task DisconnectAsync() => Task.Run(() =>
        {
            if (connected)
                Write(DISCONNECT << 4, new byte[0]);
            Close();
        });

        public Task SubscribeAsync(MqttClientSubscribeOptions subscribeOptions) => Task.Run(() =>
        {
            var body = new MemoryStream();
            int packetId = NextPacketId();
            WriteUInt16(body, packetId);
            if (options.ProtocolLevel == 5)
                body.WriteByte(0); // no properties
            foreach (var filter in subscribeOptions.TopicFilters)
            {
                WriteString(body, filter.Key);
                body.WriteByte((byte)filter.Value);
            }
            Send(SUBSCRIBE << 4 | 2, body.ToArray(), packetId);
        });

        public Task PublishAsync(MqttApplicationMessage message) => Task.Run(() =>
        {
            var body = new MemoryStream();
            int qos = (int)message.QualityOfServiceLevel;
            int packetId = qos > 0 ? NextPacketId() : 0;
            WriteString(body, message.Topic);
            if (qos > 0)
                WriteUInt16(body, packetId);
            if (options.ProtocolLevel == 5)
                body.WriteByte(0); // no properties
            var payload = message.PayloadSegment;
            if (payload.Array != null)
                body.Write(payload.Array, payload.Offset, payload.Count);
            Send(PUBLISH << 4 | qos << 1, body.ToArray(), packetId);
        });

        public void Dispose() => Close();

        void Connect(MqttClientOptions connectOptions)
        {
            Close();
            options = connectOptions;
            int timeout = options.Timeout > TimeSpan.Zero ? (int)options.Timeout.TotalMilliseconds : Timeout.Infinite;
            try
            {
                tcp = new TcpClient();
                if (!Wait(tcp.ConnectAsync(options.Server, options.Port), timeout))
                    throw new TimeoutException("Connecting to the MQTT broker " + options.Server + ":" + options.Port + " timed out.");
                tcp.ReceiveTimeout = Math.Max(timeout, 0);
                Stream s = tcp.GetStream();
                var tls = options.TlsOptions;
                if (tls.UseTls)
                {
                    var ssl = new SslStream(s, false, (sender, certificate, chain, errors) => tls.CertificateValidationHandler != null
                        ? tls.CertificateValidationHandler(new MqttClientCertificateValidationEventArgs { Certificate = certificate })
                        : errors == SslPolicyErrors.None);
                    // the protocols the process allows (Utils.EnableStrongTls sets them)
                    ssl.AuthenticateAsClient(options.Server, new X509CertificateCollection(tls.ClientCertificates.ToArray()),
                        (SslProtocols)ServicePointManager.SecurityProtocol, false);
                    s = ssl;
                }
                stream = s;

                var body = new MemoryStream();
                WriteString(body, options.ProtocolLevel == 3 ? "MQIsdp" : "MQTT");
                body.WriteByte((byte)options.ProtocolLevel);
                body.WriteByte((byte)((options.Username != null ? 0x80 : 0) | (options.Password != null ? 0x40 : 0) | (options.CleanSession ? 0x02 : 0)));
                int keepAliveSeconds = (int)options.KeepAlivePeriod.TotalSeconds;
                WriteUInt16(body, keepAliveSeconds);
                if (options.ProtocolLevel == 5)
                {
                    var properties = new MemoryStream();
                    if (options.SessionExpiryInterval != 0)
                    {
                        properties.WriteByte(0x11); // session expiry interval
                        WriteUInt16(properties, (int)(options.SessionExpiryInterval >> 16));
                        WriteUInt16(properties, (int)(options.SessionExpiryInterval & 0xFFFF));
                    }
                    WriteVariableLength(body, (int)properties.Length);
                    properties.WriteTo(body);
                }
                WriteString(body, options.ClientId);
                if (options.Username != null)
                    WriteString(body, options.Username);
                if (options.Password != null)
                    WriteString(body, options.Password);
                Write(CONNECT << 4, body.ToArray());

                byte[] connack = ReadPacket(s, out int header);
                if (header >> 4 != CONNACK)
                    throw new IOException("The MQTT broker answered CONNECT with packet type " + (header >> 4) + ".");
                // byte 1 is the 3.1.1 return code / the 5.0 reason code: 0 means accepted
                if (connack[1] != 0)
                    throw new IOException("The MQTT broker refused the connection (code " + connack[1] + ").");

                tcp.ReceiveTimeout = 0;
                connected = true;
                new Thread(ReadLoop) { IsBackground = true, Name = "MQTT reader" }.Start(s);
                if (keepAliveSeconds > 0)
                    keepAlive = new Timer(_ => Ping(), null, keepAliveSeconds * 1000, keepAliveSeconds * 1000);
            }
            catch
            {
                Close();
                throw;
            }
        }

        void ReadLoop(object state)
        {
            var s = (Stream)state;
            try
            {
                while (true)
                {
                    byte[] body = ReadPacket(s, out int header);
                    switch (header >> 4)
                    {
                        case PUBLISH:
                            OnPublish(header, body);
                            break;
                        case PUBACK:
                        case SUBACK:
                            if (pending.TryRemove(body[0] << 8 | body[1], out var waiter))
                                waiter.TrySetResult(body);
                            break;
                    }
                }
            }
            catch (Exception)
            {
                // a dropped connection ends this session; one closed on purpose or replaced is already gone
                if (ReferenceEquals(stream, s))
                    Close();
            }
        }

        void OnPublish(int header, byte[] body)
        {
            int qos = header >> 1 & 3;
            int pos = 0;
            int topicLength = body[0] << 8 | body[1];
            string topic = Encoding.UTF8.GetString(body, 2, topicLength);
            pos += 2 + topicLength;
            int packetId = 0;
            if (qos > 0)
            {
                packetId = body[pos] << 8 | body[pos + 1];
                pos += 2;
            }
            if (options.ProtocolLevel == 5)
            {
                int propertiesLength = ReadVariableLength(body, ref pos);
                pos += propertiesLength;
            }

            var payload = new byte[body.Length - pos];
            Buffer.BlockCopy(body, pos, payload, 0, payload.Length);
            var args = new MqttApplicationMessageReceivedEventArgs(new MqttApplicationMessage
            {
                Topic = topic,
                PayloadSegment = new ArraySegment<byte>(payload),
                QualityOfServiceLevel = (MqttQualityOfServiceLevel)qos
            });
            var handlers = ApplicationMessageReceivedAsync;
            if (handlers != null)
                foreach (Func<MqttApplicationMessageReceivedEventArgs, Task> handler in handlers.GetInvocationList())
                    handler(args).GetAwaiter().GetResult();

            if (qos == 1 && args.AutoAcknowledge)
                Write(PUBACK << 4, new[] { (byte)(packetId >> 8), (byte)packetId });
        }

        void Ping()
        {
            try
            {
                if (connected)
                    Write(PINGREQ << 4, new byte[0]);
            }
            catch (Exception)
            {
                // the reader sees the broken connection and closes it
            }
        }

        /// <summary>Writes a packet; one with a packet id waits for the broker's acknowledgement of it.</summary>
        void Send(int header, byte[] body, int packetId)
        {
            if (packetId == 0)
            {
                Write(header, body);
                return;
            }
            var waiter = new TaskCompletionSource<byte[]>();
            pending[packetId] = waiter;
            Write(header, body);
            if (!Wait(waiter.Task, options.Timeout > TimeSpan.Zero ? (int)options.Timeout.TotalMilliseconds : Timeout.Infinite))
            {
                pending.TryRemove(packetId, out _);
                throw new TimeoutException("The MQTT broker did not acknowledge packet " + packetId + " in time.");
            }
        }

        void Write(int header, byte[] body)
        {
            var packet = new MemoryStream();
            packet.WriteByte((byte)header);
            WriteVariableLength(packet, body.Length);
            packet.Write(body, 0, body.Length);
            lock (writeLock)
            {
                if (stream == null)
                    throw new InvalidOperationException("The MQTT client is not connected.");
                stream.Write(packet.GetBuffer(), 0, (int)packet.Length);
                stream.Flush();
            }
        }

        void Close()
        {
            connected = false;
            keepAlive?.Dispose();
            keepAlive = null;
            lock (writeLock)
            {
                stream?.Dispose();
                stream = null;
            }
            tcp?.Close();
            tcp = null;
            foreach (int id in pending.Keys)
                if (pending.TryRemove(id, out var waiter))
                    waiter.TrySetException(new IOException("The connection to the MQTT broker was closed."));
        }

        int NextPacketId() => (int)((uint)Interlocked.Increment(ref lastPacketId) % 65535) + 1;

        static bool Wait(Task task, int timeout)
        {
            try
            {
                return task.Wait(timeout);
            }
            catch (AggregateException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        static byte[] ReadPacket(Stream s, out int header)
        {
            header = ReadByte(s);
            int length = 0, shift = 0, b;
            do
            {
                b = ReadByte(s);
                length |= (b & 0x7F) << shift;
                shift += 7;
            } while ((b & 0x80) != 0);

            var body = new byte[length];
            for (int read = 0; read < length;)
            {
                int n = s.Read(body, read, length - read);
                if (n <= 0)
                    throw new EndOfStreamException("The MQTT broker closed the connection.");
                read += n;
            }
            return body;
        }

        static int ReadByte(Stream s)
        {
            int b = s.ReadByte();
            if (b < 0)
                throw new EndOfStreamException("The MQTT broker closed the connection.");
            return b;
        }

        static int ReadVariableLength(byte[] data, ref int pos)
        {
            int value = 0, shift = 0, b;
            do
            {
                b = data[pos++];
                value |= (b & 0x7F) << shift;
                shift += 7;
            } while ((b & 0x80) != 0);
            return value;
        }

        static void WriteVariableLength(Stream s, int value)
        {
            do
            {
                int b = value & 0x7F;
                value >>= 7;
                s.WriteByte((byte)(value > 0 ? b | 0x80 : b));
            } while (value > 0);
        }

        static void WriteUInt16(Stream s, int value)
        {
            s.WriteByte((byte)(value >> 8));
            s.WriteByte((byte)value);
        }

        static void WriteString(Stream s, string value)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(value ?? string.Empty);
            WriteUInt16(s, bytes.Length);
            s.Write(bytes, 0, bytes.Length);
        }
    }
}
