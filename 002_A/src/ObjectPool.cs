using System.Collections.Generic;

/// <summary>
/// Objects are never returned one by one. Reset rewinds the pool, and Spawn then hands out the same
/// objects again in list order.
/// </summary>
public class ObjectPool<T> where T : IPoolableObject, new()
{
    List<T> _pool;
    int _currentIndex;

    public ObjectPool( int initialCapacity )
    {
        _pool = new List<T>( initialCapacity );
        for ( int i = 0; i < initialCapacity; ++i )
            Spawn();
        // The constructor's Spawn calls moved the index forward. Rewinding makes the pre-created
        // objects the first ones handed out.
        Reset();
    }

    public int Count { get { return _pool.Count; } }
    /// <summary>
    /// Reset this instance of the pool to be used again.  This does not get rid of old objects or create new ones, so will not effect memory.  This just resets the pool so Spawn can be used again to get previous objects.
    /// </summary>
    public void Reset()
    {
        _currentIndex = 0;
    }
    /// <summary>
    /// Spawns an instance of type T, either new or from the pool if it exists.
    /// </summary>
    /// <returns></returns>
    public T Spawn()
    {
        // Below Count, an existing object is reused and gets Respawn. Past Count, the list grows
        // by one and the new object gets New. Objects handed out before a Reset will be handed out
        // again.
        if ( _currentIndex < Count )
        {
            var obj = _pool[_currentIndex++];
            var poolObj = ( obj as IPoolableObject );
			poolObj.Respawn();
            return obj;
        }

        var newObj = new T();
        _pool.Add( newObj );
        ++_currentIndex;
        var newPoolObj = ( newObj as IPoolableObject );
		newPoolObj.New();
        return newObj;
    }
}
