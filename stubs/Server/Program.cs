// Stand-in for the game's server (not in this project): HTTP API, api socket and game sockets on 127.0.0.1, in memory.
using System.Net.WebSockets;
using Newtonsoft.Json.Linq;

int port = 8080;
int at = Array.IndexOf(args, "--port");
if (at >= 0 && at + 1 < args.Length) port = int.Parse(args[at + 1]);
State.Host = $"127.0.0.1:{port}";

var builder = WebApplication.CreateBuilder();
builder.WebHost.UseUrls($"http://127.0.0.1:{port}");
builder.Logging.SetMinimumLevel(LogLevel.Warning);
var app = builder.Build();
app.UseWebSockets();

app.Map("/selreria-casino-api/websocket", ctx => Sockets.Accept(ctx, Sockets.ApiSocket, false));
app.Map("/selreria-casino-tongit/tongit", ctx => Sockets.Accept(ctx, RoomGame.Handle, true));
app.Map("/selreria-casino-pontoon/pontoon", ctx => Sockets.Accept(ctx, PontoonGame.Handle, true));
app.Map("/selreria-casino-manager/logger", async ctx =>
{
    if (ctx.Request.HasFormContentType) { var f = await ctx.Request.ReadFormAsync(); Console.WriteLine($"[client log] {f["userId"]}: {f["message"]}"); }
    ctx.Response.StatusCode = 200;
});
app.MapGet("/files/resources.unity3d", () => Results.Bytes(new byte[16], "application/octet-stream"));   // the asset bundle AssetBundleAgent loads
app.MapFallback(Api.Handle);   // every POST under /selreria-casino-api/ (paths normalised there)

Console.WriteLine($"Server stand-in on http://{State.Host}");
app.Run();

static class Sockets
{
    /// <summary>Token from cookie "token", else query "token".</summary>
    public static string Token(HttpContext ctx) => ctx.Request.Cookies["token"] ?? ctx.Request.Query["token"].FirstOrDefault();

    public static async Task Accept(HttpContext ctx, Func<HttpContext, WebSocket, User, Task> handler, bool needUser)
    {
        if (!ctx.WebSockets.IsWebSocketRequest) { ctx.Response.StatusCode = 400; return; }
        var user = State.FindByToken(Token(ctx));
        if (needUser && user == null) { ctx.Response.StatusCode = 401; return; }
        using var ws = await ctx.WebSockets.AcceptWebSocketAsync();
        await handler(ctx, ws, user);
        if (ws.State == WebSocketState.Open || ws.State == WebSocketState.CloseReceived)
            try { await ws.CloseAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None); } catch (WebSocketException) { }
    }

    /// <summary>The lobby socket: answers REQ_WebsocketSignin (TATC0) and carries the ANTS0 pushes.</summary>
    public static async Task ApiSocket(HttpContext ctx, WebSocket ws, User user)
    {
        if (user != null) Attach(user, ws);
        try
        {
            string text;
            while ((text = await Crypto.ReceiveAsync(ws)) != null)
            {
                JObject req;
                try { req = JObject.Parse(text); } catch (Newtonsoft.Json.JsonException) { continue; }
                var reply = new JObject { ["requestCode"] = req["requestCode"], ["code"] = "OK" };
                if ((string)req["clientStatus"] == "TATC0")
                {
                    user = State.FindByToken((string)req["accessToken"]) ?? user;
                    if (user != null) Attach(user, ws);
                    reply["code"] = user != null ? "OK" : "INVALID_TOKEN";
                    reply["serverStatus"] = user != null ? "TATS0" : "TATS1";
                }
                else reply["serverStatus"] = "ATS0";
                reply["userId"] = user?.userId ?? 0;
                await Crypto.SendAsync(ws, reply);
            }
        }
        finally
        {
            if (user != null) lock (State.Lock) if (State.ApiSockets.TryGetValue(user.userId, out var s) && s == ws) State.ApiSockets.Remove(user.userId);
        }
    }

    static void Attach(User user, WebSocket ws) { lock (State.Lock) { State.ApiSockets[user.userId] = ws; user.lastAccess = State.Now; } }
}
