// Stands in for the coupon credit server: GET /api/{code} answers {"result":"OK","amount":N} once for
// each code given at start, then {"result":"invalid"}. Listens on 127.0.0.1 only.
// Usage: dotnet run --project stubs/CouponServer -- [--port 8787] CODE=AMOUNT ...
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;

int port = 8787;
Dictionary<string, int> codes = new Dictionary<string, int>();
for (int i = 0; i < args.Length; i++) {
	string[] pair = args[i].Split('=', 2);
	if (args[i] == "--port" && i + 1 < args.Length && int.TryParse(args[i + 1], out port)) i++;
	else if (pair.Length == 2 && pair[0].Length > 0 && int.TryParse(pair[1], out int amount)) codes[pair[0]] = amount;
	else {
		Console.Error.WriteLine("usage: CouponServer [--port N] CODE=AMOUNT ...   (bad argument: " + args[i] + ")");
		return 2;
	}
}

HttpListener listener = new HttpListener();
listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
listener.Start();
Console.CancelKeyPress += (sender, e) => { e.Cancel = true; listener.Stop(); };
Console.WriteLine("coupon server on http://127.0.0.1:" + port + "/ with " + codes.Count + " codes");

while (listener.IsListening) {
	HttpListenerContext context;
	try { context = listener.GetContext(); } catch (Exception) { break; }
	string path = context.Request.RawUrl.Split('?')[0];
	bool api = context.Request.HttpMethod == "GET" && path.StartsWith("/api/");
	string code = api ? Uri.UnescapeDataString(path.Substring("/api/".Length)) : null;
	string body = api && codes.Remove(code, out int amount)
		? "{\"result\":\"OK\",\"amount\":" + amount + "}"
		: "{\"result\":\"invalid\"}";
	Console.WriteLine(context.Request.HttpMethod + " " + context.Request.RawUrl + " -> " + body);
	byte[] bytes = Encoding.UTF8.GetBytes(body);
	context.Response.StatusCode = api ? 200 : 404;
	context.Response.ContentType = "application/json";
	context.Response.ContentLength64 = bytes.Length;
	context.Response.OutputStream.Write(bytes, 0, bytes.Length);
	context.Response.Close();
}
Console.WriteLine("coupon server stopped");
return 0;
