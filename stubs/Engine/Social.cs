// Stand-in of Unity's Social API and scene loading: not the real engine. The default platform cannot sign in.
using System;
using UnityEngine.SocialPlatforms;
using UnityEngine.StandIn;

namespace UnityEngine.SocialPlatforms
{
	public interface IUserProfile
	{
		string userName { get; }
		string id { get; }
	}

	public interface ILocalUser : IUserProfile
	{
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
	}
}

namespace UnityEngine
{
	public static class Social
	{
		class NoUser : ILocalUser
		{
			public string userName => string.Empty;
			public string id => string.Empty;
			public bool authenticated => false;
			public void Authenticate(Action<bool> callback) => callback(false);
		}

		class NoPlatform : ISocialPlatform
		{
			public ILocalUser localUser { get; } = new NoUser();
		}

		public static ISocialPlatform Active { get; set; } = new NoPlatform();
		public static ILocalUser localUser => Active.localUser;
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		/// <summary>Loads the scene at the end of this frame, through the builder that the host registered.</summary>
		public static void LoadScene(int sceneBuildIndex) => Engine.RequestScene(sceneBuildIndex);
	}
}

namespace TMPro
{
	public enum TextAlignmentOptions { Left, Center, Right }

	[UnityEngine.RequireComponent(typeof(UnityEngine.Renderer))]
	public class TextMeshPro : UnityEngine.MonoBehaviour
	{
		public string text;
		public TextAlignmentOptions alignment;
		public float fontSize;
		public UnityEngine.Color color = UnityEngine.Color.white;
	}
}
