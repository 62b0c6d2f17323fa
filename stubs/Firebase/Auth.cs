// Stands in for the cloud service's sign-in (Firebase.Auth): FirebaseAuth, FirebaseUser, Credential and
// PlayGamesAuthProvider. A credential made from a server auth code signs the local player in; the task comes
// back already completed (faulted when the code is empty). CurrentUser is kept until Host.Reset.
using System;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase.Auth
{
	public class Credential
	{
		internal string code;
	}

	public static class PlayGamesAuthProvider
	{
		public static Credential GetCredential(string serverAuthCode) { return new Credential { code = serverAuthCode }; }
	}

	public class FirebaseUser
	{
		public string UserId { get; internal set; }
		public string DisplayName { get; internal set; }
	}

	public class FirebaseAuth
	{
		static FirebaseAuth instance;

		static FirebaseAuth()
		{
			Host.OnReset += () => instance = null;
		}

		public static FirebaseAuth DefaultInstance { get { return instance ?? (instance = new FirebaseAuth()); } }

		public FirebaseUser CurrentUser { get; private set; }

		public Task<FirebaseUser> SignInWithCredentialAsync(Credential credential)
		{
			if (string.IsNullOrEmpty(credential.code))
				return Task.FromException<FirebaseUser>(new Exception("The supplied auth credential is empty."));
			CurrentUser = new FirebaseUser { UserId = "local-player", DisplayName = "Local Player" };
			return Task.FromResult(CurrentUser);
		}
	}
}
