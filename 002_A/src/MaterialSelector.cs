/*
 * Cycles this object's SkinnedMeshRenderer through myMaterials, advancing one slot every
 * changeTime seconds of scaled frame time.
 */
using UnityEngine;

public class MaterialSelector : MonoBehaviour 
{
	[SerializeField]
	public Material[] myMaterials;
	
	
	[SerializeField]
	public float changeTime = 5;
	float _elapsed;
	public int current;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		
		_elapsed += Time.deltaTime;
		if(_elapsed >= changeTime)
		{
			// Subtracting instead of zeroing keeps the leftover time, so the period does not
			// drift.
			_elapsed -= changeTime;
			ChangeMaterial();
		}
	}
	
	void ChangeMaterial()
	{
		if(myMaterials != null && myMaterials.Length > 0)
		{
			// With one material it is reapplied each period; with more, current wraps around, so
			// with 3 materials index 2 goes to 0.
			if(myMaterials.Length == 1)
			{
				SetMaterial(0);
			}
			else
			{
				current = (current + 1) % myMaterials.Length;
				SetMaterial(current);
			}
		}
	}
	
	void SetMaterial(int n)
	{
		SkinnedMeshRenderer r = gameObject.GetComponent<SkinnedMeshRenderer>();
		if(r != null)
		{
			r.sharedMaterial = myMaterials[n];
			if(n == 1)
			{
				Shader s = Shader.Find("FM_Shader/FM_Ghost");
				if(s != null)
				{
				}
			}
		}
	}
}
