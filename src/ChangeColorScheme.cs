using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Colours the world's materials with the scheme of the current world, MainValues.WorldId.
/// </summary>
public class ChangeColorScheme : MonoBehaviour
{
    [System.Serializable]
    public class ColorScheme
    {
        // One colour for each of the materials, in the same order.
        public List<Color> colors = new List<Color>();
    }

    [SerializeField] private List<Material> materials = new List<Material>();
    [SerializeField] private List<ColorScheme> schemes = new List<ColorScheme>();

    public void UpdateWorld()
    {
        ColorScheme scheme = schemes[MainValues.mainValues.WorldId % schemes.Count];
        for (int i = 0; i < materials.Count; i++)
        {
            materials[i].color = scheme.colors[i];
        }
    }
}
