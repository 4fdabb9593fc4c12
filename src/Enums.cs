public enum AdType { Money, FillBox, ChestRoom, SkipLevel, Shop, Interstital, FreeKeys, SkipQuest, ClaimLegendaryGun, ClaimLegendaryBullet, UpgradeMoney, UpgradePower }
public enum EnemyState { Idle, Reloading, Aiming, Shoot, Hit, Dead, Dance }
/// <summary>
/// NULL is 0, the value an unassigned field of this type holds.
/// </summary>
public enum GAEventType { NULL, DesignEvent, NewProgressionEvent }
public enum GameState { Lobby, Settings, InGame, Win, Lose, NextLevel, Pause, FreeKeys }
public enum GameType { Standart,Сreative4 }
public enum InterstitalState { NotLoaded, Showing, Granted, Error, Loaded, Loading, Displayed, Dismissed }
public enum GarvotroIntersitialStatus { SHOW, FAIL, CLOSE }
/// <summary>
/// Each member is its own bit, so targets combine with |, for example GA | Adjust = 1 | 4 = 5. Test
/// one with (mask &amp; GarvotroLogType.Firebase) != 0.
/// </summary>
public enum GarvotroLogType
{
    GA = 1 << 0, // GA log
    Umeng = 1 << 1, // Umeng log
    Adjust = 1 << 2, // Adjust log
    Reyun = 1 << 3, // Reyun log
    Firebase = 1 << 4, // Firebase log
    GarvotroSdk = 1 << 5, // Garvotro log
}
public enum GarvotroVideoStatus { NONET, NOREADY, SUCCESS, FAIL, CANCEL, SHOW, CLOSE }
public enum MainTab { Guns, Bullets }
/// <summary>
/// Unlike InterstitalState this has no Loading, so Displayed is 5 here and 6 there. Do not convert
/// between the two by integer.
/// </summary>
public enum RewardState { NotLoaded, Showing, Granted, Error, Loaded, Displayed, Dismissed }
public enum RopeConnectPoint { LeftHand, RightHand, Body }
public enum SubTabsList { Standard, Special, Legendary }
