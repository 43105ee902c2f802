/*
 * Sets up Firebase Cloud Messaging and keeps the latest registration token. init checks Firebase
 * dependencies; when they are not available, it tries to fix them asynchronously and checks again
 * in the continuation. Only once they are available does InitializeFirebase attach the message and
 * token handlers and subscribe to a topic. Received messages are only logged.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Firebase;
using Firebase.Messaging;

public class push_alert_mgr : Singleton<push_alert_mgr> {
	
    private string _token;

    Firebase.DependencyStatus dependencyStatus = Firebase.DependencyStatus.UnavailableOther;
    string topic = "TestTopic";
	
	/// <summary>
	/// Null until OnTokenReceived has run.
	/// </summary>
	public string GetPushToken()
	{
		return _token;
	}
	
	public void init() {
		dependencyStatus = Firebase.FirebaseApp.CheckDependencies();
        if (dependencyStatus != Firebase.DependencyStatus.Available) {
            // The continuation runs when the fix attempt finishes; a failed check there is only
            // logged, and messaging stays uninitialized.
            Firebase.FirebaseApp.FixDependenciesAsync().ContinueWith(task => {
            dependencyStatus = Firebase.FirebaseApp.CheckDependencies();

            if (dependencyStatus == Firebase.DependencyStatus.Available) {
                InitializeFirebase();
            } else {
                    Debug.LogError(
                    "Could not resolve all Firebase dependencies: " + dependencyStatus);
            }   });
        } else {
            InitializeFirebase();
        }
	}

    void InitializeFirebase() {
        Firebase.Messaging.FirebaseMessaging.MessageReceived += OnMessageReceived;
        Firebase.Messaging.FirebaseMessaging.TokenReceived += OnTokenReceived;
        // The handlers are attached before the topic subscription.
        Firebase.Messaging.FirebaseMessaging.Subscribe(topic);
        Debug.Log("Firebase Messaging Initialized");
    }

    public void OnMessageReceived(object sender, Firebase.Messaging.MessageReceivedEventArgs e) {
        Debug.Log("Received a new message");
        var notification = e.Message.Notification;
        if (notification != null) {
            Debug.Log("title: " + notification.Title);
            Debug.Log("body: " + notification.Body);
        }
        if (e.Message.From.Length > 0) {
            Debug.Log("from: " + e.Message.From);
        }
        if (e.Message.Data.Count > 0) {
            Debug.Log("data:");
            foreach (System.Collections.Generic.KeyValuePair<string, string> iter in e.Message.Data) {
                Debug.Log("  " + iter.Key + ": " + iter.Value);
            }
        }
    }

    public void OnTokenReceived(object sender, Firebase.Messaging.TokenReceivedEventArgs token) {
        Debug.Log("Received Registration Token: " + token.Token);
        // Each new token replaces the previous one.
        _token = token.Token;
    }
}
