/*
 * Moves a layer along x by a 0–1 slider value, then corrects one other coordinate so the layer
 * stays InitDistance from Centre and traces an arc. InitSlider stores the offset, puts Centre at
 * its negation, records the radius and snaps to the value. SetSlider jumps at once and stops any
 * work. StartSlider records the current value and eases toward sliderTo, and OnEaseIn blends the
 * value and re-places the layer at each step. Placement zeroes sliderOffset's y and z, so only its
 * x drives the slide.
 */
using System;
using UnityEngine;

using EffectSystem.Core;

namespace EffectSystem.CameraSystem
{
	public class CameraSliderComponent : CameraEffectComponent
	{
		public SliderModes SliderMode;
		public float InitDistance;
		[Range(0f, 1f)]
		public float slider;
		[Range(0f, 1f)]
		public float sliderTo;
		public float sliderFrom;
		public Transform sliderLayer;
		public Vector3 Centre = Vector3.zero;
		public Vector3 sliderOffset = Vector3.zero;

		public int sliderFrame = 5;

	//──────────────────────────────

		protected override void OnEaseIn( float t )
		{
			slider = sliderFrom * (1.0F - t) + sliderTo * t;
			
			if( sliderLayer != null ) {
				sliderOffset.y = 0f;
				sliderOffset.z = 0f;
				// For example, sliderOffset.x=3 and slider=0.5 give x=-3 before the arc
				// correction.
				sliderLayer.localPosition = sliderOffset * slider * -2f;
				
				UpdateSliderHeight();
			}
		}

//──────────────────────────────

		public void SetSlider( float sliderTo )
		{
			this.sliderTo	= sliderTo;
			// The old value is kept as sliderFrom, then replaced at once with no easing.
			sliderFrom	= slider;
			slider = sliderTo;

			if( sliderLayer != null ) {
				sliderOffset.y = 0f;
				sliderOffset.z = 0f;
				sliderLayer.localPosition = sliderOffset * slider * -2f;
				
				UpdateSliderHeight();
			}

			StopWorking();
		}

		public void InitSlider( float sliderTo, Vector3 sliderOffset )
		{
			this.sliderOffset = sliderOffset;
			Centre = -sliderOffset;

			// The radius is taken as the full length of sliderOffset, before placement zeroes its
			// y and z.
			InitDistance = Vector3.Distance(Centre, Vector3.zero);
			SetSlider(sliderTo);
		}

		public void UpdateSliderHeight()
		{	
			if( sliderLayer ) {
				if( SliderMode == SliderModes.XY )
				{
					// 座標計算はPosition基準
					float x2 = ( sliderLayer.localPosition.x - Centre.x ) * ( sliderLayer.localPosition.x - Centre.x );
					// Layer z was just zeroed by placement, so its squared distance to Centre in z
					// is Centre.z squared.
					float z2 = ( Centre.z * Centre.z );
				
					Vector3 lp = sliderLayer.localPosition;
					// Solves for the y that keeps the distance to Centre at InitDistance. With
					// offset (3,0,0), slider 0 gives x=0 and y=0, and slider 0.5 gives x=-3 and
					// y=3. If x2+z2 exceeds the squared radius, Sqrt gets a negative value.
					lp.y = Mathf.Sqrt( InitDistance * InitDistance - x2 - z2 ) - Mathf.Abs(Centre.y);
					sliderLayer.localPosition = lp;
				}
				
				else if( SliderMode == SliderModes.XZ )
				{
					// 座標計算はPosition基準
					float x2 = ( sliderLayer.localPosition.x - Centre.x ) * ( sliderLayer.localPosition.x - Centre.x );
					float y2 = ( Centre.y * Centre.y );
			
					Vector3 lp = sliderLayer.localPosition;
					// Same arc solved for z, mirrored in sign.
					lp.z = -Mathf.Sqrt( InitDistance * InitDistance - x2 - y2 ) + Mathf.Abs(Centre.z);
					sliderLayer.localPosition = lp;
				}
				
				else if( SliderMode == 0 )
				{
					// This pushes the layer onto the sphere around Centre along its current
					// direction. A layer sitting exactly at Centre gives a zero direction.
					Vector3 dir = (sliderLayer.localPosition - Centre).normalized;
					sliderLayer.localPosition = Centre + (dir * InitDistance);
				}
			}
		}

		public void StartSlider( int entryId, float sliderTo, int easeInFrame, bool ignoreTimescale )
		{
			this.sliderTo	= sliderTo;
			sliderFrom		= slider;

			if( sliderLayer != null ) {
				sliderOffset.y = 0f;
				sliderOffset.z = 0f;
				// Places the layer at the current slider value first, so easing starts from a
				// consistent position.
				sliderLayer.localPosition = sliderOffset * slider * -2f;
				
				UpdateSliderHeight();
			}
			StartWorking( entryId, 0, easeInFrame, 0, 0, ignoreTimescale );
		}
	}
}
