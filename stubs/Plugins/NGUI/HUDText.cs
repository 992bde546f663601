// Stand-in for NGUI's HUD Text add-on (HUDText): each added text is a label under the object that rises and goes away after its stay time.
using System.Collections.Generic;
using UnityEngine;

public class HUDText : MonoBehaviour
{
	class Entry
	{
		public float time;
		public float stay;
		public UILabel label;
	}

	public int fontSize = 20;
	/// <summary>Seconds an entry takes to rise and fade after its stay time.</summary>
	public float fadeTime = 1f;
	public float riseSpeed = 40f;

	readonly List<Entry> mList = new List<Entry>();

	/// <summary>Shows the value (its ToString) in the colour for stayDuration seconds before it fades.</summary>
	public void Add(object obj, Color c, float stayDuration)
	{
		if (!enabled || obj == null) return;
		GameObject go = new GameObject("HUDText" + mList.Count);
		go.transform.parent = transform;
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one;
		go.layer = gameObject.layer;
		UILabel label = go.AddComponent<UILabel>();
		label.fontSize = fontSize;
		label.color = c;
		label.text = obj.ToString();
		mList.Add(new Entry { time = Time.time, stay = stayDuration, label = label });
	}

	void Update()
	{
		float now = Time.time;
		for (int i = mList.Count - 1; i >= 0; --i)
		{
			Entry e = mList[i];
			float age = now - e.time - e.stay;
			if (e.label == null) { mList.RemoveAt(i); continue; }
			if (age <= 0f) continue;
			if (age >= fadeTime)
			{
				Object.Destroy(e.label.gameObject);
				mList.RemoveAt(i);
				continue;
			}
			e.label.alpha = 1f - age / fadeTime;
			e.label.transform.localPosition = new Vector3(0f, riseSpeed * age, 0f);
		}
	}
}
