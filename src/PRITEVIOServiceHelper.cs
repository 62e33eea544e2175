/*
 * Talks to an HTTP service that exchanges XML, and keeps GameManager's login state and unlock
 * progress in step with it. Every call goes through RequestHelper, which serializes the request
 * object, sends it with an optional X-Token header and wraps the result or the error in
 * PRITEVIOServiceResponse. A login, by password or through FacebookHelper, stores the returned
 * NBBUID and token in GameManager and then merges the service's achievements into local state.
 * PostAchievements works the other way: it sends a snapshot of local state and logs in again once
 * if the token is missing or the service rejects it with 401.
 */
using FacebookAcessUnity;
using System;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using UnityEngine;

public class PRITEVIOServiceHelper {
	/// <summary>
	/// When the environment variable is set it replaces the built-in base URL; each request appends
	/// an endpoint such as account or Achievement/ plus the NBBUID.
	/// </summary>
	static string PRITEVIO_SERVICE_URL { get { return Environment.GetEnvironmentVariable("PRITEVIO_SERVICE_URL") ?? "https://www.game-service.example/services/joust/v1/api/"; } }
    
	/// <summary>
	/// This class and AchievementSet go through XmlSerializer, so their property names become XML
	/// element names and must match what the service sends.
	/// </summary>
	public class User {
		public string NBBUID { get; set; }
		public string UserName { get; set; }
		public string FirstName { get; set; }
		public string LastName { get; set; }
		public string Password { get; set; }
		public string Token { get; set; }
	}

	public class AchievementSet {
		public string NBBUID { get; set; }
		public bool HasTallBike { get; set; }
		public bool HasBigGlove { get; set; }
		public bool HasTwentyNiner { get; set; }
		public bool HasTurboSpeed { get; set; }
		public bool PickedUpInvincibility { get; set; }
		public bool PickedUpSpeed { get; set; }
		public bool PickedUpJump { get; set; }	// this is "Spring", just confusing because of naming
		/// <summary>
		/// Counts are long here but GameManager keeps ints, so ReconcileAchievements narrows them
		/// with Convert.ToInt32, which throws OverflowException above int.MaxValue.
		/// </summary>
		public long Kills { get; set; }
		public long Deaths { get; set; }
	}

    /// <summary>
    /// Success is true only when the response body was deserialized. Code holds the HTTP status, or
    /// 0 when no response arrived. Message is set only on failure.
    /// </summary>
    public class PRITEVIOServiceResponse<T> {
        public T Response { get; set; }
        public int Code { get; set; }
        public bool Success { get; set; }
        public string Message { get; set; }
    }

	public event FacebookLoginCompleteHandler FacebookLoginComplete;

	public PRITEVIOServiceHelper() {

	}

	/// <summary>
	/// The credentials are stored and saved before the request, so they stay stored even when the
	/// service rejects them. RequestHelper sets Message only on failure, so a successful login
	/// returns null.
	/// </summary>
	public string LogIn ( string username, string password) {
		if(String.IsNullOrEmpty(username) || String.IsNullOrEmpty(password)) {
            return "Username and password are required.";
        }
        GameManager.Instance.setPRITEVIOUsername( username );
		GameManager.Instance.setPRITEVIOPassword( password );
		GameManager.Instance.savePlayerPrefs();
		var loginResp = RequestHelper<User, User>(new User { UserName = username, Password = password }, "account", "PUT");

		if(loginResp.Success && loginResp.Response != null) {
			GameManager.Instance.setNBBUID( loginResp.Response.NBBUID );
			GameManager.Instance.setPRITEVIOToken( loginResp.Response.Token );
			GameManager.Instance.savePlayerPrefs();
			// Runs only after the new token is saved, because the achievement GET sends that
			// token.
			ReconcileAchievements();
		}
		
		return loginResp.Message;
    }

	public string LogIn () {
		string PRITEVIOUser = GameManager.Instance.getPRITEVIOUsername();
		string PRITEVIOPass = GameManager.Instance.getPRITEVIOPassword();
		// PostAchievements relies on this overload to get a fresh token from the saved
		// credentials.
		if( !String.IsNullOrEmpty(PRITEVIOUser) && !String.IsNullOrEmpty(PRITEVIOPass) ) {
			return LogIn(PRITEVIOUser, PRITEVIOPass);
		}
		else {
			return "Your login is expired.  Please log in again.";
		}
	}

	public void LogInFacebook () {		
		var fbHelper = new FacebookHelper();
		fbHelper.FacebookLoginComplete += new FacebookLoginCompleteHandler(HandleFacebookLoginComplete);
		fbHelper.LogInFacebook();
	}

	void HandleFacebookLoginComplete (object sender, FacebookLoginCompleteEventArgs e) {
			if(e.Success) {
			// The Facebook result text is sent to SocialAccount as the XML body, serialized as a
			// string.
			var loginResp = RequestHelper<string, User>( e.FacebookResult.Text, "SocialAccount", "PUT");
			if(loginResp.Success) {
				//make sure the NBBUID values are the same...
				GameManager.Instance.setNBBUID( loginResp.Response.NBBUID );
				GameManager.Instance.setPRITEVIOToken( loginResp.Response.Token );
				GameManager.Instance.savePlayerPrefs();
				ReconcileAchievements();
			}
		}
		// Raised after any token has been stored and reconciled, and also when the login failed,
		// so subscribers run in both cases.
		FacebookLoginComplete(this, e);
	}

