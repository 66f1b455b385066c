// Stand-in for Unity's engine (UnityEngine.SceneManagement): a scene is the view
// Assets/Scenes/<name>.prefab, whose top-level children become the scene's root objects.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		private static string pendingScene;
		private static AsyncOperation pendingOperation;

		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			pendingScene = sceneName;
			pendingOperation = new AsyncOperation();
			return pendingOperation;
		}

		public static void LoadScene(string sceneName) => LoadSceneAsync(sceneName);

		/// <summary>
		/// Run at the start of a frame: every root not kept by DontDestroyOnLoad goes, then the
		/// scene's roots are instantiated and woken.
		/// </summary>
		internal static void LoadPending()
		{
			if (pendingScene == null)
			{
				return;
			}
			string sceneName = pendingScene;
			AsyncOperation operation = pendingOperation;
			pendingScene = null;
			foreach (GameObject root in EngineLoop.roots.ToArray())
			{
				if (!root.keptOnLoad)
				{
					Object.DestroyImmediate(root);
				}
			}
			string file = Path.Combine(Resources.AssetsFolder, "Scenes", sceneName + ".prefab");
			GameObject scene = Views.Load(file);
			var map = new Dictionary<object, object>(System.Collections.Generic.ReferenceEqualityComparer.Instance);
			List<GameObject> clones = Cloner.Clone(scene.transform.children.Select(t => t.gameObject).ToList(), map);
			foreach (GameObject clone in clones)
			{
				Cloner.Place(clone, null);
			}
			Player.currentScene = sceneName;
			operation.isDone = true;
		}
	}
}
