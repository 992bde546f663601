/*
 * Drives a hero's floating battle HUD: a name label, an HP bar with a segment grid, a class icon,
 * an arrow, and pop-up texts for damage, healing, status, buffs and debuffs. Initialize attaches
 * the HUD under a parent and to a follow target and builds the HP grid from the actor's maximum
 * HP. ResetHUD and SetColorByTeam then apply team colors and gauge sprites. Each text method
 * clears and refills one shared StringBuilder, then sends the result to the ally or enemy widget
 * at a fixed depth. ShowHUD and the HideHPBar coroutine control visibility.
 */
using System;
using System.Collections;
using System.Text;
using VALMEBEX.Core;
using VALMEBEX.Core.NMath;
using VALMEBEX.GameLogic.Character;
using VALMEBEX.GameLogic.Data;
using VALMEBEX.GameLogic.Logic;
using UnityEngine;

public class HeroHUD : MonoBehaviour
{
	private const string LeftTeamHPBarSpriteName = "Battle_Base/HeroBattle_Gauge_02";

	private const string RightTeamHPBarSpriteName = "Battle_Base/HeroBattle_Gauge_03";

	private const string LeftTeamHPSpriteName = "Battle_Base/HeroBattle_Gauge_06";

	private const string RightTeamHPSpriteName = "Battle_Base/HeroBattle_Gauge_07";

	public static float HudOffset = 1.6f;

	/// <summary>
	/// When set, ShowHUD never shows the HUD and hides it at once instead of after a delay.
	/// </summary>
	public bool HideHPBarAlways
	{
		get;
		set;
	}

	[SerializeField]
	private UILabel UI_Name;

	[SerializeField]
	private UISprite UI_Arrow;	

	[SerializeField]
	private UIProgressBar UI_HitPoint;

	[SerializeField]
	private UISprite UI_HitPointSprite;

	[SerializeField]
	private UISprite UI_HitPointBar;

	[SerializeField]
	private DamageHUDText AllyDamage;

	[SerializeField]
	private DamageHUDText EnemyDamage;

	[SerializeField]
	private HUDTextOverride AllyCriticalDamage;

	[SerializeField]
	private HUDTextOverride EnemyCriticalDamage;

	[SerializeField]
	private StatusHUD AllyStatus;

	[SerializeField]
	private StatusHUD EnemyStatus;

	[SerializeField]
	private UIFollowTarget UI_FollowTarget;

	[SerializeField]
	private UISprite UI_Icon;

	[SerializeField]
	private UIGrid HPGridParent;

	[SerializeField]
	private GameObject HPGridPrefab;

	[SerializeField]
	private GameObject HPGridLongPrefab;

	[SerializeField]
	private UISprite ConditionSprite;

	[SerializeField]
	private UISprite ClassSprite;

	/// <summary>
	/// Depth values handed to the pop-up widgets: 10 for numbers, 15 for buff and debuff texts, 20
	/// for status texts.
	/// </summary>
	[SerializeField]
	private int NumberUIDepth = 10;

	[SerializeField]
	private int BuffDebuffUIDepth = 15;

	[SerializeField]
	private int StatusUIDepth = 20;

	[SerializeField]
	private int SkillNameUIDepth = 25;

	private const int HPGridMaxCount = 30;

	/// <summary>
	/// Shared scratch buffer; each method clears it before use, so one message must be fully built
	/// and passed on before the next call reuses it.
	/// </summary>
	private StringBuilder sb = new StringBuilder();

	private void Start()
	{
		// Checks that the serialized references assigned in the Inspector are present.
		DebugTools.Assert(this.UI_Name, "Assert!");
		DebugTools.Assert(this.UI_Arrow, "Assert!");
		DebugTools.Assert(this.UI_HitPoint, "Assert!");
		DebugTools.Assert(this.UI_HitPointBar, "Assert!");
		DebugTools.Assert(this.AllyDamage, "Assert!");
		DebugTools.Assert(this.EnemyDamage, "Assert!");
		DebugTools.Assert(this.AllyCriticalDamage, "Assert!");
		DebugTools.Assert(this.EnemyCriticalDamage, "Assert!");
		DebugTools.Assert(this.AllyStatus, "Assert!");
		DebugTools.Assert(this.EnemyStatus, "Assert!");
		DebugTools.Assert(this.UI_FollowTarget, "Assert!");
		DebugTools.Assert(this.UI_Icon, "Assert!");
	}

