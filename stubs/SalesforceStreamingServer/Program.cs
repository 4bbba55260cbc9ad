// Plain stand-in for the Salesforce streaming server: hands out access tokens and serves Bayeux long-polling;
// POST /publish/<topic> with a JSON body queues an event for the clients subscribed to /topic/<topic>.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

var app = WebApplication.CreateBuilder(args).Build();
var clients = new ConcurrentDictionary<string, Client>();
long replayId = 0;

app.MapPost("/services/oauth2/token", (HttpContext context) => Results.Json(new
{
    access_token = Guid.NewGuid().ToString("N"),
    instance_url = $"{context.Request.Scheme}://{context.Request.Host}",
    token_type = "Bearer"
}));

app.MapPost("/cometd/{version}", async (HttpContext context) =>
{
    var messages = JsonNode.Parse(await new StreamReader(context.Request.Body).ReadToEndAsync())!.AsArray();
    var replies = new JsonArray();
    foreach (var message in messages.OfType<JsonObject>())
    {
        var channel = (string)message["channel"]!;
        var clientId = (string?)message["clientId"];
        var client = clientId != null && clients.TryGetValue(clientId, out var known) ? known : null;
        switch (channel)
        {
            case "/meta/handshake":
                var id = Guid.NewGuid().ToString("N");
                clients[id] = new Client();
                replies.Add(new JsonObject { ["channel"] = channel, ["successful"] = true, ["clientId"] = id, ["version"] = "1.0" });
                break;
            case "/meta/subscribe":
                client?.Topics.Add((string)message["subscription"]!);
                replies.Add(new JsonObject { ["channel"] = channel, ["successful"] = client != null, ["subscription"] = (string?)message["subscription"], ["error"] = client == null ? "403::Unknown client" : null });
                break;
            case "/meta/connect":
                if (client == null)
                {
                    replies.Add(new JsonObject { ["channel"] = channel, ["successful"] = false, ["error"] = "403::Unknown client", ["advice"] = new JsonObject { ["reconnect"] = "handshake" } });
                    break;
                }
                // Long poll: wait up to 10 s for events.
                if (await client.Signal.WaitAsync(TimeSpan.FromSeconds(10), context.RequestAborted).ContinueWith(t => !t.IsCanceled && t.Result))
                    while (client.Events.TryDequeue(out var e))
                        replies.Add(e);
                replies.Add(new JsonObject { ["channel"] = channel, ["successful"] = true });
                break;
            case "/meta/disconnect":
                if (clientId != null)
                    clients.TryRemove(clientId, out _);
                replies.Add(new JsonObject { ["channel"] = channel, ["successful"] = true });
                break;
        }
    }
    return Results.Text(replies.ToJsonString(), "application/json");
});

app.MapPost("/publish/{**topic}", async (HttpContext context, string topic) =>
{
    var payload = JsonNode.Parse(await new StreamReader(context.Request.Body).ReadToEndAsync());
    var channel = "/topic/" + topic;
    var id = Interlocked.Increment(ref replayId);
    var delivered = 0;
    foreach (var client in clients.Values.Where(c => c.Topics.Contains(channel)))
    {
        client.Events.Enqueue(new JsonObject
        {
            ["channel"] = channel,
            ["data"] = new JsonObject { ["event"] = new JsonObject { ["replayId"] = id }, ["sobject"] = payload?.DeepClone() }
        });
        client.Signal.Release();
        delivered++;
    }
    return Results.Json(new { replayId = id, delivered });
});

app.Run();

class Client
{
    public HashSet<string> Topics { get; } = new HashSet<string>();
    public ConcurrentQueue<JsonObject> Events { get; } = new ConcurrentQueue<JsonObject>();
    public SemaphoreSlim Signal { get; } = new SemaphoreSlim(0);
}
