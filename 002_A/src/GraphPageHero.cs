/*
 * Hero entry whose id of int.MinValue marks it as not valid.
 */
using UnityEngine;

public class GraphPageHero : MonoBehaviour {

    public bool isMyTeam = false;
    public int UniqueId;

    public bool IsValidHero()
    {
        return UniqueId != int.MinValue;
    }

}