	public void Initialize(Transform parent, Transform target, Camera gameCamera, Camera uiCamera, HeroActor actor)
	{
		// Resetting local position and scale after reparenting places the HUD at the parent's
		// origin at unit scale.
		base.transform.parent = parent;
		base.transform.localPosition = Vector3.zero;
		base.transform.localScale = Vector3.one;
		this.SetFollow(target, gameCamera, uiCamera);
		// Icon and arrow start hidden and the name empty; a null actor skips the HP grid and class
		// icon.
		this.UI_Icon.gameObject.SetActive(false);
		this.ShowArrow(false);
		this.UI_Name.text = string.Empty;
		if (actor != null)
		{
			this.CreateHPGrid(actor.MaxHitPoint);
			HeroData heroData = HeroDataRepository.Instance.Find(actor.HeroId);
			if (heroData != null)
			{
				this.DrawClass(heroData.HeroType);
			}
		}
	}

	public void ResetHUD(HeroActor actor)
	{
		this.UI_HitPoint.value = 1f;
		// Progress bar value and sprite fill are kept equal; every HP method here writes both.
		this.UI_HitPointBar.fillAmount = this.UI_HitPoint.value;
		this.SetColorByTeam(actor.Team);
		this.UI_Icon.gameObject.SetActive(false);
		this.ShowArrow(false);
	}

	public void CreateHPGrid(long maxHP)
	{
		if (this.HPGridParent == null)
		{
			return;
		}
		// Old segments are destroyed first, so repeated calls do not stack grids.
		NGUIService.DestroyAllChildUI(this.HPGridParent.transform);
		// One segment per 1000 HP, with the cell width spreading 72 units across maxHP/1000, e.g.
		// 12500 HP gives 13 segments 5.76 wide.
		int num = Mathf.CeilToInt((float)maxHP / 1000f);
		float newWidth = 72f / ((float)maxHP / 1000f);
		// At 30 or more segments the grid switches to one long segment per 10000 HP, e.g. 45000 HP
		// first gives 45, then 5 long segments 16 wide.
		if (num >= 30)
		{
			num = Mathf.CeilToInt((float)maxHP / 10000f);
			newWidth = 72f / ((float)maxHP / 10000f);
			for (int i = 0; i < num; i++)
			{
				NGUITools.AddChild(this.HPGridParent.gameObject, this.HPGridLongPrefab);
			}
		}
		else
		{
			for (int i = 0; i < num; i++)
			{
				// Every tenth segment (indices 0, 10, 20) uses the long prefab, marking each 10000
				// HP.
				NGUITools.AddChild(this.HPGridParent.gameObject, (i % 10 != 0) ? this.HPGridPrefab : this.HPGridLongPrefab);
			}
		}
		this.HPGridParent.cellWidth = newWidth;
		this.HPGridParent.Reposition();
	}

	public void ShowArrow(bool bEnable)
	{
		// Hidden through alpha rather than by deactivating the object.
		this.UI_Arrow.alpha = ((!bEnable) ? 0f : 1f);
	}

	private void SetFollow(Transform target, Camera gameCamera, Camera uiCamera)
	{
		this.UI_FollowTarget.target = target;
		this.UI_FollowTarget.uiCamera = uiCamera;
	}

