/// <summary>
/// Fade for the free no-ads panels: each time a panel is shown it fades in, and it fades out when
/// asked.
/// </summary>
public class FadeInOutUI : Fade
{
    private void OnEnable()
    {
        SetActiveState(true);
    }

    public void FadeOut()
    {
        SetActiveState(false);
    }
}
