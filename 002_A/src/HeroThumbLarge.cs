/*
 * Fills a large hero card with a portrait texture, a grade frame and stars, a condition icon, a
 * class icon, name labels, a skin name and a conquest marker. The InitWith* methods and the
 * id-based Init overloads look up the hero's client CSV, game data and skin CSV, then hand off to
 * the six-argument Init that does the drawing. In the InitWith* methods, an owned hero with
 * showDefault false uses the player's grade, condition and conquest state. Otherwise they use the
 * CSV default grade and condition 0. Star layout is deferred to Update when the object is
 * inactive.
 */
using UnityEngine;
using VALMEBEX.GameLogic.Data;

public class HeroThumbLarge : MonoBehaviour
{
	[SerializeField]
	private UISprite Frame;

	[SerializeField]
	private UITexture Portrait;

	[SerializeField]
	private UISprite Condition;

	[SerializeField]
	private UISprite Class;

	//0 : Top, 1 : Bottom 
	[SerializeField]
	private UILabel[] Name;

	[SerializeField]
	private GameObject DefaultSkinRoot;

	[SerializeField]
	private GameObject NoneDefaultSkinRoot;

	[SerializeField]
	private UILabel SkinName;

	[SerializeField]
	private UIGrid StarGrid;

	[SerializeField]
	private GameObject onConquest;


	[System.Serializable]
	private struct GradeLabelColorInfo
	{
		public Color GradeLabelColorTop;
		public Color GradeLabelColorBottom;
		public Color GradeLabelOutline;
	}



	/// <summary>
	/// Set by SetGradeDisplay when the card is inactive, and cleared by Update after the deferred
	/// star reposition.
	/// </summary>
	private bool RepositionLater = false;

	public void InitWithDefaultSkin(int heroId, bool showDefault = false)
	{
		HeroClientCSV hero_csv = HeroClientCSVRepository.Instance.Find(heroId);
		PlayerHero player_hero = GamePlayer.Instance.HeroesComponent.FindPlayerHeroFromId(heroId);
		HeroData hero_data = HeroDataRepository.Instance.Find(heroId);

		this.SetOnConquest(false);

		string sHeroName = hero_csv != null ? hero_csv.localname : string.Empty;
		SkinClientCSV skin_csv = SkinClientRepository.Instance.FindDefaultByHeroId(heroId);
		// The default skin's local name replaces the hero CSV name whenever a default skin is
		// found.
		if (skin_csv != null) sHeroName = skin_csv.localname;
		if (hero_csv != null && hero_data != null && skin_csv != null)
		{
			if (player_hero != null && showDefault == false)
			{				
				Init(player_hero.Grade, skin_csv.textureDir, player_hero.ConditionStep, hero_data.HeroType, sHeroName, string.Empty);
				// The conquest marker is set after Init, because the six-argument Init always
				// hides it.
				this.SetOnConquest(GamePlayer.Instance.ConquestComponent.IsHeroOnConquest(player_hero.HeroIndex));
			}
			else
			{
				Init(hero_csv.default_grade, skin_csv.textureDir, 0, hero_data.HeroType, sHeroName, string.Empty);
			}
		}
		else
		{
			// If any lookup fails, only the portrait is cleared; the frame, labels and stars keep
			// whatever they showed before.
			Portrait.mainTexture = null;
		}
		
	}

	public void InitWithSkin(int heroId, int skinId, bool showDefault = false)
	{
		HeroClientCSV hero_csv = HeroClientCSVRepository.Instance.Find(heroId);
		PlayerHero player_hero = GamePlayer.Instance.HeroesComponent.FindPlayerHeroFromId(heroId);
		HeroData hero_data = HeroDataRepository.Instance.Find(heroId);

		this.SetOnConquest(false);

		string sSkinName = string.Empty;
		
		string sHeroName = hero_csv != null ? hero_csv.localname : string.Empty;
		// Unlike the default-skin path, this path also takes the skin's display name, which
		// switches the card to the non-default-skin root.
		SkinClientCSV skin_csv = SkinClientRepository.Instance.Find(skinId);
		if(skin_csv != null)
		{
			sSkinName = skin_csv.skinname;
			sHeroName = skin_csv.localname;
		}

		if (hero_csv != null && hero_data != null && skin_csv != null)
		{
			if (player_hero != null && showDefault == false)
			{				
				Init(player_hero.Grade, skin_csv.textureDir, player_hero.ConditionStep, hero_data.HeroType, sHeroName, sSkinName);
				this.SetOnConquest(GamePlayer.Instance.ConquestComponent.IsHeroOnConquest(player_hero.HeroIndex));
			}
			else
			{
				Init(hero_csv.default_grade, skin_csv.textureDir, 0, hero_data.HeroType, sHeroName, sSkinName);
			}
		}
		else
		{
			//메모리에 올라오지 않은 스킨
			Portrait.mainTexture = null;
		}
		
	}

	/// <summary>
	/// Uses the hero's default skin with the grade and condition the caller supplies, and ignores
	/// player ownership. If the hero CSV or data is missing, nothing is drawn but the conquest
	/// marker is still hidden.
	/// </summary>
	public void Init(int heroId, int grade, int condition)
	{
		HeroClientCSV hero_csv = HeroClientCSVRepository.Instance.Find(heroId);
		HeroData hero_data = HeroDataRepository.Instance.Find(heroId);
		if (hero_csv != null && hero_data != null)
		{
			string heroName = hero_csv.localname;
			SkinClientCSV skin_csv = SkinClientRepository.Instance.FindDefaultByHeroId(heroId);
			if (skin_csv != null)
				heroName = skin_csv.localname;
			// With no skin entry, textureDir is empty and the portrait ends up with no texture.
			this.Init(grade, skin_csv != null ? skin_csv.textureDir : string.Empty, condition, hero_data.HeroType, heroName, string.Empty );
		}

		this.SetOnConquest(false);
	}

