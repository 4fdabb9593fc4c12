/// <summary>
/// Fade for the free no-ads panels, which only ever fade themselves out.
/// </summary>
public class FadeInOutUI : Fade
{
    public void FadeOut()
    {
        SetActiveState(false);
    }
}
