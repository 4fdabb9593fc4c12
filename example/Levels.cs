// The level prefabs that LevelManager instantiates, and the floor cube it tiles the ground with.
// The ground is a 10 x 10 grid of cubes with its top at y 0 around the origin; the camera looks at
// it from above the near edge. Between them the levels hold every enemy, hostage and prop kind.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using static Example.Builder;

namespace Example
{
    public static class Levels
    {
        // The tag the scripts compare for people (its first letter is the Cyrillic "С").
        public const string Character = "Сharacter";

        public static object[] Standard()
        {
            List<object> levels = new List<object>();

            // 1: two soldiers side by side, one rocket takes both.
            GameObject level = Prefab("Level 1");
            BadMan(level, -0.8f, 0, 0);
            BadMan(level, 0.8f, 0, 0);
            levels.Add(level);

            // 2: a patrol, a soldier by a barrel, a hostage and a wall.
            level = Prefab("Level 2");
            BadMan(level, -1, 0, -3, Waypoints(level, "Route", -1, -3, 3, -3));
            BadMan(level, 2, 0, 2);
            Barrel(level, 3, 2);
            GoodMan(level, -4, 0, 1);
            Wall(level, 0, 4.5f);
            levels.Add(level);

            // 3: a soldier hanging from a rope, a big one, and the key.
            level = Prefab("Level 3");
            RopeMan(level, 0, 0);
            BadManBig(level, 3, -2);
            Key(level, -3, 2);
            levels.Add(level);

            // 4: a jetpack flyer, a robot, a crate that breaks and a shelf that drops its bottles.
            level = Prefab("Level 4");
            JetPackMan(level, 0, 3, 0, 0, Waypoints(level, "Flight", -3, 0, 3, 0));
            BadMan(level, -2, 0, 3);
            Robot(level, 2, 3);
            Crate(level, -3, -3);
            Shelf(level, 3, -3);
            levels.Add(level);

            // 5: the hostage level (its hint shows on level 5), with the walkers that never count.
            level = Prefab("Level 5");
            BadMan(level, -2, 0, -3);
            BadMan(level, 2, 0, -3);
            GoodMan(level, -4, 0, 4, Waypoints(level, "Hostage route", -4, 4, -1, 4));
            GoodMan(level, 4, 0, 4);
            RobotW(level, -3.5f, 0.5f);
            Spider(level, 3.5f, 0.5f);
            Invincible(level, 0, 0.5f, Waypoints(level, "InvincibleWaypoints", 0, -1, 0, 1.5f));
            Vase(level, -4, -4);
            BoxPile(level, 4, -4);
            levels.Add(level);

            // 6: the loop level: a chain of barrels, a big one, a wall and a hostage.
            level = Prefab("Level 6");
            BadMan(level, -2, 0, 0);
            BadMan(level, 2, 0, 0);
            BadManBig(level, 0, -3);
            Barrel(level, -1, 0);
            Barrel(level, 1, 0);
            Wall(level, 0, 3);
            GoodMan(level, -4, 0, -4);
            levels.Add(level);
            return levels.ToArray();
        }

        public static object[] Boss()
        {
            List<object> levels = new List<object>();
            for (int i = 1; i <= 3; i++)
            {
                List<object> floors = new List<object>();
                for (int floor = 1; floor <= 1 + (i + 1) / 2; floor++)
                {
                    GameObject part = Prefab("Boss level " + i + " floor " + floor);
                    BadMan(part, -1.5f, 0, 0, null, floor);
                    BadMan(part, 1.5f, 0, 0, null, floor);
                    if (floor == 2)
                    {
                        JetPackMan(part, 0, 2, 2, floor, null);
                    }
                    floors.Add(part);
                }
                GameObject level = Prefab("Boss level " + i);
                level.Add<BossLevel>(
                    "levelPartsPrefabs", floors.ToArray(),
                    "floorPrefab", FloorCube(),
                    "camPosition", new Vector3(0, 3, 10),
                    "camAngle", new Vector3(20, 180, 0));
                levels.Add(level);
            }
            return levels.ToArray();
        }

