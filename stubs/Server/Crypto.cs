// Stand-in for the game server's socket encoding (not in this project): AES-128-CBC/PKCS7 Base64 of the JSON, one text frame each.
using System.Net.WebSockets;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public static class Crypto
{
    static readonly byte[] Key = Encoding.UTF8.GetBytes("SelreriaCasino16"), IV = Encoding.UTF8.GetBytes("CasinoSelreria16");
    static readonly ConditionalWeakTable<WebSocket, SemaphoreSlim> SendLocks = new();

    public static string Encrypt(string json)
    {
        using var aes = Aes.Create();
        var data = Encoding.UTF8.GetBytes(json);
        return Convert.ToBase64String(aes.CreateEncryptor(Key, IV).TransformFinalBlock(data, 0, data.Length));
    }

    public static string Decrypt(string base64)
    {
        using var aes = Aes.Create();
        var data = Convert.FromBase64String(base64);
        return Encoding.UTF8.GetString(aes.CreateDecryptor(Key, IV).TransformFinalBlock(data, 0, data.Length));
    }

    /// <summary>
    /// The JSON of message (object or JObject) without isSuccess/isServerError and with serverStatus last,
    /// because the client's serverStatus setter computes isSuccess.
    /// </summary>
    public static string ToJson(object message)
    {
        var jo = message is JObject j ? (JObject)j.DeepClone() : JObject.FromObject(message);
        jo.Remove("isSuccess");
        jo.Remove("isServerError");
        var status = jo["serverStatus"];
        if (status != null) { jo.Remove("serverStatus"); jo["serverStatus"] = status; }
        return jo.ToString(Formatting.None);
    }

    /// <summary>Encrypts and sends one text frame; sends on one socket never interleave. A closed socket drops it.</summary>
    public static async Task SendAsync(WebSocket ws, object message)
    {
        var bytes = Encoding.UTF8.GetBytes(Encrypt(ToJson(message)));
        var gate = SendLocks.GetValue(ws, _ => new SemaphoreSlim(1, 1));
        await gate.WaitAsync();
        try
        {
            if (ws.State == WebSocketState.Open) await ws.SendAsync(bytes, WebSocketMessageType.Text, true, CancellationToken.None);
        }
        catch (WebSocketException) { }
        finally { gate.Release(); }
    }

    /// <summary>The next whole text frame, or null once the socket closes.</summary>
    public static async Task<string> ReceiveAsync(WebSocket ws)
    {
        var buffer = new byte[8192];
        using var ms = new MemoryStream();
        try
        {
            while (true)
            {
                var r = await ws.ReceiveAsync(buffer, CancellationToken.None);
                if (r.MessageType == WebSocketMessageType.Close) return null;
                ms.Write(buffer, 0, r.Count);
                if (r.EndOfMessage) return Encoding.UTF8.GetString(ms.ToArray());
            }
        }
        catch (WebSocketException) { return null; }
    }
}
