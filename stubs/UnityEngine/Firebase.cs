// Stand-in for the Firebase push SDK (Firebase and Firebase.Messaging). Plain: dependencies are
// available, a registration token is raised once a handler is attached, and deliver() hands a
// message to the handlers as a push from the console would.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Firebase {
	public enum DependencyStatus { Available, UnavailableDisabled, UnavailableInvalid, UnavilableMissing, UnavailablePermission, UnavailableUpdating, UnavailableUpdaterequired, UnavailableOther, }

	public static class FirebaseApp {
		public static DependencyStatus CheckDependencies() { return DependencyStatus.Available; }
		public static Task FixDependenciesAsync() { return Task.CompletedTask; }
	}
}

namespace Firebase.Messaging {
	public class FirebaseNotification {
		public string Title { get; set; }
		public string Body { get; set; }
	}

	public class FirebaseMessage {
		public FirebaseNotification Notification { get; set; }
		public string From { get; set; }
		public IDictionary<string, string> Data { get; set; }
	}

	public class MessageReceivedEventArgs : EventArgs {
		public MessageReceivedEventArgs(FirebaseMessage message) { Message = message; }
		public FirebaseMessage Message { get; private set; }
	}

	public class TokenReceivedEventArgs : EventArgs {
		public TokenReceivedEventArgs(string token) { Token = token; }
		public string Token { get; private set; }
	}

	public static class FirebaseMessaging {
		static EventHandler<MessageReceivedEventArgs> message_received_;
		static List<string> topics_ = new List<string>();

		static FirebaseMessaging() {
			UnityEngine.engine_loop.on_reset += () => { message_received_ = null; topics_.Clear(); };
		}

		public static event EventHandler<MessageReceivedEventArgs> MessageReceived {
			add { message_received_ += value; }
			remove { message_received_ -= value; }
		}

		/// <summary>Each handler attached is given a new registration token.</summary>
		public static event EventHandler<TokenReceivedEventArgs> TokenReceived {
			add { value(null, new TokenReceivedEventArgs("fcm" + Guid.NewGuid().ToString("N"))); }
			remove { }
		}

		public static void Subscribe(string topic) { topics_.Add(topic); }

		/// <summary>The stand-in's own call: a push message arrives.</summary>
		public static void deliver(string title, string body, IDictionary<string, string> data = null) {
			FirebaseMessage message = new FirebaseMessage {
				Notification = new FirebaseNotification { Title = title, Body = body },
				From = "/topics/" + (topics_.Count > 0 ? topics_[0] : "all"),
				Data = data ?? new Dictionary<string, string>(),
			};
			if (message_received_ != null) message_received_(null, new MessageReceivedEventArgs(message));
		}
	}
}
