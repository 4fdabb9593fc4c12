/*
 * Holds a tunable returnPower value; Start and Update do nothing.
 */
using UnityEngine;

public class PineTree : MonoBehaviour
{
    public float returnPower = 10f;

    void Start()
    {

    }

    void Update()
    {
        
    }
}
