/// <summary>
/// Facts of this device kept for the whole run: the screen's native resolution, recorded once at
/// the title before any scale-down.
/// </summary>
public static class Auth
{
	public class ScreenResolution
	{
		public int Width;
		public int Height;
	}

	public static readonly ScreenResolution Resolution = new ScreenResolution();
}
