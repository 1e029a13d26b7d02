// Stand-in for the native views (logo and rate popup): it records what is shown.
public static class HookedViews
{
	public static string logo;
	public static bool rateShown;

	public static void ShowLogo(int x, int y) { logo = x + "," + y; }
	public static void RemoveLogo() { logo = null; }
	public static void ShowPopupRate(bool force) { rateShown = true; }
	public static void RemoveRate() { rateShown = false; }
}
