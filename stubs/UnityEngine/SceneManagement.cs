// Part of the Unity engine stand-in: SceneManager (scenes are not written: a loaded scene is a placeholder built by EngineLoop.LoadScene).
namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single = 0, Additive = 1 }

	public struct Scene
	{
		internal string sceneName;
		public string name { get { return sceneName; } }
		public bool isLoaded { get { return true; } }
		public int buildIndex { get { return -1; } }
	}

	public static class SceneManager
	{
		public static Scene GetActiveScene() { return new Scene { sceneName = EngineLoop.ActiveSceneName }; }
		// loads at the end of the frame, as Unity does
		public static void LoadScene(string sceneName) { EngineLoop.RequestScene(sceneName, false); }
		public static void LoadScene(string sceneName, LoadSceneMode mode) { EngineLoop.RequestScene(sceneName, false); }
		// loads on the next frame once allowSceneActivation is true; until then progress stays at 0.9
		public static AsyncOperation LoadSceneAsync(string sceneName) { return EngineLoop.RequestScene(sceneName, true); }
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return EngineLoop.RequestScene(sceneName, true); }
	}
}
