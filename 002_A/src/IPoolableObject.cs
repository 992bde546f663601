using UnityEngine;

/// <summary>
/// 이 인터페이스를 상속받으면, 인스턴스를 관리하는 POOL에서 접근할 수 있다.
/// </summary>
public interface IPoolableObject
{
	/// <summary>
	/// These two calls are how a pool reaches a managed instance.
	/// </summary>
	void New();
	void Respawn();
}
