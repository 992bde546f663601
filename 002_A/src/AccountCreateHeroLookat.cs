using UnityEngine;

/// <summary>
/// Turns a hero model to face the target every frame. It does nothing until SetTarget is called.
/// </summary>
public class AccountCreateHeroLookat : MonoBehaviour
{
	private Transform Target;


	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		if( Target != null )
		{
			transform.LookAt( Target );
		}
	}

	public void SetTarget( Transform tr )
	{
		Target = tr;
	}
}
