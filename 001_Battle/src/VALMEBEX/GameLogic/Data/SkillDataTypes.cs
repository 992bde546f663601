namespace VALMEBEX.GameLogic.Data
{
	// Almost 'SkillDataClass'
	// 실제 데이터 타입이라기보다는, 코드에서 사용할 타입의 성격에 가깝다.
	public enum SkillDataTypes
	{
		/// <summary>
		/// BaseData is 0, so it is the default value.
		/// </summary>
		BaseData,
		Projectile,
		MovingShot,
		CircleArea,
		FanArea,
		RectArea,
		EntireArea,
		Teleport,
		Charge,
		DamagingCharge,
		Trap,
		DotTrap,
		Chain,
		MusashiUltimate,
		Passive,
	}
}
