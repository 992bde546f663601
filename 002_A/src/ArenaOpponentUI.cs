/*
 * Handles tab switching on the arena opponent screen. Each tab pairs a normal button, a
 * selected-state object and a list component. Selecting a tab shows and initializes its list and
 * hides the others. Tab 0 is selected in Awake.
 */
using System;
using UnityEngine;

[Serializable]
public class ArenaOpponentTabComponents
{
	public GameObject TabButton;
	public GameObject TabButtonSelected;
	public ArenaOpponentListCompoBase ListComponent;
}

/// <summary>
/// 서열전 상대고르기
/// </summary>
public class ArenaOpponentUI : MonoBehaviour
{
	[SerializeField]
	ArenaOpponentTabComponents[] TabComponents;

	void Awake()
	{
		OnTabIndex(0);
	}

	public void OnTab()
	{
		for(int i = 0; i < TabComponents.Length; ++i)
		{
			// Finds the clicked tab by matching the NGUI button that raised the event.
			if(UIButton.current != null &&
				UIButton.current.gameObject == TabComponents[i].TabButton)
			{
				OnTabIndex(i);
				break;
			}
		}
	}

	void OnTabIndex(int tabIndex)
	{
		for(int i = 0; i < TabComponents.Length; ++i)
		{
			if(tabIndex == i)
			{
				TabComponents[i].TabButton.SetActive(false);
				TabComponents[i].TabButtonSelected.SetActive(true);

				TabComponents[i].ListComponent.gameObject.SetActive(true);
				TabComponents[i].ListComponent.Init();
			}
			else
			{
				TabComponents[i].TabButton.SetActive(true);
				TabComponents[i].TabButtonSelected.SetActive(false);
				TabComponents[i].ListComponent.gameObject.SetActive(false);
			}
		}
	}
}
