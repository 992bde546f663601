/*
 * Moves a camera zoom layer's local position from a two-part zoom factor, where x scales distance
 * and y scales height. StartZoom and StartDefaultZoom record a source, target and start position,
 * then start the base component's ease. OnEaseIn blends toward the target, OnEaseOut can blend
 * back to the default zoom, and OnUpdate reapplies the current zoom whenever no ease is running.
 * Priority grants use to one owner at a time, counts that owner's acquisitions and frees itself
 * when the count returns to zero.
 */
using UnityEngine;
using EffectSystem.Core;

namespace EffectSystem.CameraSystem
{
	public class CameraZoomComponent : CameraEffectComponent 
	{
		public Transform zoomLayer;
		public CameraHolder cameraHolder;
		public Vector3 startPos = Vector3.zero;
		
		public Vector2 sourceZoom = Vector2.one;
		public Vector2 targetZoom = Vector2.one;
		public Vector2 defaultZoom = Vector2.one;
		
		public Vector2 currentZoom = Vector2.one;
		
		public bool restore = false;
		
		private float t = 0;
		
		
		#region public properties
		/// <summary>
		/// This is the point the zoom scales around: the profile position minus the offset plus the
		/// slider layer's local position, with each part taken as zero when its source is missing.
		/// </summary>
		public Vector3 zoomPosition 
		{ 
			get 
			{ 
				return CameraProfilePosition - CameraPositionOffset + CameraSliderPosition;
			} 
		}
		
		public Vector3 CameraProfilePosition
		{
			get
			{
				if (cameraHolder != null && cameraHolder.profile != null)
				{
					return cameraHolder.profile.position;
				}
				return Vector3.zero;
			}
		}
		
		public Vector3 CameraPositionOffset
		{
			get
			{
				if (cameraHolder != null && cameraHolder.offsetComponent != null)
				{
					return cameraHolder.offsetComponent.positionOffset;
				}
				return Vector3.zero;
			}
		}
		
		public Vector3 CameraSliderPosition
		{
			get
			{
				if (cameraHolder != null && cameraHolder.sliderLayer != null)
				{
					return cameraHolder.sliderLayer.localPosition;
				}
				return Vector3.zero;
			}
		}
		
		public float DistanceZoom { get { return currentZoom.x; } }
		public float HeightZoom { get { return currentZoom.y; } }
		
		#endregion
		
		void Awake()
		{
			if (cameraHolder == null)
			{
				cameraHolder = gameObject.GetComponent<CameraHolder>();
			}
		}
		
		protected override void OnEaseIn(float t)
		{
			currentZoom = sourceZoom * (1 - t) + targetZoom * t;
			this.t = t;
			
			// For example, zoomPosition (0,10,-20) with targetZoom.x 0.5 gives (0,-5,10). With
			// currentZoom.y 0.8 the y becomes -5 - (10-5)*0.2 = -6, and the layer moves from
			// startPos toward that point by t.
			Vector3 zoomPos = -zoomPosition * (1 - targetZoom.x);
			zoomPos.y -=  (zoomPosition.y + zoomPos.y) * (1 - currentZoom.y);

			zoomLayer.localPosition = startPos * (1 - t) + zoomPos * t;
		}
		
		protected override void OnEaseOutBegin()
		{
			// Restarting from the current zoom and layer position keeps the ease-out continuous
			// with wherever the ease-in stopped.
			if (restore)
			{
				sourceZoom = currentZoom;
				startPos = zoomLayer.localPosition;
			}
		}
		
		protected override void OnEaseOut(float t)
		{
			if (restore)
			{
				currentZoom = sourceZoom * (1 - t) + defaultZoom * t;
				this.t = t;
				
				Vector3 zoomPos = -zoomPosition * (1 - defaultZoom.x);
				zoomPos.y -=  (zoomPosition.y + zoomPos.y) * (1 - currentZoom.y);
				
				zoomLayer.localPosition = startPos * (1 - t) + zoomPos * t;
			}
		}
		