	/// <summary>
	/// Same as the default-skin overload but with an explicit skin, whose skin name also selects
	/// the non-default-skin root.
	/// </summary>
	public void Init(int heroId, int skinId, int grade, int condition)
	{
		HeroClientCSV hero_csv = HeroClientCSVRepository.Instance.Find(heroId);
		HeroData hero_data = HeroDataRepository.Instance.Find(heroId);
		if (hero_csv != null && hero_data != null)
		{
			string skinName = string.Empty;
			string heroName = hero_csv.localname;
			SkinClientCSV skin_csv = SkinClientRepository.Instance.Find(skinId);
			if (skin_csv != null)
			{
				skinName = skin_csv.skinname;
				heroName = skin_csv.localname;
			}
			this.Init(grade, skin_csv != null ? skin_csv.textureDir : string.Empty, condition, hero_data.HeroType, heroName, skinName);
		}

		this.SetOnConquest(false);
	}

	public void Init(int grade, string textureDir, int condition, VALMEBEX.GameLogic.Character.HeroTypes heroType, string heroName, string skinName)
	{
		// For example, textureDir "abc" gives "Textures/HeroUI/abc/large_thumb"; an empty
		// directory leaves the portrait without a texture.
		string sTextureDir = string.IsNullOrEmpty(textureDir) ? string.Empty : "Textures/HeroUI/" + textureDir + "/large_thumb";
		this.SetPortraitTexture(sTextureDir);
		this.DrawCondition(condition);

		NGUIService.SetHeroClassUISprite(Class, heroType, true);

		this.SetGradeDisplay(grade);
		this.SetHeroName(heroName, grade);
		this.SetHeroSkinName(skinName, grade);
		// An empty skin name is treated as the default skin when choosing which root to show.
		this.SetRoots(string.IsNullOrEmpty(skinName));

		this.SetOnConquest(false);
	}

	void SetGradeDisplay (int grade)
	{
		// The grade is appended after a fixed zero, so grade 3 gives "CBT_Base/HeroBigFrame_03".
		string FrameName = "CBT_Base/HeroBigFrame_0" + grade.ToString ();
		NGUIService.SetUISprite ("NewGameUI", FrameName, Frame);

		if(StarGrid != null)
		{
			
			for(int i = 0; i < StarGrid.transform.childCount; i++)
			{
				Transform child = StarGrid.transform.GetChild(i);
				if(child != null)
				{
					// Only the first grade children are shown, so grade 3 activates star children
					// 0 to 2 and hides the rest.
					child.gameObject.SetActive((i < grade));
				}
			}

			// Repositioning while inactive puts the stars in the wrong place, so it is deferred
			// until the card is active.
			if (gameObject.activeInHierarchy)
				StarGrid.Reposition();
			else
				RepositionLater = true;
		}
	}

	void Update()
	{
		//비활성 상태에서 SetActive가 켜진 순간 Reposition을 하면 위치가 엉뚱한곳이 되기 때문에 Active상태가 되면 Reposition을 한다.
		if (RepositionLater)
		{
			StarGrid.Reposition();
			RepositionLater = false;
		}
	}

	public void SetDisabled(bool disabled)
	{
		// Looks only for a direct child named "cover"; if there is none, the call does nothing.
		Transform cover = this.transform.FindChild("cover");
		if(cover != null)
			cover.gameObject.SetActive(disabled);
	}

	public void SetPortraitTexture(string texturePath)
	{
		this.Portrait.mainTexture = (string.IsNullOrEmpty(texturePath) ? null : ResourceWrapper.Load<Texture>(texturePath));
	}

	public void SetPortraitShader(bool isDead)
	{
		if (this.Portrait)
		{
			this.Portrait.shader = Shader.Find(isDead ? HeroThumb.DeadShader : HeroThumb.NormalShader);
		}
	}

	public void SetOnConquest(bool show)
	{
		if(this.onConquest == null)
			return;
		this.onConquest.SetActive(show);
	}


	public void DrawCondition(int condition)
	{
		if (Condition != null)
		{
			// Condition 2 shows "CBT_Icon/Big_Condition_02"; zero or negative hides the icon.
			if (condition > 0)
			{
				Condition.gameObject.SetActive (true);
				string ConditionName = "CBT_Icon/Big_Condition_0" + condition.ToString ();
				NGUIService.SetUISprite ("NewGameUI", ConditionName, Condition);
			} 
			else 
			{
				Condition.gameObject.SetActive (false);
			}
		}
	}
	
	

	private void SetRoots(bool bIsDefaultSkin)
	{
		if (this.DefaultSkinRoot)
		{
			this.DefaultSkinRoot.SetActive(bIsDefaultSkin);
		}

		if (this.NoneDefaultSkinRoot)
		{
			this.NoneDefaultSkinRoot.SetActive(!bIsDefaultSkin);
		}
	}

	private void SetHeroName(string heroName, int grade)
	{
		// Every label in Name gets the same text and grade colour; there are top and bottom
		// copies.
		for(int i = 0; i < this.Name.Length; i++)
		{
			this.Name[i].text = heroName;
			NGUIService.SetHeroLabelGradeColor(this.Name[i], grade);
		}
	}

	private void SetHeroSkinName(string skinName, int grade)
	{
		if (this.SkinName)
		{
			this.SkinName.text = skinName;
			NGUIService.SetHeroLabelGradeColor(this.SkinName, grade);
		}
	}






}