        // A ground tile: a blast swaps it for four loose quarters that a later hit drops.
        public static GameObject FloorCube()
        {
            GameObject broken = Prefab("Floor cube broken");
            for (int i = 0; i < 4; i++)
            {
                GameObject piece = Obj("CubeBrk", broken, i % 2 * 0.5f - 0.25f, 0, i / 2 * 0.5f - 0.25f).Tagged("FloorBrkParts");
                piece.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
                piece.Add<MeshFilter>("sharedMesh", new Mesh());
                piece.Add<MeshRenderer>();
                piece.Add<BoxCollider>();
                piece.Add<Rigidbody>("isKinematic", true, "useGravity", false);
                piece.Add<FloorCube>();
            }

            GameObject cube = Prefab("Floor cube");
            cube.tag = "NavGround";
            cube.transform.localScale = new Vector3(1, 0.5f, 1);
            cube.Add<MeshFilter>("sharedMesh", new Mesh());
            cube.Add<MeshRenderer>();
            cube.Add<BoxCollider>();
            cube.Add<NavMeshSourceTag>();
            cube.Add<FloorCube>("levelCubeBrkPrefab", broken);
            return cube;
        }

        // A route: an empty parent whose children are the points, at ground height.
        static GameObject Waypoints(GameObject level, string name, params float[] xz)
        {
            GameObject route = Obj(name, level);
            for (int i = 0; i < xz.Length; i += 2)
            {
                Obj("Point " + (i / 2 + 1), route, xz[i], 0, xz[i + 1]);
            }
            return route;
        }

        // A body: the root box that is hit while it stands, and ragdoll limbs that lie still
        // (kinematic, colliders off) until it dies.
        static GameObject Figure(string name, GameObject parent, float x, float y, float z, string tag)
        {
            GameObject man = Obj(name, parent, x, y, z).Tagged(tag);
            man.Add<Animator>();
            man.Add<BoxCollider>("center", new Vector3(0, 0.9f, 0), "size", new Vector3(0.6f, 1.8f, 0.6f));
            man.Add<NavMeshAgent>();
            Limb(man, "Spine", 0, 1.1f);
            Limb(man, "Left hand", -0.4f, 1.3f);
            Limb(man, "Right hand", 0.4f, 1.3f);
            return man;
        }

        static GameObject Limb(GameObject man, string name, float x, float y)
        {
            GameObject limb = Obj(name, man, x, y, 0);
            limb.Add<Rigidbody>();
            limb.Add<CapsuleCollider>("radius", 0.15f, "height", 0.6f);
            return limb;
        }

        // The living skin, and the hidden renderer that holds the dead look.
        static object[] Skins(GameObject man)
        {
            SkinnedMeshRenderer skin = Obj("Body", man).Add<SkinnedMeshRenderer>("sharedMaterial", Assets.BlankMaterial("Skin"));
            SkinnedMeshRenderer dead = Obj("Dead body", man).Hidden().Add<SkinnedMeshRenderer>("sharedMaterial", Assets.BlankMaterial("Dead skin"));
            return new object[] { "deadMatSkin", skin.gameObject, "deadMat", dead.gameObject };
        }

        static GameObject Rifle(GameObject man, bool box)
        {
            GameObject rifle = Obj("Rifle", man, 0.3f, 1.1f, 0.3f);
            if (box)
            {
                rifle.Add<BoxCollider>("size", new Vector3(0.1f, 0.1f, 0.8f));
            }
            else
            {
                rifle.Add<MeshCollider>("enabled", false);
            }
            rifle.Add<Rigidbody>("isKinematic", true, "useGravity", false);
            return rifle;
        }

        static object[] Controllers(bool dance = false)
        {
            List<object> fields = new List<object> { "idleAnimatorController", new RuntimeAnimatorController(), "walkAnimatorController", new RuntimeAnimatorController() };
            if (dance)
            {
                fields.AddRange(new object[] { "danceAnimatorController", new RuntimeAnimatorController() });
            }
            return fields.ToArray();
        }

        static object[] Join(object[] a, params object[] b)
        {
            List<object> fields = new List<object>(a);
            fields.AddRange(b);
            return fields.ToArray();
        }

        // A foot soldier: standing on the spot, or walking the route when one is given.
        public static GameObject BadMan(GameObject level, float x, float y, float z, GameObject route = null, int floor = 0)
        {
            GameObject man = Figure("BadMan", level, x, y, z, Character);
            List<object> fields = new List<object>(Controllers());
            fields.AddRange(Skins(man));
            fields.AddRange(new object[] { "dontMove", route == null, "waypointsContainer", route, "floor", floor,
                "rifle", Rifle(man, true), "body", man.transform.Find("Spine").gameObject,
                "leftHand", man.transform.Find("Left hand").gameObject, "rightHand", man.transform.Find("Right hand").gameObject });
            man.Add<BadMan>(fields.ToArray());
            return man;
        }

