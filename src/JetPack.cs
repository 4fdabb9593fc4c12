using UnityEngine;

/// <summary>
/// The jetpack body that carries a JetPackMan; a hit puts out its flame and it drops.
/// </summary>
public class JetPack : MonoBehaviour
{
    public void Hit()
    {
        foreach (ParticleSystem flame in GetComponentsInChildren<ParticleSystem>())
        {
            flame.Stop();
        }
        GetComponent<Rigidbody>().AddForce(Vector3.down, ForceMode.VelocityChange);
    }
}
