// Stand-in for the game metrics server: a loopback HTTP server that issues session keys on
// <path>/validate and keeps the latest upload of each session on <path>/upload.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using LitJson;

public class MetricsServer {
	// The latest upload of each session, by the API path and session key.
	public readonly Dictionary<string, string> sessions = new Dictionary<string, string>();
	// Uploads to answer with a server error (500) before storing again.
	public int failUploads;
	readonly string prefix;
	HttpListener listener;

	public MetricsServer(string prefix) { this.prefix = prefix; }

	public void Start() {
		listener = new HttpListener();
		listener.Prefixes.Add(prefix);
		listener.Start();
		_ = Serve(listener);
	}

	public void Stop() => listener?.Close();

	async Task Serve(HttpListener listener) {
		while (listener.IsListening) {
			HttpListenerContext context;
			try { context = await listener.GetContextAsync(); } catch (Exception) { return; }
			var body = new StreamReader(context.Request.InputStream).ReadToEnd();
			var path = context.Request.Url.AbsolutePath;
			var reply = "{}";
			if (path.EndsWith("/validate")) {
				reply = JsonMapper.ToJson(new Dictionary<string, string> { ["session_key"] = Guid.NewGuid().ToString("N") });
			} else if (path.EndsWith("/upload") && failUploads > 0) {
				failUploads--;
				context.Response.StatusCode = 500;
			} else if (path.EndsWith("/upload")) {
				lock (sessions) sessions[path[..^6] + JsonMapper.ToObject(body)["session_key"]] = body;
			} else {
				context.Response.StatusCode = 404;
			}
			var bytes = Encoding.UTF8.GetBytes(reply);
			context.Response.OutputStream.Write(bytes);
			context.Response.Close();
		}
	}
}
