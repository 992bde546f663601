/*
 * Shows and hides GameObjects on a timeline measured from Start. Each frame, an inactive item
 * whose window from startTime up to, but not including, endTime contains the elapsed time is
 * activated and its Animation component's clip is played. An active item past its endTime is
 * deactivated.
 */
using UnityEngine;
using System.Collections.Generic;

public class PrologueFlow : MonoBehaviour
{
    // === EDITABLE === //
    [SerializeField]
    public List<FlowItem> items;
    // ================ //

    [System.Serializable]
    public class FlowItem
    {
        public float startTime;
        public float endTime;

        public GameObject displayObject;

        public bool isPlayedAnimation;
    }

    private float elapsedTime = 0;

    void Start()
    {
        elapsedTime = 0;
    }

	void Update ()
    {
        elapsedTime += Time.deltaTime;

        foreach(FlowItem item in items)
        {
            // An object that other code deactivates inside its window is switched on again on the
            // next frame, and its clip plays again.
            if(!item.displayObject.activeSelf && elapsedTime >= item.startTime && elapsedTime < item.endTime)
            {
                item.displayObject.SetActive(true);
                
                var animation = item.displayObject.GetComponent<Animation>();
                if(animation != null)
                {
                    animation.Play(animation.clip.name);
                }
            }
            else if(item.displayObject.activeSelf && elapsedTime >= item.endTime)
            {
                item.displayObject.SetActive(false);
            }
        }
    }
}
