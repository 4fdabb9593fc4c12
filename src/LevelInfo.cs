/*
 * Holds an inspector flag that marks a level as a bonus level.
 */
using UnityEngine;

public class LevelInfo : MonoBehaviour
{
    [SerializeField] bool isLevelBonus;

    public bool IsLevelBonus { get => isLevelBonus; set => isLevelBonus = value; }
}
