/*
 * Builds one metrics session in memory as LitJson data and posts JSON to the server without
 * blocking. CreateSession starts the event list, and Log appends to it only once a session exists.
 * SerializeSession writes the session out. ValidateSession and UploadSession return a response
 * object that a background task fills in, so callers poll isFinished once a frame before reading
 * ok, status or serverResponse.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using LitJson;

namespace GameMetricsApi {
	/// <summary>
	/// Talks JSON over HTTP to the metrics server at baseUrl.
	/// </summary>
	public class API : IAPI {
		private class Response : INetworkResponse {
			public bool isFinished { get; set; }
			public bool ok { get; set; }
			public int status { get; set; }
			public JsonData serverResponse { get; set; }
		}

		/// <summary>
		/// One HttpClient is shared by every API instance; each instance has its own baseUrl.
		/// </summary>
		private static readonly HttpClient http = new HttpClient();
		private readonly string baseUrl;
		private JsonData session;

		public API(string baseUrl) {
			this.baseUrl = baseUrl;
		}

		public bool gameStarted { get { return session != null; } }

		public INetworkResponse ValidateSession(string client, string user, string token) {
			var request = new JsonData();
			request["client"] = client;
			request["user"] = user;
			request["token"] = token;
			return Post("validate", request.ToJson());
		}

		public void CreateSession(string client, string sessionKey, string user) {
			session = new JsonData();
			session["client"] = client;
			session["session_key"] = sessionKey;
			session["user"] = user;
			session["events"] = new JsonData();
			// Without this, an events value with no Log calls yet would not be written as an empty
			// array.
			session["events"].SetJsonType(JsonType.Array);
		}

		public void Log(string eventName, string levelId = null, int? value = null) {
			if (session == null) {
				return;
			}
			var entry = new JsonData();
			entry["event"] = eventName;
			entry["level"] = levelId;
			entry["value"] = value == null ? null : new JsonData(value.Value);
			// UTC, in the round-trip ("o") format.
			entry["time"] = DateTime.UtcNow.ToString("o");
			session["events"].Add(entry);
		}

		public string SerializeSession() {
			if (session == null) {
				return null;
			}
			// Written afresh: JsonData.ToJson() keeps its first result even after events are added.
			var writer = new JsonWriter();
			session.ToJson(writer);
			return writer.ToString();
		}

		public INetworkResponse UploadSession(string sessionJson) {
			return Post("upload", sessionJson);
		}

		private INetworkResponse Post(string path, string json) {
			var response = new Response();
			// The task is not awaited, so Post returns at once and the caller learns the outcome
			// only through isFinished.
			_ = Send(response, path, json);
			return response;
		}

		private async Task Send(Response response, string path, string json) {
			try {
				var reply = await http.PostAsync(baseUrl + path, new StringContent(json));
				response.status = (int) reply.StatusCode;
				response.ok = reply.IsSuccessStatusCode;
				response.serverResponse = JsonMapper.ToObject(await reply.Content.ReadAsStringAsync());
			} catch (Exception) {
				// Unreached or timed out, status stays 0; a reply that is no JSON leaves serverResponse null.
			}
			// Set after the catch, so isFinished becomes true whether the request succeeded or
			// failed.
			response.isFinished = true;
		}
	}
}
