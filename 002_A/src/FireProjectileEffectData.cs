/*
 * Projectile effect data built on TransformEffectData. It names the projectile to fire and can
 * choose from a list of names through an index that callers set. It also carries flags for an
 * extra transform, a projectile attribute name and starting from the target.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public partial class FireProjectileEffectData : TransformEffectData
{
    [SerializeField]
    private string _projectileName;
    [SerializeField]
    private bool _multipleProjectiles;      // 다중 발사..
    [SerializeField]
    private List<string> _projectileNames;
    [SerializeField]
    private string _projectileAttributeName = string.Empty;
    /// <summary>
    /// Not serialized, so it starts at 0 after load; callers set it through ProjectileIndex before
    /// reading ProjectileName.
    /// </summary>
    int _currentProjectile;
    [SerializeField]
    private bool _useExtraTransform;        
    [SerializeField]
	private bool _hasProjectileAttribute;
	[SerializeField] bool _startFromTarget;
	
    public FireProjectileEffectData() : base(EffectTypes.fireProjectile)
	{
        // Every new instance starts with the projectile attribute flag off.
        HasProjectileAttirbute = false;
	}

    public string ProjectileName
    {
        get 
        {
            // The single name is used when multiple mode is off or the list is null or empty.
            // Otherwise the list is indexed directly: index 1 with names a and b gives b, so the
            // index must lie within the list.
            if (!_multipleProjectiles || _projectileNames == null || _projectileNames.Count == 0)
                return _projectileName;

            return _projectileNames[_currentProjectile];
        }
    }

    public int ProjectileIndex
    {
        set { _currentProjectile = value; }
        get { return _currentProjectile; }
    }
    public bool UseExtraTransform
    {
        get { return _useExtraTransform; }
    }

    public bool HasProjectileAttirbute
    {
        set { _hasProjectileAttribute = value; }
        get { return _hasProjectileAttribute; }
    }
    public string ProjectileAttributeName
    {
        set { _projectileAttributeName = value; }
        get { return _projectileAttributeName; }
    }

    public bool StartFromTarget
    {
        set { _startFromTarget = value; }
        get { return _startFromTarget; }
    }
}
