using UnityEngine;

/// <summary>
/// Takes its single-instance behaviour from GarvotroSingleMonoBehaviour and adds no members of its
/// own.
/// </summary>
public class JPRewardAd : Garvotro.GarvotroSingleMonoBehaviour<JPRewardAd> { }
