// Stand-in for Unity's Social API (UnityEngine.Social): the sign-in service is not rebuilt, so signing in fails.
using System;

namespace UnityEngine
{
	public static class Social
	{
		public class LocalUser
		{
			public void Authenticate (Action<bool> callback) { callback (false); }
		}

		public static readonly LocalUser localUser = new LocalUser ();

		public static void ShowLeaderboardUI () { Debug.Log ("ShowLeaderboardUI: no sign-in service"); }
	}
}
