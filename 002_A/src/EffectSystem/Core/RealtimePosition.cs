/*
 * Gives effects a position to follow and a validity test, backed by a fixed point, a single
 * transform, or a weighted blend of two transforms.
 */
using UnityEngine;

namespace EffectSystem.Core
{
	public abstract class RealtimePosition
	{
		public virtual Vector3 Position
		{ get {return Vector3.zero;}
		}

		public virtual bool IsValidTarget()
		{
			return true;
		}
	}

	public class StaticPosition : RealtimePosition
	{
		private Vector3 pos = Vector3.zero;
		
		public StaticPosition(Vector3 p)
		{
			pos = p;
		}
		
		override public Vector3 Position { get {return pos;} }
	}

	public class TransformPosition : RealtimePosition
	{
		private Transform tr;
		private Vector3 lastPosition = Vector3.zero;

		public TransformPosition(Transform t)
		{
			tr = t;
		}
		
		override public Vector3 Position
		{
			get
			{
				// Caches the last read position, so a destroyed transform still reports where it
				// was.
				if (tr != null)
					lastPosition = tr.position;
				
				return lastPosition;
			}
		}
		
		override public bool IsValidTarget()
		{
			// Valid only while the transform exists and its own GameObject is active.
			return tr != null && tr.gameObject.activeSelf;
		}
	}
	
	public class TransformsInternalPosition : RealtimePosition
	{
		private Transform tr1;
		private Transform tr2;
		public float weight = 0.5f;
		private Vector3 lastPosition = Vector3.zero;
		
		public TransformsInternalPosition(Transform t1, Transform t2, float w=0.5f)
		{
			tr1 = t1;
			tr2 = t2;
			weight = w;
		}
		
		override public Vector3 Position 
		{ 
			get 
			{
				// The weight applies to tr1: with 0.25 the result is a quarter tr1 and three
				// quarters tr2. The last position is kept when either transform is gone.
				if (tr1 != null && tr2 != null)
					lastPosition = tr1.position * weight + tr2.position * (1-weight);
				
				return lastPosition;
			} 
		}
		
		override public bool IsValidTarget()
		{
			return tr1 != null && tr2 != null && tr1.gameObject.activeSelf && tr2.gameObject.activeSelf;
		}
	}
	
}
