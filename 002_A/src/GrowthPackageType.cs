/// <summary>
/// Growth package IDs; Package2 is 803 while Package3 is 802.
/// </summary>
public enum GrowthPackageType
{
	None,
	Package1 = 801,
	Package2 = 803,
	Package3 = 802,
	Package4 = 804
}