	public void ReconcileAchievements () {
		// The NBBUID is placed in the path; it is also passed as the body argument, but
		// RequestHelper sends no body for GET.
		var achievementRetievalResp = RequestHelper<string, AchievementSet>( GameManager.Instance.getNBBUID(), "Achievement/" + GameManager.Instance.getNBBUID(), "GET", GameManager.Instance.getPRITEVIOToken());

		if(achievementRetievalResp != null) {
			if(achievementRetievalResp.Success) {
				// Merging only adds: a flag is switched on when the service has it and the device
				// does not, and a local unlock is never removed. Each setter saves to PlayerPrefs
				// by itself.
				if(GameManager.Instance.getBigGloveAvailable() == false && achievementRetievalResp.Response.HasBigGlove == true) {
					//if they don't have it locally, but they do have it online, save it locally.
					GameManager.Instance.setBigGloveAvailable(true);
				}

				if(GameManager.Instance.getPickedUpInvincibility() == false && achievementRetievalResp.Response.PickedUpInvincibility == true) {
					//if they don't have it locally, but they do have it online, save it locally.
					GameManager.Instance.setPickedUpInvincibility(true);
				}

				if(GameManager.Instance.getPickedUpSpeed() == false && achievementRetievalResp.Response.PickedUpSpeed == true) {
					//if they don't have it locally, but they do have it online, save it locally.
					GameManager.Instance.setPickedUpSpeed(true);
				}

				if(GameManager.Instance.getPickedUpSpring() == false && achievementRetievalResp.Response.PickedUpJump == true) {
					//if they don't have it locally, but they do have it online, save it locally.
					GameManager.Instance.setPickedUpSpring(true);
				}

				if(GameManager.Instance.getTallBikeAvailable() == false && achievementRetievalResp.Response.HasTallBike == true) {
					//if they don't have it locally, but they do have it online, save it locally.
					GameManager.Instance.setTallBikeAvailable(true);
				}

				if(GameManager.Instance.getTurboSpeedAvailable() == false && achievementRetievalResp.Response.HasTurboSpeed == true) {
					//if they don't have it locally, but they do have it online, save it locally.
					GameManager.Instance.setTurboSpeedAvailable(true);
				}

				if(GameManager.Instance.getTwentyNinerAvailable() == false && achievementRetievalResp.Response.HasTwentyNiner == true) {
					//if they don't have it locally, but they do have it online, save it locally.
					GameManager.Instance.setTwentyNinerAvailable(true);
				}

				//Checks for more kills/deaths on the service-side.
				if(GameManager.Instance.getDeaths() < achievementRetievalResp.Response.Deaths) {
					// Each count takes the larger of the two values. Local 120 against 150 on the
					// service becomes 150, while local 200 against 150 stays 200.
					GameManager.Instance.setDeaths( Convert.ToInt32( achievementRetievalResp.Response.Deaths ));
				}
				
				if(GameManager.Instance.getKills() < achievementRetievalResp.Response.Kills) {
					GameManager.Instance.setKills( Convert.ToInt32( achievementRetievalResp.Response.Kills ));
				}

				GameManager.Instance.savePlayerPrefs();
			}
		}


	}

	/// <summary>
	/// Clears and saves the four service values, so the next loadPlayerPrefs finds an empty
	/// username and does not set the login flag; the flag already in memory is not changed.
	/// </summary>
	public void LogOff () {
		GameManager.Instance.setNBBUID(null);
		GameManager.Instance.setPRITEVIOPassword(null);
		GameManager.Instance.setPRITEVIOToken(null);
		GameManager.Instance.setPRITEVIOUsername(null);
		GameManager.Instance.savePlayerPrefs();

		Debug.Log("logged off");
	}

