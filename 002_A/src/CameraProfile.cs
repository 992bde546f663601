/*
 * Stores a camera's local position, Euler rotation, field of view and clip planes as serializable
 * data. ConfugureFrom reads these from a camera, and ApplyTo writes them back, either directly or
 * blended from another profile by t. Clone and CopyTo copy every field, including startFrames.
 */
using System;
using UnityEngine;

[Serializable]
public class CameraProfile
{
	[SerializeField]
	public Vector3 position = new Vector3(0f, 0f, 0f);

	[SerializeField]
	public Vector3 rotation = new Vector3(0f, 0f, 0f);

	[SerializeField]
	public float fov;

	[SerializeField]
	public float near;

	[SerializeField]
	public float far;

	[SerializeField]
	public int startFrames = 15;

	public void ApplyTo(Camera cam)
	{
		cam.transform.localPosition = position;
		cam.transform.localEulerAngles = rotation;
		cam.transform.localScale = Vector3.one;
		cam.nearClipPlane = near;
		cam.farClipPlane = far;
		cam.fieldOfView = fov;
	}

	public void ConfugureFrom(Camera cam)
	{
		position = cam.transform.localPosition;
		rotation = cam.transform.localEulerAngles;
		near = cam.nearClipPlane;
		far = cam.farClipPlane;
		fov = cam.fieldOfView;
	}

	/// <summary>
	/// With an origin, t=1 gives this profile and t=0 gives origin; t is not clamped, and the clip
	/// planes and scale are left untouched.
	/// </summary>
	public void ApplyTo(Camera cam, float t, CameraProfile origin = null)
	{
		if (origin != null)
		{
			cam.transform.localPosition = position * t + (1f - t) * origin.position;
			cam.transform.localEulerAngles = ComputeAngles(t, rotation, origin.rotation);
			cam.fieldOfView = fov * t + (1f - t) * origin.fov;
		}
		else
		{
			cam.transform.localPosition = position;
			cam.transform.localEulerAngles = rotation;
			cam.transform.localScale = Vector3.one;
			cam.fieldOfView = fov;
		}
	}

	public CameraProfile Clone()
	{
		CameraProfile cameraProfile = new CameraProfile();
		CopyTo(cameraProfile);
		return cameraProfile;
	}

	public void CopyTo(CameraProfile prof)
	{
		prof.position = position;
		prof.rotation = rotation;
		prof.near = near;
		prof.far = far;
		prof.fov = fov;
		prof.startFrames = startFrames;
	}

	private static Vector3 ComputeAngles(float t, Vector3 v1, Vector3 v2)
	{
		return new Vector3(ComputeAngle(t, v1.x, v2.x), ComputeAngle(t, v1.y, v2.y), ComputeAngle(t, v1.z, v2.z));
	}

	/// <summary>
	/// Adds whole turns to one angle until the two differ by at most 180, so the blend takes the
	/// short way round: 350 and 10 become 350 and 370, giving 360 at t=0.5 rather than 180.
	/// </summary>
	private static float ComputeAngle(float t, float angle1, float angle2)
	{
		while (angle1 - angle2 > 180f)
		{
			angle2 += 360f;
		}
		while (angle2 - angle1 > 180f)
		{
			angle1 += 360f;
		}
		return t * angle1 + (1f - t) * angle2;
	}
}
