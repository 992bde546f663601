/*
 * Holds an array of shaders assigned on a game object.
 */
using UnityEngine;

public class ShaderList : MonoBehaviour
{
    public Shader[] shaders;
}
