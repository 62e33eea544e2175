// Stand-in for the Facebook SDK, a sign-in service. Like the real sign-in dialog, a login's result
// arrives on a later frame: signed in as the user whose id is in FACEBOOK_USER_ID, else cancelled.
using System;
using UnityEngine;

public delegate void InitDelegate ();

public delegate void FacebookDelegate (FBResult result);

public class FBResult {
	public FBResult (string text, string error) {
		Text = text;
		Error = error;
	}

	public string Text { get; private set; }
	public string Error { get; private set; }
}

public static class FB {
	public static bool IsInitialized { get; private set; }
	public static bool IsLoggedIn { get; internal set; }

	public static void Init (InitDelegate onInitComplete) {
		IsInitialized = true;
		onInitComplete();
	}

	public static void Login (string scope, FacebookDelegate callback) {
		GameObject dialog = new GameObject("FacebookLoginDialog");
		UnityEngine.Object.DontDestroyOnLoad(dialog);
		dialog.AddComponent<FacebookLoginDialog>().callback = callback;
	}
}

class FacebookLoginDialog : MonoBehaviour {
	[NonSerialized]
	internal FacebookDelegate callback;

	void Update () {
		Destroy(gameObject);
		string userId = Environment.GetEnvironmentVariable("FACEBOOK_USER_ID");
		FB.IsLoggedIn = !string.IsNullOrEmpty(userId);
		if (FB.IsLoggedIn) {
			callback(new FBResult("{\"user_id\":\"" + userId + "\",\"access_token\":\"" + Guid.NewGuid().ToString("N") + "\"}", null));
		} else {
			callback(new FBResult(null, "User cancelled login."));
		}
	}
}
