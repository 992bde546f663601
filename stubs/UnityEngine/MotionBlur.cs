// Part of the Unity engine stand-in: Standard Assets' MotionBlur image effect (state only: nothing is drawn).
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	public class MotionBlur : MonoBehaviour
	{
		public float blurAmount = 0.8f;
		public bool extraBlur;
		public Shader shader;
	}
}
