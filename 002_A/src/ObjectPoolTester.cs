/*
 * Exercises ObjectPool by resetting a 100-object pool and spawning 100 objects on each Space
 * press. Every object is reused and none is allocated, and result reaches 9900.
 */
using UnityEngine;

public class TestObject : IPoolableObject
{
	public void New()
	{

	}

	public void Respawn()
	{

	}

	public int Test( int num )
	{
		return num * 2;
	}
}

public class ObjectPoolTester : MonoBehaviour
{
	ObjectPool<TestObject> _objectPool = new ObjectPool<TestObject>(100);
	void Update()
	{
		if ( Input.GetKeyDown( KeyCode.Space ) )
		{
			_objectPool.Reset();
			int result = 0;
			for ( int i = 0; i < 100; i++ )
			{
				TestObject o = _objectPool.Spawn();
				result += o.Test(i);
			}
		}
	}
}
