// Stands in for UnityEngine.Social and UnityEngine.SocialPlatforms.ILocalUser: the player account of the
// device. Authenticate signs the local player in at once and answers through the callback.
// Host's part: FailSignIn makes sign-in fail (callback gets false); Host.Reset leaves it and signs the player out.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		void Authenticate(Action<bool> callback);
		bool authenticated { get; }
	}
}

namespace UnityEngine
{
	public static class Social
	{
		public static bool FailSignIn;

		static readonly LocalUser user = new LocalUser();

		static Social()
		{
			Host.OnReset += () => user.authenticated = false;
		}

		public static ILocalUser localUser { get { return user; } }

		class LocalUser : ILocalUser
		{
			public bool authenticated { get; set; }

			public void Authenticate(Action<bool> callback)
			{
				authenticated = !FailSignIn;
				Debug.Log("[sign-in] local player " + (authenticated ? "signed in" : "failed to sign in"));
				callback(authenticated);
			}
		}
	}
}
