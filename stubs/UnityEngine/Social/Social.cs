// Stands in for Unity's Social API and Game Center: nobody is signed in; authentication answers false.
using System;

namespace UnityEngine.SocialPlatforms
{
	public interface IUserProfile
	{
		string id { get; }
		string userName { get; }
	}

	public interface ILocalUser : IUserProfile
	{
		IUserProfile[] friends { get; }
		void Authenticate(Action<bool> callback);
		void LoadFriends(Action<bool> callback);
	}

	partial class LocalUser : ILocalUser
	{
		public string id { get { return ""; } }
		public string userName { get { return ""; } }
		public IUserProfile[] friends { get { return new IUserProfile[0]; } }
		/// <summary>
		/// Always reports failure in this stub, whereas Unity's active social platform attempts a
		/// real sign-in.
		/// </summary>
		public void Authenticate(Action<bool> callback) { callback(false); }
		public void LoadFriends(Action<bool> callback) { callback(false); }
	}
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
	public partial class GameCenterPlatform
	{
		public static void ShowDefaultAchievementCompletionBanner(bool value) { }
	}
}

namespace UnityEngine
{
	public static partial class Social
	{
		public static SocialPlatforms.ILocalUser localUser { get; } = new SocialPlatforms.LocalUser();
	}
}
