// Stand-in for Unity's scene module (UnityEngine.SceneManagement). Scenes are not written here: the
// host builds the first scene's objects itself. The scripts only name the namespace (a using
// directive), so it holds the SceneManager type and no members.
namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
	}
}
