/*
 * Supplies a shader, mesh and texture, plus an IEnumerator from onScreenObscured, which receives
 * the TransitionKit.
 */
using UnityEngine;
using System.Collections;


namespace Prime31.TransitionKit
{
	public interface TransitionKitDelegate
	{
    	Shader shaderForTransition();
    	Mesh meshForDisplay();
    	Texture2D textureForDisplay();
    	IEnumerator onScreenObscured( TransitionKit transitionKit );
	}
}
