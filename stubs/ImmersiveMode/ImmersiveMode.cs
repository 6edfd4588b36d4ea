// Stand-in for the Android immersive-mode plug-in (hides the system bars, not available here):
// there are no system bars on this machine, so the call does nothing.
public static class ImmersiveMode
{
	public static void AddCurrentActivity() { }
}
