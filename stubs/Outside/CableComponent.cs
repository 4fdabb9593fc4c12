// Stand-in for the rope asset's CableComponent: a rope that links this object (its start) to an end
// object (endPoint, which carries the game's EndOfRope and a Rigidbody that a man hangs from by a
// joint). No rope is drawn. HitByRocket cuts it: the rope's colliders switch off, the end body is
// let go under gravity, and so is the man hung from it (every Rigidbody of the object that the
// end's GetConnectedObject() returns), with a small downward push so the plain physics lets them fall.
using System.Reflection;
using UnityEngine;

public class CableComponent : MonoBehaviour
{
    public Transform endPoint;
    public float cableLength = 1f;

    public bool IsCut { get; private set; }

    public void HitByRocket()
    {
        if (IsCut)
        {
            return;
        }
        IsCut = true;
        foreach (Collider c in GetComponents<Collider>())
        {
            c.enabled = false;
        }
        if (endPoint == null)
        {
            return;
        }
        LetGo(endPoint.gameObject);
        GameObject hung = ConnectedObject(endPoint.gameObject);
        if (hung != null)
        {
            LetGo(hung);
        }
    }

    /// The object the end holds, as the game's EndOfRope reports it through GetConnectedObject().
    private static GameObject ConnectedObject(GameObject end)
    {
        foreach (MonoBehaviour behaviour in end.GetComponents<MonoBehaviour>())
        {
            MethodInfo get = behaviour.GetType().GetMethod("GetConnectedObject", BindingFlags.Public | BindingFlags.Instance, null, System.Type.EmptyTypes, null);
            if (get != null && get.ReturnType == typeof(GameObject))
            {
                return (GameObject)get.Invoke(behaviour, null);
            }
        }
        return null;
    }

    private static void LetGo(GameObject target)
    {
        foreach (Rigidbody body in target.GetComponentsInChildren<Rigidbody>())
        {
            body.isKinematic = false;
            body.useGravity = true;
            body.velocity = body.velocity + Vector3.down * 0.5f;
        }
    }
}
