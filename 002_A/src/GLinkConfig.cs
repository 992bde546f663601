/// <summary>
/// Holds compile-time constants for a login client ID and secret and an integer community ID.
/// </summary>
internal static class GLinkConfig
{
	public const string NaverLoginClientId = "YOUR_NAVER_CLIENT_ID";

	public const string NaverLoginClientSecret = "YOUR_NAVER_CLIENT_SECRET";

	public const int CafeId = 0;
}
