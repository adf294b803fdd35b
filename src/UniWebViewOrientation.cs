/// <summary>
/// Two web view orientations; Portrait is the default value, zero.
/// </summary>
public enum UniWebViewOrientation {
	Portrait,
	LandScape
}
