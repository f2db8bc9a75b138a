// Stand-in for the modified websocket-sharp's WebSocket._token: a C# 14 extension property that keeps the token and sends it as cookie "token".
using System.Runtime.CompilerServices;
using WebSocketSharp;

// Global namespace, so that `Client._token = token` resolves wherever WebSocket is used.
public static class WebSocketTokenExtension
{
    static readonly ConditionalWeakTable<WebSocket, string> tokens = new ConditionalWeakTable<WebSocket, string>();

    extension(WebSocket ws)
    {
        public string _token
        {
            get => tokens.TryGetValue(ws, out var v) ? v : null;
            set
            {
                tokens.AddOrUpdate(ws, value);
                if (value != null) ws.SetCookie(new WebSocketSharp.Net.Cookie("token", value));
            }
        }
    }
}
