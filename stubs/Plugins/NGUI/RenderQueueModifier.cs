// Stand-in for the NGUI add-on script RenderQueueModifier: which widget an effect is drawn in front of or behind (state only; nothing is drawn).
using UnityEngine;

public class RenderQueueModifier : MonoBehaviour
{
	public enum RenderType { FRONT, BACK }

	public UIWidget m_target = null;
	public RenderType m_type = RenderType.FRONT;
}