		protected override void OnUpdate()
		{
			if (zoomLayer == null) return;
			
			// While idle, the current zoom is applied directly each frame, which is how
			// StopAndSetZoom and StopZoom take effect.
			if (!IsWorking)
			{
				Vector3 zoomPos = -zoomPosition * (1 - currentZoom.x);
				zoomPos.y -=  (zoomPosition.y + zoomPos.y) * (1 - currentZoom.y);
				zoomLayer.localPosition = zoomPos;
			}
		}
		
		public void StartZoom(int entryId, CameraEffectData ed)
		{
			if (zoomLayer == null) return;
			sourceZoom = currentZoom;
			targetZoom = ed.ZoomFactors;
			startPos = zoomLayer.localPosition;
			restore = ed.Restore;
			
			StartWorking (entryId, ed);
		}
		
		public void StopAndSetZoom(float distanceZoom, float heightZoom)
		{
			StopWorking();
			currentZoom.x = distanceZoom;
			currentZoom.y = heightZoom;
		}
		
		public void StopZoom()
		{
			StopWorking();
			currentZoom = defaultZoom;
		}
		
		/// <summary>
		/// easeInframe 이 0 보다 크면 부드럽게 stop 한다.
		/// </summary>
		/// <param name="distanceZoom">Distance zoom.</param>
		/// <param name="heightZoom">Height zoom.</param>
		/// <param name="easeInframe">Ease inframe.</param>
		public void StartDefaultZoom(float distanceZoom, float heightZoom, bool moveNow, int easeInframe = 10)
		{
			defaultZoom.x = distanceZoom;
			defaultZoom.y = heightZoom;
			
			// The zoom changes now only when moveNow is set. Otherwise the new default is used by
			// the next restoring ease-out or StopZoom.
			if (moveNow)
			{
				StopWorking();
				if (easeInframe > 0)
				{
					sourceZoom = currentZoom;
					targetZoom = defaultZoom;
					startPos = zoomLayer.localPosition;
					restore = false;
					
					StartWorking(0, 0, easeInframe, 0, 0, true);
				}
				else
				{
					currentZoom = defaultZoom;
				}
				
			}
		}
	}
	
	public class Priority
	{
		private int curPriority;
		private int curOwner;
		private int numOwners;

		public int CurrentPriority { get { return curPriority; } }
		
		public int CurrentOwner { get { return curOwner; } }
		
		public Priority() {}
		
		/// <summary>
		/// The lock is free when no owner (0) holds it, when the same owner asks again, or when the
		/// request's priority is strictly higher.
		/// </summary>
		public bool Available(int owner, int priority)
		{
			return curOwner == 0 || curOwner == owner || curPriority < priority;
		}
		
		public bool Acquire(int newOwner, int newPriority)
		{
			if (Available(newOwner, newPriority))
			{
				// A new owner takes over with a fresh count. For example, owner 5 at priority 3
				// acquiring twice gives count 2, and owner 7 at priority 4 then takes over with
				// count 1.
				if (curOwner != newOwner)
				{
					curOwner = newOwner;
					curPriority = newPriority;
					numOwners = 0;
				}
				++numOwners;
				
				return true;
			}
			
			return false;
		}
		
		public void Release(int newOwner)
		{
			// Releases by other owners are ignored; the lock frees only when the current owner's
			// count reaches zero.
			if (newOwner == curOwner) 
			{
                numOwners -= 1;
                if (numOwners == 0) 
				{
                    curPriority = 0;
                    curOwner = 0;
                }
            }
		}
		
		public void Reset()
		{
			curPriority = 0;
			curOwner = 0;
			numOwners = 0;
		}
		
		public void LowerPriority(int ownerId, int lower)
		{
			if (CurrentOwner == ownerId)
			{
				curPriority-=lower;
			}
		}
	}
}
