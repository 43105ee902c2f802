// Stand-in for MiniJSON: Serialize hands on to System.Text.Json.
using System.Text.Encodings.Web;
using System.Text.Json;

namespace MiniJSON {
	public static class Json {
		static JsonSerializerOptions options_ = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
		public static string Serialize(object obj) { return JsonSerializer.Serialize(obj, options_); }
	}
}
