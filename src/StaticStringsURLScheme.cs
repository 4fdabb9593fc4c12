/// <summary>
/// The app's own URL scheme, also used to name its notification channel.
/// </summary>
public static class StaticStringsURLScheme
{
    public const string MyURLSchemes = "RocketShooter";
}
