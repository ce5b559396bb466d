// Where a banner sits on the screen; the int value goes to the Android plugins.
public enum AdSystemBannerPosition
{
	Top = 0,
	Bottom = 1
}
