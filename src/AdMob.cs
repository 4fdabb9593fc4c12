/*
 * Unity component whose Start and Update methods have empty bodies, so attaching it has no effect.
 */
using UnityEngine;

public class AdMob : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {
    }
}
