/*
 * Keeps an inspector list of waypoint transforms. SelectAllChildren refills it with the direct
 * children of a given transform, and ClearAll empties it and refills it from this object's own
 * children; Start and OnDrawGizmos do nothing.
 */
using System.Collections.Generic;
using UnityEngine;

public class Waypoints : MonoBehaviour
{
    [SerializeField] private List<Transform> WaypointsList = new List<Transform>();
    
    
    
    private void Start()
    {
        
    }
    
    
    private void SelectAllChildren(Transform _transform)
    {
        WaypointsList.Clear();
        foreach (Transform child in _transform)
        {
            if (child == null)
            {
                ClearAll();
                return;
            }
            WaypointsList.Add(child);
        }
    }

    private void ClearAll()
    {
        WaypointsList.Clear();
        SelectAllChildren(transform);
    }

    private void OnDrawGizmos()
    {
    }
}
