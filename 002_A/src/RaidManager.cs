using UnityEngine;

// Parent of the raid scene's objects; they are destroyed before the raid scene is loaded again.
public class RaidManager : SingletonAsComponent<RaidManager>
{
	public enum DestoryCode
	{
		SCENE_CHANGE,
	}

	public static RaidManager Instance
	{
		get
		{
			return (RaidManager)SingletonAsComponent<RaidManager>._Instance;
		}
	}

	public void DestroyRaidObjectsForSceneChange(DestoryCode code, bool destroySelf)
	{
		for (int i = transform.childCount - 1; i >= 0; i--)
			Destroy(transform.GetChild(i).gameObject);
		if (destroySelf)
			Destroy(gameObject);
	}
}