	public void SetColorByTeam(TeamSide team)
	{
		// Left team gets a green name and gauge sprites 02 and 06, right team a red name with 03
		// and 07; any other side leaves colors and sprites unchanged.
		if (team == TeamSide.Left)
		{
			this.UI_Name.color = Color.green;
			NGUIService.SetUISprite("BattleUI", "Battle_Base/HeroBattle_Gauge_02", this.UI_HitPointBar, false);
			NGUIService.SetUISprite("BattleUI", "Battle_Base/HeroBattle_Gauge_06", this.UI_HitPointSprite, false);
		}
		else if (team == TeamSide.Right)
		{
			this.UI_Name.color = Color.red;
			NGUIService.SetUISprite("BattleUI", "Battle_Base/HeroBattle_Gauge_03", this.UI_HitPointBar, false);
			NGUIService.SetUISprite("BattleUI", "Battle_Base/HeroBattle_Gauge_07", this.UI_HitPointSprite, false);
		}
	}
	/// <summary>
	/// A positive amount is a gain and always shows in the gain style whatever bCritical says; zero
	/// or negative is damage, where bCritical selects the critical pop-up. bMyTeam picks ally or
	/// enemy widgets, and ratio sets both HP displays.
	/// </summary>
	public void SetHitPoint(long amount, float ratio, bool bCritical, int sourceId, bool bMyTeam)
	{
		string hitPointChangeString = this.GetHitPointChangeString(amount, sourceId);
		if (amount > 0L)
		{
			if (bMyTeam)
			{
				this.AllyDamage.AddGain(hitPointChangeString, this.NumberUIDepth);
			}
			else
			{
				this.EnemyDamage.AddGain(hitPointChangeString, this.NumberUIDepth);
			}
			this.UI_HitPoint.value = ratio;
		}
		else
		{
			if (bMyTeam)
			{
				if (bCritical)
				{
					this.AllyCriticalDamage.Add(hitPointChangeString, this.NumberUIDepth);
				}
				else
				{
					this.AllyDamage.AddDamage(hitPointChangeString, this.NumberUIDepth);
				}
			}
			else if (bCritical)
			{
				this.EnemyCriticalDamage.Add(hitPointChangeString, this.NumberUIDepth);
			}
			else
			{
				this.EnemyDamage.AddDamage(hitPointChangeString, this.NumberUIDepth);
			}
			this.UI_HitPoint.value = ratio;
		}
		this.UI_HitPointBar.fillAmount = ratio;
	}

	public void InitializeHitPoint(float ratio)
	{
		this.UI_HitPoint.value = ratio;
		this.UI_HitPointBar.fillAmount = ratio;
	}

	private string GetHitPointChangeString(long amount, int sourceId)
	{
		SkillData skillData = SkillDataRepository.Instance.Find(sourceId);
		// Only negative amounts from a skill whose type includes the LifeSteal flag get the
		// skill-type label, e.g. -120 becomes "-120 " followed by the localized life steal name.
		if (skillData != null && amount < 0L && (skillData.SkillType & SkillTypes.LifeSteal) != 0)
		{
			this.sb.Remove(0, this.sb.Length);
			this.sb.Append(amount);
			this.sb.Append(" ");
			this.sb.Append(GameDataUtility.ToSkillTypeLocalString(SkillTypes.LifeSteal));
			return this.sb.ToString();
		}
		// Custom format with positive, negative and zero sections: 250 gives +250, -40 gives -40,
		// 0 gives 0.
		return amount.ToString("+#;-#;0");
	}

	public void ShowStatusHUD(HeroStatus status, bool isMyTeam)
	{
		this.sb.Remove(0, this.sb.Length);
		this.sb.Append(GameDataUtility.GetStatusString(status));
		if (isMyTeam)
		{
			this.AllyStatus.AddStatus(this.sb.ToString(), this.StatusUIDepth);
		}
		else
		{
			this.EnemyStatus.AddStatus(this.sb.ToString(), this.StatusUIDepth);
		}
	}

