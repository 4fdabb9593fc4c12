using UnityEngine;

/// <summary>
/// A pair of gun prefabs, left and right, that the promo tools can put on the player.
/// </summary>
[System.Serializable]
public class Guns
{
    public GameObject[] GunsPrefabs;
}
