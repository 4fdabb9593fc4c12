// The level prefabs that LevelManager instantiates, and the floor cube it tiles the ground with.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using static Example.Builder;

namespace Example
{
    public static class Levels
    {
        public static object[] Standard()
        {
            List<object> levels = new List<object>();
            for (int i = 1; i <= 6; i++)
            {
                GameObject level = Prefab("Level " + i);
                for (int j = 0; j < 1 + i % 3; j++)
                {
                    BadMan(level, -2 + j * 2, 0, -1 + i % 2);
                }
                levels.Add(level);
            }
            return levels.ToArray();
        }

        public static object[] Boss()
        {
            List<object> levels = new List<object>();
            for (int i = 1; i <= 3; i++)
            {
                GameObject level = Prefab("Boss level " + i);
                BadMan(level, 0, 0, 0);
                levels.Add(level);
            }
            return levels.ToArray();
        }

        public static GameObject FloorCube()
        {
            GameObject cube = Prefab("Floor cube");
            cube.tag = "NavGround";
            cube.transform.localScale = new Vector3(1, 0.5f, 1);
            cube.Add<MeshFilter>("sharedMesh", new Mesh());
            cube.Add<MeshRenderer>();
            cube.Add<BoxCollider>();
            cube.Add<NavMeshSourceTag>();
            return cube;
        }

        // A foot soldier standing on the spot.
        public static GameObject BadMan(GameObject level, float x, float y, float z)
        {
            GameObject man = Obj("BadMan", level, x, y, z).Tagged("Enemy");
            man.Add<Animator>();
            man.Add<BoxCollider>("center", new Vector3(0, 0.9f, 0), "size", new Vector3(0.6f, 1.8f, 0.6f));
            man.Add<NavMeshAgent>();
            SkinnedMeshRenderer skin = Obj("Body", man).Add<SkinnedMeshRenderer>();
            man.Add<BadMan>(
                "dontMove", true,
                "idleAnimatorController", new RuntimeAnimatorController(),
                "walkAnimatorController", new RuntimeAnimatorController(),
                "rifle", Obj("Rifle", man),
                "body", Obj("Spine", man),
                "deadMatSkin", skin,
                "deadMat", skin);
            return man;
        }
    }
}