	public void ShowStatusImmuneOrResistHUD(HeroStatus status, bool immune, bool resist, bool isMyTeam)
	{
		// At least one of immune or resist must be set, otherwise this throws.
		if (!immune && !resist)
		{
			throw new InvalidOperationException();
		}
		this.sb.Remove(0, this.sb.Length);
		// PoisonImmune shows only its status name; other statuses get the immune text when immune
		// is set, otherwise the resist text.
		if (status == HeroStatus.PoisonImmune)
		{
			this.sb.Append(GameDataUtility.GetStatusString(status));
		}
		else
		{
			this.sb.Append(GameDataUtility.GetStatusString(status));
			this.sb.Append(" ");
			this.sb.Append(GameDataUtility.GetStatusString(status));
			if (immune)
			{
				this.sb.Append(GameData.UITextRepository.Instance.GetText((int)TextKey.Text_Immune));
			}
			else if (resist)
			{
				this.sb.Append(GameData.UITextRepository.Instance.GetText((int)TextKey.Text_Resist));
			}
			else
			{
				this.sb.Append("!!");
			}
		}
		if (isMyTeam)
		{
			this.AllyStatus.AddStatusImmuneOrResist(this.sb.ToString(), this.StatusUIDepth);
		}
		else
		{
			this.EnemyStatus.AddStatusImmuneOrResist(this.sb.ToString(), this.StatusUIDepth);
		}
	}

	public void ShowStatusReducedHUD(HeroStatus status, float reducedRate, bool isMyTeam)
	{
		// A rate within epsilon of zero shows nothing.
		if (MathHelper.EpsilonEqual(reducedRate, 0f))
		{
			return;
		}
		this.sb.Remove(0, this.sb.Length);
		// A positive rate takes the second fixed label and a negative rate the first; the text
		// goes to the immune/resist channel.
		this.sb.AppendFormat("{0} {1}", GameDataUtility.GetStatusString(status), (!MathHelper.EpsilonGreater(reducedRate, 0f)) ? "강화" : "감쇄");
		if (isMyTeam)
		{
			this.AllyStatus.AddStatusImmuneOrResist(this.sb.ToString(), this.StatusUIDepth);
		}
		else
		{
			this.EnemyStatus.AddStatusImmuneOrResist(this.sb.ToString(), this.StatusUIDepth);
		}
	}

	public void HideStatusHUD(HeroStatus status, bool isMyTeam)
	{
		this.sb.Remove(0, this.sb.Length);
		// The status name fills the Text_DoseFree template, shown on the plain status channel.
		this.sb.Append(GameData.UITextRepository.Instance.GetText((int)TextKey.Text_DoseFree, new string[]
		{
			GameDataUtility.GetStatusString(status)
		}));
		if (isMyTeam)
		{
			this.AllyStatus.AddStatus(this.sb.ToString(), this.StatusUIDepth);
		}
		else
		{
			this.EnemyStatus.AddStatus(this.sb.ToString(), this.StatusUIDepth);
		}
	}

	public void ShowEvaded(bool isMyTeam)
	{
		if (isMyTeam)
		{
			this.AllyStatus.AddEvaded(this.StatusUIDepth);
		}
		else
		{
			this.EnemyStatus.AddEvaded(this.StatusUIDepth);
		}
	}

	public void ShowDamageImmune(HeroStatus immune, bool isMyTeam)
	{
		this.sb.Remove(0, this.sb.Length);
		this.sb.Append(GameDataUtility.GetStatusString(immune));
		if (isMyTeam)
		{
			this.AllyStatus.AddStatusImmuneOrResist(this.sb.ToString(), this.StatusUIDepth);
		}
		else
		{
			this.EnemyStatus.AddStatusImmuneOrResist(this.sb.ToString(), this.StatusUIDepth);
		}
	}

	public void ShowSmallDamageIgnore(long value, bool isMyTeam)
	{
		this.sb.Remove(0, this.sb.Length);
		// Fills the Status_Ignore template with the SmallDamageCut status name and the ignored
		// value.
		this.sb.Append(GameData.UITextRepository.Instance.GetText((int)TextKey.Status_Ignore, new string[]
		{
			GameDataUtility.GetStatusString(HeroStatus.SmallDamageCut),
			value.ToString()
		}));
		if (isMyTeam)
		{
			this.AllyStatus.AddStatusImmuneOrResist(this.sb.ToString(), this.StatusUIDepth);
		}
		else
		{
			this.EnemyStatus.AddStatusImmuneOrResist(this.sb.ToString(), this.StatusUIDepth);
		}
	}

