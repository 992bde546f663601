/*
 * Plain data holder for one hero's id, type, power, per-match averages, grade and level.
 */
using VALMEBEX.GameLogic.Character;

public class HeroSortData
{
	public int HeroId;

	public HeroTypes HeroType;

	public float Power;

	public float TotalJoin;

	public float AvgKill;

	public float AvgDamage;

	public float AvgDefence;

	public float AvgHeal;

	public int Grade;

	public int Level;
}
