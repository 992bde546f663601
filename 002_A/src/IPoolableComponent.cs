using UnityEngine;

	/// <summary>
	/// 해당 인터페이스를 사용하면, Pooling으로 관리되는 Component에서 접근할 수 있다.
	/// </summary>
public interface IPoolableComponent
{
	/// <summary>
	/// The pool reaches the component through these two hooks, on spawn and on despawn.
	/// </summary>
	void Spawned();
	void Despawned();
}
