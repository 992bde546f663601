using UnityEngine;

/// <summary>
/// 풀에 리턴 후 다시 스폰되었을 때, rigid body velocity를 리셋 시켜줌
/// </summary>
public class ResetPooledRigidbodyComponent : MonoBehaviour, IPoolableComponent
{
	[SerializeField]
	private Rigidbody	_body;
	
	public void Spawned()
	{
	}
	
	public void Despawned()
	{
		// Falls back to the Rigidbody on this object. Without one, there is nothing to reset.
		if (_body == null)
		{
			_body = GetComponent<Rigidbody>();
			if (_body == null)
			{
				return;
			}
		}

		_body.velocity = Vector3.zero;
		_body.angularVelocity = Vector3.zero;
	}
}
