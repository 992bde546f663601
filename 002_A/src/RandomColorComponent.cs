/*
 * On each spawn from the pool, gives the renderer's material a random opaque RGB color; despawn
 * adds nothing.
 */
using UnityEngine;

public class RandomColorComponent : PoolableComponent
{
	[SerializeField]
	private Renderer	_renderer;

	public override void Spawned ()
	{
		base.Spawned();
		_renderer.material.color = new Color(Random.Range(0.0f, 1.0f), Random.Range(0.0f, 1.0f), Random.Range(0.0f, 1.0f));
	}
	
	public override void Despawned ()
	{
		base.Despawned();
	}
}
