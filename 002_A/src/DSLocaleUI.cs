/*
 * At start, sets the object's UILabel text to the UI text found for localeTextIndex, adding a
 * UILabel if none exists. An empty lookup changes nothing.
 */
using UnityEngine;

public class DSLocaleUI : MonoBehaviour {

	public int localeTextIndex;
	public string description;

	// Use this for initialization
	void Start () {
		string locale = GameData.UITextRepository.Instance.GetText(localeTextIndex);
		if (!string.IsNullOrEmpty (locale))
		{
			if(this.gameObject.GetComponent<UILabel>() != null)
				this.gameObject.GetComponent<UILabel>().text = locale;
			else 
				this.gameObject.AddComponent<UILabel>().text = locale;
		}
	}
}
