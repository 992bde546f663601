// Stand-in for Prime31 TransitionKit (with this game's FadeTransition members): a transition covers the screen over time, loads the scene it names, then uncovers it. Nothing is drawn: the cover is a colour kept as state.
using System.Collections;
using UnityEngine;

namespace Prime31.TransitionKit
{
	public class TransitionKit : MonoBehaviour
	{
		static TransitionKit mInstance;

		/// <summary>The colour over the screen; alpha 0 when nothing covers it.</summary>
		public Color overlayColor = new Color(0f, 0f, 0f, 0f);
		public Shader shader;
		public Mesh mesh;
		public Texture2D texture;

		bool mInTransition;

		public static TransitionKit instance
		{
			get
			{
				if (mInstance == null)
				{
					GameObject go = new GameObject("TransitionKit");
					Object.DontDestroyOnLoad(go);
					mInstance = go.AddComponent<TransitionKit>();
				}
				return mInstance;
			}
		}

		public bool isInTransition { get { return mInTransition; } }

		/// <summary>Runs the transition unless one is already running.</summary>
		public void StartTransition(TransitionKitDelegate transitionKitDelegate)
		{
			if (mInTransition || transitionKitDelegate == null) return;
			StartCoroutine(Run(transitionKitDelegate));
		}

		IEnumerator Run(TransitionKitDelegate del)
		{
			mInTransition = true;
			shader = del.shaderForTransition();
			mesh = del.meshForDisplay();
			texture = del.textureForDisplay();
			try
			{
				yield return StartCoroutine(del.onScreenObscured(this));
			}
			finally
			{
				mInTransition = false;
			}
		}

		/// <summary>Moves the cover's alpha from `from` to `to` over duration seconds.</summary>
		public IEnumerator FadeOverlay(Color color, float from, float to, float duration)
		{
			float elapsed = 0f;
			while (elapsed < duration)
			{
				overlayColor = new Color(color.r, color.g, color.b, Mathf.Lerp(from, to, elapsed / duration));
				yield return null;
				elapsed += Time.deltaTime;
			}
			overlayColor = new Color(color.r, color.g, color.b, to);
		}
	}

	/// <summary>Fades the screen to a colour over IncrementDuration, loads SceneName (when set), then fades back over DecrementDuration.</summary>
	public class FadeTransition : TransitionKitDelegate
	{
		public Color fadeToColor = Color.black;
		public float IncrementDuration = 0.5f;
		public float DecrementDuration = 0.5f;
		public string SceneName;

		public Shader shaderForTransition() { return null; }

		public Mesh meshForDisplay() { return null; }

		public Texture2D textureForDisplay() { return null; }

		public IEnumerator onScreenObscured(TransitionKit transitionKit)
		{
			yield return transitionKit.StartCoroutine(transitionKit.FadeOverlay(fadeToColor, 0f, 1f, IncrementDuration));
			if (!string.IsNullOrEmpty(SceneName))
				yield return UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(SceneName);
			yield return transitionKit.StartCoroutine(transitionKit.FadeOverlay(fadeToColor, 1f, 0f, DecrementDuration));
		}
	}
}
