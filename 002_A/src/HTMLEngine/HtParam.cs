/*
 * Declares ObjectPoolHandler, a delegate that takes one PoolableObject and returns nothing.
 */
using UnityEngine;

namespace HTMLEngine
{
   delegate void ObjectPoolHandler(PoolableObject obj);
}
