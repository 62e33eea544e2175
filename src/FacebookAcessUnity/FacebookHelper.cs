using System;

namespace FacebookAcessUnity
{
	/// <summary>
	/// Logs in through the Facebook SDK, initialising it where needed, and raises
	/// FacebookLoginComplete when the result arrives.
	/// </summary>
	public class FacebookHelper
	{
		public event FacebookLoginCompleteHandler FacebookLoginComplete;

		public void LogInFacebook () {
			if (FB.IsInitialized) {
				Login();
			} else {
				FB.Init(Login);
			}
		}

		void Login () {
			FB.Login("email", HandleLoginResult);
		}

		void HandleLoginResult (FBResult result) {
			FacebookLoginCompleteEventArgs e = new FacebookLoginCompleteEventArgs();
			e.Success = String.IsNullOrEmpty(result.Error) && FB.IsLoggedIn;
			e.Message = result.Error;
			e.FacebookResult = result;
			if (FacebookLoginComplete != null) {
				FacebookLoginComplete(this, e);
			}
		}
	}
}
