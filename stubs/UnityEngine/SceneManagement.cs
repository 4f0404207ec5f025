// Stand-in for Unity's scene module (UnityEngine.SceneManagement). Scenes are not written here: the
// host builds the first scene's objects itself, so there is one scene, always loaded and active.
namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get { return "Main"; } }

		public int buildIndex { get { return 0; } }

		public bool isLoaded { get { return true; } }

		public bool IsValid() { return true; }
	}

	public static class SceneManager
	{
		public static int sceneCount { get { return 1; } }

		public static Scene GetActiveScene() { return new Scene(); }
	}
}
