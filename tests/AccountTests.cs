/*
 * Checks the account flow against an AccountService run in-process for each test: logging in with
 * a name and password or through Facebook, logging out, refused and unreachable logins, and
 * posting achievements when a round is exited. The constructor starts the service and sets
 * PRITEVIO_SERVICE_URL; Dispose stops it and clears the variable. Tests drive the UI with Do
 * commands, then check the scene, PlayerPrefs, GameManager and what the service returns for the
 * logged-in user.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Xml.Linq;
using UnityEngine;
using Xunit;

/// <summary>With the account service started in-process on a free loopback port and the setting pointing at it.</summary>
public class AccountTests : HostTest {
	readonly AccountService service = new AccountService();
	readonly string address;

	public AccountTests () {
		address = "http://127.0.0.1:" + FreePort() + "/";
		service.Start(address);
		// Points the setting at the API path under this service's address.
		Environment.SetEnvironmentVariable("PRITEVIO_SERVICE_URL", address + "services/v1/api/");
	}

	public override void Dispose () {
		service.Stop();
		// Cleared so a later test does not reach this stopped service.
		Environment.SetEnvironmentVariable("PRITEVIO_SERVICE_URL", null);
		base.Dispose();
	}

	static int FreePort () {
		// Binding to port 0 lets the system choose an unused port; the probe stops at once so the
		// service can bind that port.
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		return port;
	}

	void LogIn (string user, string password) {
		Do("click LogInButtonClicked", "type usernameInput " + user, "type passwordInput " + password, "click LogInZenvoNiaButtonClicked");
	}

	static string Message () {
		return Find<UIControllerLoginMenu>().errorMesh.text;
	}

	// What the service holds for the logged-in user.
	XElement Online () {
		HttpClient client = new HttpClient();
		// The request carries the game's current token in the X-Token header; Result blocks until
		// the reply arrives, which is then parsed as XML.
		client.DefaultRequestHeaders.Add("X-Token", GameManager.Instance.getPRITEVIOToken());
		return XElement.Parse(client.GetStringAsync(address + "services/v1/api/Achievement/" + GameManager.Instance.getNBBUID()).Result);
	}

	[Fact]
	public void GoodCredentialsStoreTheTokenAndLoadMainMenu () {
		Start();
		LogIn("ann", "secret");
		Assert.Equal("MainMenu", Scene);
		Assert.NotEqual("", PlayerPrefs.GetString("PRITEVIOToken"));
		Assert.NotEqual("", PlayerPrefs.GetString("NBBUID"));
		Assert.True(GameManager.Instance.getLoginStatus());
		Assert.Equal(100, Find<UIControllerMainMenu>().loginButton.transform.position.y);
	}

	[Fact]
	public void AnEmptyFieldARefusedPasswordAndAnUnreachableServiceShowTheirMessages () {
		Start();
		LogIn("ann", "secret");
		Do("click LogoutButtonClicked");
		LogIn("ann", "");
		Assert.Equal("Username and password are required.", Message());
		LogIn("ann", "wrong");
		Assert.Equal("The user name or password is incorrect.", Message());
		Assert.False(GameManager.Instance.getLoginStatus());
		// With the service stopped, the next login cannot connect, which gives the unknown-error
		// message and leaves the scene at LoginMenu.
		service.Stop();
		LogIn("ann", "secret");
		Assert.Equal("An unknown error occurred.", Message());
		Assert.Equal("LoginMenu", Scene);
	}

	[Fact]
	public void FacebookSignInGetsASocialAccountOrShowsTheCancel () {
		Start();
		Do("click LogInButtonClicked", "click LogInFacebookButtonClicked");
		Assert.Equal("User cancelled login.", Message());
		Assert.Equal(0, Find<UIControllerLoginMenu>().loginSection.transform.position.y);
		// Until FACEBOOK_USER_ID is set, the Facebook sign-in reports a cancel; once it is set,
		// the same click makes a social account.
		Environment.SetEnvironmentVariable("FACEBOOK_USER_ID", "777");
		Do("click LogInFacebookButtonClicked");
		Assert.Equal("MainMenu", Scene);
		Assert.NotEqual("", PlayerPrefs.GetString("PRITEVIOToken"));
		Assert.Equal(PlayerPrefs.GetString("NBBUID"), Online().Element("NBBUID").Value);
	}

	[Fact]
	public void LogOutClearsAndSavesTheCredentials () {
		Start();
		LogIn("ann", "secret");
		Do("click LogInButtonClicked", "click LogoutButtonClicked");
		// Every stored credential key reads back as empty after logout.
		foreach (string key in new[] { "PRITEVIOUsername", "PRITEVIOPassword", "NBBUID", "PRITEVIOToken" }) {
			Assert.Equal("", PlayerPrefs.GetString(key));
		}
		Assert.Equal(0, Find<UIControllerLoginMenu>().loginSection.transform.position.y);
		Assert.Equal(100, Find<UIControllerLoginMenu>().logoutSection.transform.position.y);
	}

	[Fact]
	public void ARoundsExitPostsTheAchievements () {
		Start();
		LogIn("ann", "secret");
		GameManager.Instance.setKills(42);
		GameManager.Instance.setPickedUpSpring(true);
		GameManager.Instance.exitLevel();
		Assert.Equal("42", Online().Element("Kills").Value);
		// The spring flag set above is read back from the PickedUpJump element.
		Assert.Equal("true", Online().Element("PickedUpJump").Value);
	}

	[Fact]
	public void AStaleTokenLogsInAgainWithTheSavedCredentialsAndPosts () {
		Start();
		LogIn("ann", "secret");
		GameManager.Instance.setKills(5);
		string fresh = GameManager.Instance.getPRITEVIOToken();
		// A token the service does not accept: exiting the level has to log in again, so the token
		// ends up neither stale nor the first one.
		GameManager.Instance.setPRITEVIOToken("stale");
		GameManager.Instance.exitLevel();
		Assert.NotEqual("stale", GameManager.Instance.getPRITEVIOToken());
		Assert.NotEqual(fresh, GameManager.Instance.getPRITEVIOToken());
		Assert.Equal("5", Online().Element("Kills").Value);
	}

	[Fact]
	public void AStaleTokenWithOnlyAFacebookAccountLogsInThroughFacebookAndPosts () {
		Environment.SetEnvironmentVariable("FACEBOOK_USER_ID", "777");
		Start();
		Do("click LogInButtonClicked", "click LogInFacebookButtonClicked");
		GameManager.Instance.setKills(9);
		GameManager.Instance.setPRITEVIOToken("stale");
		GameManager.Instance.exitLevel();
		// The Facebook route takes two more frames before the new token and the posted kills can
		// be checked.
		Program.Frames(2);
		Assert.NotEqual("stale", GameManager.Instance.getPRITEVIOToken());
		Assert.Equal("9", Online().Element("Kills").Value);
	}

	[Fact]
	public void LoggingInCopiesOnlineUnlocksAndLargerCountsIntoLocalProgress () {
		Start();
		LogIn("ann", "secret");
		GameManager.Instance.setKills(150);
		GameManager.Instance.setDeaths(2);
		GameManager.Instance.setBigGloveAvailable(true);
		GameManager.Instance.setPickedUpInvincibility(true);
		GameManager.Instance.exitLevel();
		// A fresh Start with Deaths=7 saved locally: after login, Kills becomes the online 150,
		// Deaths keeps the local 7 over the online 2, both unlocks posted as true read 1, and Tall
		// Bike, not set here, stays 0.
		World.Reset();
		Start("int Deaths=7");
		LogIn("ann", "secret");
		Assert.Equal(150, PlayerPrefs.GetInt("Kills"));
		Assert.Equal(7, PlayerPrefs.GetInt("Deaths"));
		Assert.Equal(1, PlayerPrefs.GetInt("Big Glove Unklocked"));
		Assert.Equal(1, PlayerPrefs.GetInt("Picked Up Invincibility"));
		Assert.Equal(0, PlayerPrefs.GetInt("Tall Bike Unlocked"));
	}
}
