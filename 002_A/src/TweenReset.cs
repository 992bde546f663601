using UnityEngine;
/// <summary>
/// Panel의 Active제어를 통해 tween등 값을 초기화 하기 위한 임시 자드격 리셋.
/// </summary>
public class TweenReset : MonoBehaviour {
    [SerializeField]
    UITweener[] TweenList;

	// Use this for initialization
	void Start () {
	    
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnEnable()
    {
        if (TweenList == null)
        {
            return;
        }
        if (TweenList.Length < 1)
        {
            return;
        }

        for (int i = 0; i < TweenList.Length; i++)
        {
            // Enabling plays every listed tween forward.
            TweenList[i].PlayForward();
        }
    }

    void OnDisable()
    {
        if (TweenList == null)
        {
            return;
        }
        if (TweenList.Length < 1)
        {
            return;
        }

        for (int i = 0; i < TweenList.Length; i++)
        {
            // Disabling rewinds each tween, so the next enable plays it again from the beginning.
            TweenList[i].ResetToBeginning();
        }
    }
}
