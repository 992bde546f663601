/*
 * Empty marker behaviour; RequireComponent makes Unity keep a Light on its object.
 */
using UnityEngine;

[RequireComponent(typeof(Light))]
public class DebugLight: MonoBehaviour
{
    public DebugLight ()
    {
    }
}
