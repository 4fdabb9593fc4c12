/// <summary>
/// Names of the remote parameters asked of the Garvotro SDK.
/// </summary>
public static class StaticOnlineParams
{
    public const string rocketSpeed = "rocketSpeed";
    public const string rotationSpeed = "rotationSpeed";
}