        // A soldier hanging by his left hand from a rope's end; the rope above can be cut.
        static void RopeMan(GameObject level, float x, float z)
        {
            GameObject rope = Obj("Rope", level, x, 5, z).Tagged("Rope");
            rope.Add<BoxCollider>("center", new Vector3(0, -0.5f, 0), "size", new Vector3(0.2f, 1, 0.2f));
            GameObject end = Obj("End of rope", level, x - 0.4f, 4, z);
            end.Add<Rigidbody>("isKinematic", true, "useGravity", false);
            end.Add<EndOfRope>();
            rope.Add<CableComponent>("endPoint", end, "cableLength", 1f);

            // His root body is the one that BadMan's Update hands to physics; the ragdoll then
            // drops it.
            GameObject man = Figure("BadMan", level, x, 2.7f, z, Character);
            man.Add<Rigidbody>();
            List<object> fields = new List<object>(Controllers());
            fields.AddRange(Skins(man));
            fields.AddRange(new object[] { "dontMove", true, "onTheRope", true, "ropeConnectPoint", RopeConnectPoint.LeftHand, "endOfTheRope", end,
                "body", man.transform.Find("Spine").gameObject,
                "leftHand", man.transform.Find("Left hand").gameObject, "rightHand", man.transform.Find("Right hand").gameObject });
            man.Add<BadMan>(fields.ToArray());
        }

        static void GoodMan(GameObject level, float x, float y, float z, GameObject route = null)
        {
            GameObject man = Figure("GoodMan", level, x, y, z, Character);
            List<object> fields = new List<object>(Controllers(true));
            fields.AddRange(Skins(man));
            fields.AddRange(new object[] { "dontMove", route == null, "waypointsContainer", route,
                "body", man.transform.Find("Spine").gameObject,
                "leftHand", man.transform.Find("Left hand").gameObject, "rightHand", man.transform.Find("Right hand").gameObject });
            man.Add<GoodMan>(fields.ToArray());
        }

        // The big one stands unless the creative "Big is moving" toggle says otherwise.
        static void BadManBig(GameObject level, float x, float z)
        {
            GameObject man = Figure("BadManBig", level, x, 0, z, "Enemy");
            man.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
            man.Add<Rigidbody>();
            man.Add<BadManBig>(Join(Controllers(), "rifle", Rifle(man, false), "waypointsContainer", Obj("Waypoints", man)));
        }

        // A flyer: the jetpack body carries the man along the route; his hit box wakes at Start.
        static void JetPackMan(GameObject level, float x, float y, float z, int floor, GameObject route)
        {
            GameObject pack = Obj("JetPack", level, x, y, z);
            pack.Add<Rigidbody>("isKinematic", true);
            pack.Add<BoxCollider>("enabled", false, "center", new Vector3(0, -0.5f, 0), "size", new Vector3(0.6f, 1.8f, 0.6f));
            pack.Add<JetPack>();
            Obj("Flame", pack, 0, -0.6f, -0.3f).Add<ParticleSystem>();

            GameObject man = Obj("JetPackMan", pack, 0, -1.4f, 0);
            man.Add<Animator>();
            GameObject leg = Obj("Left Leg", man, -0.15f, 0.4f, 0);
            leg.Add<Rigidbody>();
            leg.Add<CapsuleCollider>("radius", 0.12f, "height", 0.8f);
            GameObject hitBox = Obj("Collider", man).Tagged("Enemy").Hidden();
            hitBox.Add<BoxCollider>("center", new Vector3(0, 0.9f, 0), "size", new Vector3(0.6f, 1.8f, 0.6f));
            hitBox.Add<JetPackColliders>("main", man);
            man.Add<JetPackMan>("floor", floor, "dontMove", route == null, "waypointsContainer", route, "speed", 1f,
                "collider", hitBox, "jetPack", pack);
        }

        // Robots, the RobotW and the spider die to a rocket but are not counted for the win.
        static void Robot(GameObject level, float x, float z)
        {
            GameObject robot = Figure("Robot", level, x, 0, z, "Enemy");
            robot.Add<Rigidbody>();
            robot.Add<Robot>(Join(Controllers(), "waypointsContainer", Obj("Waypoints", robot)));
        }

        static void RobotW(GameObject level, float x, float z)
        {
            GameObject robot = Figure("RobotW", level, x, 0, z, "Enemy");
            robot.Add<Rigidbody>();
            robot.Add<RobotW>(Join(Controllers(), "waypointsContainer", Obj("Waypoints", robot)));
        }

        static void Spider(GameObject level, float x, float z)
        {
            GameObject spider = Obj("Spider", level, x, 0, z).Tagged("Enemy");
            spider.Add<Animator>();
            spider.Add<BoxCollider>("center", new Vector3(0, 0.4f, 0), "size", new Vector3(1.2f, 0.8f, 1.2f));
            spider.Add<NavMeshAgent>();
            spider.Add<Rigidbody>();
            spider.Add<Spider>(Join(Controllers(), "waypointsContainer", Obj("Waypoints", spider)));
        }

