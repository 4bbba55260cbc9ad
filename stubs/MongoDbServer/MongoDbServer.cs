// Loopback replacement of a MongoDB server for the tests: the wire protocol (OP_QUERY handshake, OP_MSG commands) and the
// commands the MongoDB driver sends for the destination's calls (hello, ping, buildInfo, find, insert, endSessions), over
// collections kept in memory. Documents are read and written with the served MongoDB.Bson library.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using MongoDB.Bson;
using MongoDB.Bson.IO;
using MongoDB.Bson.Serialization;

namespace MongoDbServer
{
    public sealed class MongoDbServer : IDisposable
    {
        const int OpReply = 1, OpQuery = 2004, OpMsg = 2013;
        readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        readonly Dictionary<string, List<BsonDocument>> collections = new Dictionary<string, List<BsonDocument>>();
        int requestId;

        public MongoDbServer()
        {
            listener.Start();
            new Thread(Accept) { IsBackground = true }.Start();
        }

        /// <summary>"127.0.0.1:port", for a mongodb:// URL.</summary>
        public string Host { get { return "127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port; } }

        /// <summary>The documents of "database.collection" (created empty on first use).</summary>
        public List<BsonDocument> Collection(string ns)
        {
            lock (collections)
            {
                if (!collections.TryGetValue(ns, out var documents))
                    collections[ns] = documents = new List<BsonDocument>();
                return documents;
            }
        }

        public void Dispose() { listener.Stop(); }

        void Accept()
        {
            try
            {
                while (true)
                {
                    var client = listener.AcceptTcpClient();
                    new Thread(() => Serve(client)) { IsBackground = true }.Start();
                }
            }
            catch (SocketException) { }
            catch (ObjectDisposedException) { }
        }

        void Serve(TcpClient client)
        {
            using (client)
            using (var stream = client.GetStream())
            {
                var reader = new BinaryReader(stream);
                try
                {
                    while (true)
                    {
                        int length = reader.ReadInt32(), id = reader.ReadInt32();
                        reader.ReadInt32();
                        int opCode = reader.ReadInt32();
                        var body = new BinaryReader(new MemoryStream(reader.ReadBytes(length - 16)));
                        if (opCode == OpQuery)
                        {
                            body.ReadInt32();
                            string ns = CString(body);
                            body.ReadInt32();
                            body.ReadInt32();
                            var reply = Run(ns.Substring(0, ns.IndexOf('.')), Document(body), new List<BsonDocument>());
                            Write(stream, id, OpReply, w => { w.Write(0); w.Write(0L); w.Write(0); w.Write(1); w.Write(reply.ToBson()); });
                        }
                        else if (opCode == OpMsg)
                        {
                            body.ReadUInt32();
                            BsonDocument command = null;
                            var items = new List<BsonDocument>();
                            while (body.BaseStream.Position < body.BaseStream.Length)
                            {
                                if (body.ReadByte() == 0)
                                    command = Document(body);
                                else
                                {
                                    long end = body.BaseStream.Position + body.ReadInt32();
                                    CString(body);
                                    while (body.BaseStream.Position < end)
                                        items.Add(Document(body));
                                }
                            }
                            var reply = Run(command["$db"].AsString, command, items);
                            Write(stream, id, OpMsg, w => { w.Write(0); w.Write((byte)0); w.Write(reply.ToBson()); });
                        }
                        else
                            return;
                    }
                }
                catch (EndOfStreamException) { }
                catch (IOException) { }
            }
        }

        BsonDocument Run(string database, BsonDocument command, List<BsonDocument> items)
        {
            string name = command.GetElement(0).Name;
            switch (name.ToLowerInvariant())
            {
                case "ismaster":
                case "hello":
                    return new BsonDocument { { "ismaster", true }, { "helloOk", true }, { "maxBsonObjectSize", 16 * 1024 * 1024 }, { "maxMessageSizeBytes", 48000000 },
                        { "maxWriteBatchSize", 100000 }, { "localTime", DateTime.UtcNow }, { "minWireVersion", 0 }, { "maxWireVersion", 17 }, { "ok", 1 } };
                case "ping":
                case "endsessions":
                    return new BsonDocument("ok", 1);
                case "buildinfo":
                    return new BsonDocument { { "version", "6.0.0" }, { "versionArray", new BsonArray { 6, 0, 0, 0 } }, { "ok", 1 } };
                case "find":
                {
                    var documents = Collection(database + "." + command[0].AsString);
                    IEnumerable<BsonDocument> found;
                    lock (documents) found = documents.Where(d => Matches(d, command.GetValue("filter", new BsonDocument()).AsBsonDocument)).ToList();
                    if (command.Contains("limit") && command["limit"].ToInt32() > 0)
                        found = found.Take(command["limit"].ToInt32());
                    return new BsonDocument { { "cursor", new BsonDocument { { "id", 0L }, { "ns", database + "." + command[0].AsString }, { "firstBatch", new BsonArray(found) } } }, { "ok", 1 } };
                }
                case "insert":
                {
                    var documents = Collection(database + "." + command[0].AsString);
                    var inserted = command.Contains("documents") ? command["documents"].AsBsonArray.Select(d => d.AsBsonDocument).ToList() : items;
                    lock (documents) documents.AddRange(inserted);
                    return new BsonDocument { { "n", inserted.Count }, { "ok", 1 } };
                }
                default:
                    return new BsonDocument { { "ok", 0 }, { "errmsg", "no such command: '" + name + "'" }, { "code", 59 } };
            }
        }

        /// <summary>An empty filter, or equality on each of its fields.</summary>
        static bool Matches(BsonDocument document, BsonDocument filter)
        {
            return filter.Elements.All(e => document.Contains(e.Name) && document[e.Name].Equals(e.Value));
        }

        void Write(Stream stream, int responseTo, int opCode, Action<BinaryWriter> body)
        {
            var message = new MemoryStream();
            var w = new BinaryWriter(message);
            w.Write(0);
            w.Write(Interlocked.Increment(ref requestId));
            w.Write(responseTo);
            w.Write(opCode);
            body(w);
            message.Position = 0;
            w.Write((int)message.Length);
            stream.Write(message.ToArray(), 0, (int)message.Length);
        }

        static string CString(BinaryReader reader)
        {
            var bytes = new List<byte>();
            for (byte b; (b = reader.ReadByte()) != 0;)
                bytes.Add(b);
            return Encoding.UTF8.GetString(bytes.ToArray());
        }

        static BsonDocument Document(BinaryReader reader)
        {
            int size = reader.ReadInt32();
            reader.BaseStream.Position -= 4;
            return BsonSerializer.Deserialize<BsonDocument>(reader.ReadBytes(size));
        }
    }
}
