/*
 * Signs the player into Play Games, then into Firebase with the Play Games server auth code, and
 * starts the database component on success. Every outcome, success or failure, reaches
 * OnStartLoadScene, which asks the splash screen to load the next scene after three seconds. The
 * two guard flags stop that load from being requested twice. Update retries failed steps on a
 * timer while OnStartTime is set.
 */
using System.Collections;
using UnityEngine;
using Firebase.Auth;
using Firebase.Database;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

public class SignInOnClick : MonoBehaviour {

	public string DisableName;
	public string FirebaseUID;
	public bool gPlayLogin;
	public bool firebaseLogin;
	public bool isConnected;
	FirebaseAuth auth;
	/// <summary>
	/// Seconds between retries. OnEnable copies it so each retry restarts from the same length.
	/// </summary>
	public float TimeToLoginAgain = 10.0f;
	private float TimeToLoginAgainTemp;
	public bool OnStartTime;
	private bool sceneLoadStarted;
	int numLoginAttemp;
	bool nextSceneCalled;

	void OnEnable ()	
	{
		TimeToLoginAgainTemp = TimeToLoginAgain;
	}
	void Update ()	
	{
		// After the wait, a retry redoes the whole login if neither step succeeded, or only the
		// Firebase step if Play Games already succeeded.
		if (OnStartTime) {
			TimeToLoginAgain -= Time.deltaTime;
			if (TimeToLoginAgain < 0) {
				OnStartTime  = false;
				TimeToLoginAgain = TimeToLoginAgainTemp;
				if (!gPlayLogin && !firebaseLogin) {
					OnStartLoginAccount();
				} else if (gPlayLogin && !firebaseLogin){
					var serverAuthCode = PlayGamesPlatform.Instance.GetServerAuthCode();
						
					if (string.IsNullOrEmpty(serverAuthCode))
					{
						Debug.LogError("SignInOnClick: Signed into Play Games Services but failed to get the server auth code. #1");
						// An empty code re-arms the timer, so the Firebase step is retried every
						// interval.
						OnStartTime  = true;
						return;
					} else {
							OnLoginFirebase(serverAuthCode);
					}
				}
			}
		}
	}
	/// <summary>
	/// Without a connection, the script skips login and moves on to the next scene.
	/// </summary>
	public IEnumerator checkInternetConnection()
	{
		WWW www = new WWW("http://google.com");
		yield return www;
		if (www.error != null)
		{
			Debug.Log("NO Internet");		
			OnStartLoadScene();
		} 
		else 
		{
			Debug.Log("YES Internet");	
			OnStartLoginAccount();
		}
	}

	void OnStartLoginAccount ()
	{
		// Both flags are cleared so a retry starts from a clean state.
		gPlayLogin = false;
		firebaseLogin = false;
		Debug.Log("Device");
		PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder() 
			// Request an OAuth token which can be used to identify the player to other services (i.e. Firebase)
			.RequestServerAuthCode(false)
			.Build();
		PlayGamesPlatform.DebugLogEnabled = true;
		PlayGamesPlatform.InitializeInstance(config);
		// Activate the Google Play Games platform
		PlayGamesPlatform.Activate();
		Debug.LogFormat("SignInOnClick: Play Games Configuration initialized");

		var playGamesPlatform = PlayGamesPlatform.Instance;
		if (!playGamesPlatform.localUser.authenticated)
		{
			SignInWithPlayGames ();
		} else {
			Debug.Log("Already Login");
			StartCoroutine(DelayCheck());
		}
	}
	/// <summary>
	/// Already authenticated: waits half a second before reading the server auth code, then
	/// continues to Firebase.
	/// </summary>
	IEnumerator DelayCheck()
	{
		yield return new WaitForSeconds(0.5f);
		string serverAuthCode = PlayGamesPlatform.Instance.GetServerAuthCode();
		gPlayLogin = true;
		OnLoginFirebase(serverAuthCode);
	}

	public void SignInWithPlayGames() {
		Social.localUser.Authenticate((bool success) =>
		{
			if (!success) {
				Debug.LogError("SignInOnClick: Failed to Sign into Play Games Services.");
				OnStartLoadScene();
				return;
			}
			string serverAuthCode = PlayGamesPlatform.Instance.GetServerAuthCode();
			gPlayLogin = true;
			
			if (string.IsNullOrEmpty(serverAuthCode))
			{
				Debug.LogError("SignInOnClick: Signed into Play Games Services but failed to get the server auth code. #1");
				OnStartTime  = true;	
				// Besides arming the timer, retries the full login at once for up to three
				// attempts; the counter is incremented after each call.
				if (numLoginAttemp < 3) {
					OnStartLoginAccount();
					numLoginAttemp ++;
				}
				return;
			} 
			OnLoginFirebase(serverAuthCode);
		});
	}
	
	void OnLoginFirebase (string authCode)
	{
		Debug.Log("SignInOnClick: Auth code received.");
		auth = FirebaseAuth.DefaultInstance;
		Credential credential = PlayGamesAuthProvider.GetCredential(authCode);
		// An existing Firebase user is reused without signing in with the new credential.
		FirebaseUser user =  auth.CurrentUser;
		
		if (user != null) {
			Debug.Log("Already Existing FirebaseAccount");
			firebaseLogin = true;
			FirebaseUID = user.UserId;
			DisableName = user.DisplayName;
			isConnected = true;
			base.gameObject.GetComponent<FirebaseDataBaseScript>().StartFirebaseDataBase();
			OnStartLoadScene();
		} else {
			Debug.Log("Singning Again FirebaseAccount");  
			// A cancelled or failed sign-in still loads the next scene, and arms the retry timer.
			auth.SignInWithCredentialAsync(credential).ContinueWith(task => {
				if (task.IsCanceled)
				{
					Debug.LogError("SignInOnClick was canceled.");
					OnStartLoadScene();
					
					OnStartTime  = true;	
					return;
				}
				
				if (task.IsFaulted)
				{
					Debug.LogError("SignInOnClick encountered an error: " + task.Exception);
					OnStartTime  = true;	
					OnStartLoadScene();
					return;
				}
				
				FirebaseUser newUser = task.Result;
				Debug.LogFormat("SignInOnClick: User signed in successfully: {0} ({1})",
				                newUser.DisplayName, newUser.UserId);
				
				firebaseLogin = true;
				FirebaseUID = newUser.UserId;
				DisableName = newUser.DisplayName;
				isConnected = true;
				base.gameObject.GetComponent<FirebaseDataBaseScript>().StartFirebaseDataBase();
				
				OnStartLoadScene();
				
			});
		}
	}

	void OnStartLoadScene ()
	{
		// sceneLoadStarted guards against several success and failure paths each starting a scene load.
		if (!sceneLoadStarted) {
			sceneLoadStarted = true;
			StartCoroutine(OnDelayEnterScene());
		}
	}
	/// <summary>
	/// nextSceneCalled is a second guard, so the splash screen's load method is called at most
	/// once.
	/// </summary>
	IEnumerator OnDelayEnterScene()
	{
		yield return new WaitForSeconds (3.0f);
		if (!nextSceneCalled) {
			GameObject.Find("Main Camera").GetComponent<SplashScript>().OnStartLoadNextScene();
			nextSceneCalled = true;
		}
	}

	

}