	public void PostAchievements ( ) {
		var NBBUID = GameManager.Instance.getNBBUID();
		// Without an NBBUID there is no account to post to, so nothing is sent and no login is
		// tried.
		if( String.IsNullOrEmpty(NBBUID)) {
			return;
		}
		string token = GameManager.Instance.getPRITEVIOToken();
		string userName = GameManager.Instance.getPRITEVIOUsername();
		string pass = GameManager.Instance.getPRITEVIOPassword();

		// The snapshot is taken before any new login, so each retry below sends these values.
		var ach = new AchievementSet { 
			NBBUID = NBBUID,
			HasTallBike = GameManager.Instance.getTallBikeAvailable(), 
			HasBigGlove = GameManager.Instance.getBigGloveAvailable(), 
			HasTurboSpeed = GameManager.Instance.getTurboSpeedAvailable(), 
			HasTwentyNiner = GameManager.Instance.getTwentyNinerAvailable(), 
			PickedUpInvincibility = GameManager.Instance.getPickedUpInvincibility(), 
			PickedUpSpeed = GameManager.Instance.getPickedUpSpeed(), 
			PickedUpJump = GameManager.Instance.getPickedUpSpring(), 
			Kills = GameManager.Instance.getKills(), 
			Deaths = GameManager.Instance.getDeaths()
		};
		
		//To prevent annoying Login
		if(!String.IsNullOrEmpty(token)) {
			var response = RequestHelper<AchievementSet, string>(ach, "Achievement", "PUT", token);
			// Any result other than 401 ends the method here, failures included; only a rejected
			// or missing token leads to a new login.
			if(response.Success || response.Code != 401) {
				return;
			}
		}
		
		if(!String.IsNullOrEmpty(userName) && !String.IsNullOrEmpty(pass)) {
			LogIn();
			token = GameManager.Instance.getPRITEVIOToken();
			GameManager.Instance.savePlayerPrefs();
			// A single retry with the refreshed token; its result is not checked.
			RequestHelper<AchievementSet, string>(ach, "Achievement", "PUT", token);
		} else if (!String.IsNullOrEmpty(NBBUID)) {
			// The handler is added before LogInFacebook, so the retry runs when
			// HandleFacebookLoginComplete raises the event.
			this.FacebookLoginComplete += (object sender, FacebookLoginCompleteEventArgs e) => {
				token = GameManager.Instance.getPRITEVIOToken();
				GameManager.Instance.savePlayerPrefs();
				RequestHelper<AchievementSet, string>(ach, "Achievement", "PUT", token);
			};
			LogInFacebook();
		}
	}

	static PRITEVIOServiceResponse<TResponse> RequestHelper<T, TResponse> ( T send, string point, string method ) {
		// Passing a null token means no X-Token header is sent.
		return RequestHelper<T, TResponse>(send, point, method, null);
	}

	//This is the job of this class - use to make calls against service layer...
	static PRITEVIOServiceResponse<TResponse> RequestHelper<T, TResponse> ( T send, string point, string method, string token) {
		// The certificate callback is process-wide and is set on every call, so it also applies to
		// other HTTPS requests made through ServicePointManager.
		System.Net.ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(Validator);
		var request = (HttpWebRequest)WebRequest.Create(PRITEVIO_SERVICE_URL + point);
		if(!String.IsNullOrEmpty(token)) {
			request.Headers.Add("X-Token", token);
		}
		request.ContentType = "application/xml";
		request.Accept = "application/xml";
		request.Method = method;

		var xmlSerializer = new XmlSerializer(typeof(TResponse));
		var returnObj = new PRITEVIOServiceResponse<TResponse>();
		try {
			// GET sends no body; for other methods the object is written as XML with no
			// declaration and with the two XML Schema namespaces declared.
			if ( method != "GET" ) {
				XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
				ns.Add("i", "http://www.w3.org/2001/XMLSchema-instance");
				ns.Add( String.Empty, "http://www.w3.org/2001/XMLSchema");
				var sr = new XmlSerializer(typeof(T));
				XmlWriterSettings settings = new XmlWriterSettings();
				settings.OmitXmlDeclaration = true;
				using (Stream requestStream = request.GetRequestStream()) {
					XmlWriter w = XmlWriter.Create(requestStream, settings);
					sr.Serialize(w, send, ns);
				}
			}

			using (var response = (HttpWebResponse)request.GetResponse()) {
				using (var apiResponse = new StreamReader(response.GetResponseStream ())) {
					var contents = apiResponse.ReadToEnd();
					using (TextReader tr = new StringReader(contents)) {
						// A body that cannot be deserialized as TResponse throws and lands in the
						// general catch, which leaves Success false and Code 0.
						returnObj.Response = (TResponse)xmlSerializer.Deserialize(tr);
						returnObj.Success = true;
						returnObj.Code = (int)response.StatusCode;
					}
				}
			}
		} catch(WebException we) {
			// No response means no HTTP answer arrived, for example when the connection failed;
			// Code stays 0.
			if (we.Response == null) {
				Debug.Log(we.Message);
				returnObj.Success = false;
				returnObj.Message = "An unknown error occurred.";
				return returnObj;
			}
			using (HttpWebResponse response = (HttpWebResponse)we.Response) {
				using (var apiResponse = new StreamReader(response.GetResponseStream ())) {
					XElement doc = XElement.Parse(apiResponse.ReadToEnd ());
					returnObj.Success = false;
					// The error body's Message element becomes the text returned to callers, and
					// Code carries the status that PostAchievements checks for 401.
					returnObj.Message = doc.Element("Message").Value;
					returnObj.Code = (int)response.StatusCode;
					Debug.Log(returnObj.Message);
				}
			}
		} catch (Exception e) {
		    Debug.Log(e.Message);
		    if(e.InnerException != null) {
				Debug.Log(e.InnerException.Message);
			}
			returnObj.Success = false;
            returnObj.Message = "An unknown error occurred.";
		}

		return returnObj;
	}

	public static bool Validator(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors) {
		// Accepts a certificate only when no SSL policy errors were reported.
		return sslPolicyErrors == SslPolicyErrors.None;
	}	
}
