// Stand-in for the Unity engine's Terrain component: a blank placeholder holding its TerrainData.
namespace UnityEngine
{
    public class Terrain : Behaviour
    {
        public TerrainData terrainData;
    }
}
