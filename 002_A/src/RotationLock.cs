using UnityEngine;

public class RotationLock : MonoBehaviour 
{
	
	Transform _target;
	Vector3 _targetInitialRotation;
	Vector3 _myInitialRotation;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Counter-rotates against the target: the target's change from its given initial Euler
		// angles is subtracted from this object's starting angles. SetRotation must be called
		// first.
		if(_target != null &&_target.localEulerAngles != _targetInitialRotation)
		{
			gameObject.transform.localEulerAngles = _myInitialRotation + _targetInitialRotation - _target.localEulerAngles;
		}
	}
	
	public void SetRotation(Transform target, Vector3 initRotation)
	{
		_target = target;
		_myInitialRotation = gameObject.transform.localEulerAngles;
		_targetInitialRotation = initRotation;
	}
}