        // It cannot die: each hit sends it on to its next point of "InvincibleWaypoints".
        static void Invincible(GameObject level, float x, float z, GameObject route)
        {
            GameObject man = Figure("Invincible", level, x, 0, z, "Enemy");
            man.Add<Invincible>(Join(Controllers(), "dontMove", true, "waypointsContainer", route));
        }

        static void Barrel(GameObject level, float x, float z)
        {
            GameObject barrel = Obj("Barrel", level, x, 0.6f, z).Tagged("Barrel");
            barrel.Add<MeshFilter>("sharedMesh", new Mesh());
            barrel.Add<MeshRenderer>();
            barrel.Add<CapsuleCollider>("radius", 0.4f, "height", 1.2f);
            barrel.Add<Barrel>("explosionRadius", 2f, "explosionPrefab", Assets.Effect("Barrel boom"), "showExplosionRadius", false);
        }

        static void Wall(GameObject level, float x, float z)
        {
            GameObject wall = Obj("Wall", level, x, 1, z).Tagged("EnvElem");
            wall.transform.localScale = new Vector3(3, 2, 0.3f);
            wall.Add<MeshFilter>("sharedMesh", new Mesh());
            wall.Add<MeshRenderer>("sharedMaterial", Assets.BlankMaterial("Brick"));
            wall.Add<BoxCollider>();
            wall.Add<Wall>("rows", 2, "column", 4);
        }

        static void Key(GameObject level, float x, float z)
        {
            GameObject key = Obj("Key_main", level, x, 1, z).Tagged("Key");
            key.Add<SphereCollider>("radius", 0.4f);
            key.Add<Key>();
        }

        // A crate that swaps itself for its broken pieces.
        static void Crate(GameObject level, float x, float z)
        {
            GameObject pieces = Prefab("Crate pieces");
            for (int i = 0; i < 4; i++)
            {
                GameObject piece = Obj("Piece " + (i + 1), pieces, i % 2 * 0.5f - 0.25f, 0, i / 2 * 0.5f - 0.25f);
                piece.transform.localScale = new Vector3(0.5f, 1, 0.5f);
                piece.Add<BoxCollider>();
                piece.Add<Rigidbody>();
            }
            GameObject crate = Obj("Crate", level, x, 0.5f, z).Tagged("EnvElem");
            crate.Add<MeshFilter>("sharedMesh", new Mesh());
            crate.Add<MeshRenderer>();
            crate.Add<BoxCollider>();
            crate.Add<ObjectFracture>("destroyPrefab", pieces);
        }

        // A shelf whose bottles drop when it is hit.
        static void Shelf(GameObject level, float x, float z)
        {
            GameObject shelf = Obj("Shelf", level, x, 1, z);
            shelf.Add<BoxCollider>("size", new Vector3(1.5f, 0.2f, 0.5f));
            List<object> bottles = new List<object>();
            for (int i = 0; i < 3; i++)
            {
                GameObject bottle = Obj("Bottle " + (i + 1), shelf, i * 0.5f - 0.5f, 0.3f, 0);
                bottle.Add<MeshRenderer>();
                bottle.Add<BoxCollider>("size", new Vector3(0.2f, 0.4f, 0.2f));
                bottles.Add(bottle);
            }
            shelf.Add<DropChildrens>("dropList", bottles.ToArray());
        }

        // A vase that turns into its hidden shards when hit.
        static void Vase(GameObject level, float x, float z)
        {
            GameObject vase = Obj("Vase", level, x, 0.5f, z);
            vase.Add<MeshRenderer>();
            vase.Add<BoxCollider>();
            for (int i = 0; i < 3; i++)
            {
                GameObject shard = Obj("Shard " + (i + 1), vase, i * 0.3f - 0.3f, 0, 0).Hidden();
                shard.Add<BoxCollider>("size", new Vector3(0.3f, 0.3f, 0.3f));
                shard.Add<Rigidbody>();
            }
            vase.Add<ChangeOnHit>();
        }

        // A pile that keeps one random box; a hit bursts it into its particles.
        static void BoxPile(GameObject level, float x, float z)
        {
            GameObject pile = Obj("Box pile", level, x, 0.5f, z);
            pile.Add<BoxCollider>();
            for (int i = 0; i < 3; i++)
            {
                GameObject box = Obj("Box " + (i + 1), pile);
                box.Add<MeshRenderer>();
                Obj("Particles", box).Hidden().Add<ParticleSystem>();
            }
            pile.Add<RandomObjAndPartcls>();
        }
    }
}