	public void SetHUDDeadColor()
	{
		// Alpha 0 makes the name invisible without deactivating the label.
		this.UI_Name.color = new Color(0f, 0f, 0f, 0f);
		this.UI_Icon.gameObject.SetActive(false);
	}

	public void ShowBuffText(bool isMyTeam, HeroStatTypes statType)
	{
		this.sb.Remove(0, this.sb.Length);
		this.sb.Append(GameData.UITextRepository.Instance.GetText((int)TextKey.Status_Rise, new string[]
		{
			GameDataUtility.GetStatString(statType)
		}));
		if (isMyTeam)
		{
			this.AllyStatus.AddBuff(this.sb.ToString(), this.BuffDebuffUIDepth);
		}
		else
		{
			this.EnemyStatus.AddBuff(this.sb.ToString(), this.BuffDebuffUIDepth);
		}
	}

	public void ShowDebuffText(bool isMyTeam, HeroStatTypes statType)
	{
		this.sb.Remove(0, this.sb.Length);
		this.sb.Append(GameData.UITextRepository.Instance.GetText((int)TextKey.Status_Reduce, new string[]
		{
			GameDataUtility.GetStatString(statType)
		}));
		if (isMyTeam)
		{
			this.AllyStatus.AddDebuff(this.sb.ToString(), this.BuffDebuffUIDepth);
		}
		else
		{
			this.EnemyStatus.AddDebuff(this.sb.ToString(), this.BuffDebuffUIDepth);
		}
	}

	public void ShowHUD(bool show, bool bImmediate = false)
	{
		// Showing turns back on the HP bar, grid and class icon that HideHPBar turns off, and
		// keeps the condition sprite hidden.
		if (show && !this.HideHPBarAlways)
		{
			base.gameObject.SetActive(true);
			this.UI_HitPoint.gameObject.SetActive(true);
			this.HPGridParent.gameObject.SetActive(true);
			this.ConditionSprite.gameObject.SetActive(false);
			this.ClassSprite.gameObject.SetActive(true);
		}
		else if (base.gameObject.activeInHierarchy)
		{
			// Immediate or always-hidden HUDs deactivate now; otherwise the bar parts vanish now
			// and the whole HUD after two seconds.
			if (this.HideHPBarAlways || bImmediate)
			{
				base.gameObject.SetActive(false);
			}
			else
			{
				base.StartCoroutine(this.HideHPBar());
			}
		}
		// The arrow is hidden on every call, whether showing or hiding.
		this.ShowArrow(false);
	}

	private IEnumerator HideHPBar()
	{
		this.UI_HitPoint.gameObject.SetActive(false);
		this.HPGridParent.gameObject.SetActive(false);
		this.ConditionSprite.gameObject.SetActive(false);
		this.ClassSprite.gameObject.SetActive(false);
		// Deactivating the GameObject during this wait stops the coroutine, as Unity does for any
		// coroutine.
		yield return new WaitForSeconds(2f);
		base.gameObject.SetActive(false);
		yield break;
	}

	private void DrawCondition(HeroCondition condition)
	{
		if (this.ConditionSprite != null)
		{
			// Condition number is padded to two digits, e.g. condition 3 gives
			// Battle_Icon/Condition_03.
			string spriteName = "Battle_Icon/Condition_" + ((int)condition).ToString("D2");
			NGUIService.SetUISprite("BattleUI", spriteName, this.ConditionSprite, false);
		}
	}

	private void DrawClass(HeroTypes heroType)
	{
		if (this.ClassSprite != null)
		{
			string text = "Battle_Icon/ClassS_";
			// A hero type not listed below leaves the bare Battle_Icon/ClassS_ prefix as the
			// sprite name.
			switch (heroType)
			{
			case HeroTypes.MeleeDealer:
				text += "Berserker";
				break;
			case HeroTypes.MagicDealer:
				text += "Mage";
				break;
			case HeroTypes.RangeDealer:
				text += "Ranger";
				break;
			case HeroTypes.Supporter:
				text += "Supporter";
				break;
			case HeroTypes.Tanker:
				text += "Tanker";
				break;
			}
			NGUIService.SetUISprite("BattleUI", text, this.ClassSprite, false);
		}
	}
}
