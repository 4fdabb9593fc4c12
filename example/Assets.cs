// The game's assets that the scripts load by path (Resources) and the blank art they stand on.
using UnityEngine;
using UnityEngine.UI;
using static Example.Builder;

namespace Example
{
    public static class Assets
    {
        public static Sprite BlankSprite(string name)
        {
            Sprite sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
            sprite.name = name;
            return sprite;
        }

        public static Material BlankMaterial(string name)
        {
            Material material = new Material(Shader.Find("Standard"));
            material.name = name;
            return material;
        }

        public static void Register()
        {
            for (int i = 1; i < 10; i++)
            {
                Resources.Register("Evvadex/ShopItems/Guns/Classic/Cannon_classic_" + i, Gun("Cannon_classic_" + i));
                Resources.Register("Evvadex/ShopItems/Guns/Epic/Cannon_epic_" + i, Gun("Cannon_epic_" + i));
                Resources.Register("Evvadex/ShopItems/Guns/Legendary/Cannon_legendary_" + i, Gun("Cannon_legendary_" + i));
                Resources.Register("Evvadex/ShopItems/Rockets/Classic/Rocket_classic_" + i, Rocket("Rocket_classic_" + i));
                Resources.Register("Evvadex/ShopItems/Rockets/Epic/Rocket_epic_" + i, Rocket("Rocket_epic_" + i));
                Resources.Register("Evvadex/ShopItems/Rockets/Legendary/Rocket_legendary_" + i, Rocket("Rocket_legendary_" + i));
            }
            GameObject money = Money();
            Resources.Register("Evvadex/UI/Money", money);
            Resources.Register("Johnny/UI/Money", money);
            Resources.Register("Evvadex/Trail/Fire/PowerUpFXes", Effect("PowerUpFXes"));
            Resources.Register("Johnny/Trail/Fire/Trails_scene", Effect("Trails_scene"));
        }

        // A shop gun: the left and right cannon models, and the preview the shop shows.
        static GameObject Gun(string name)
        {
            GameObject gun = Prefab(name);
            Obj(name + " left", gun).Add<Animator>();
            Obj(name + " right", gun).Add<Animator>();
            gun.Add<ShopItem>("itemImage", BlankSprite(name), "shopPreviewItem", Preview(name));
            return gun;
        }

        // A shop rocket is the rocket prefab the player fires.
        static GameObject Rocket(string name)
        {
            GameObject rocket = Prefab(name);
            rocket.layer = LayerMask.NameToLayer("Rocket");
            GameObject mesh = Obj("Mesh", rocket);
            mesh.Add<MeshFilter>("sharedMesh", new Mesh());
            mesh.Add<MeshRenderer>();
            rocket.Add<SphereCollider>("radius", 0.2f, "isTrigger", true);
            rocket.Add<Rocket>("boomPrefab", Effect("Boom"), "meshRocket", mesh, "explosionRadius", 2f, "showExplosionRadius", false);
            rocket.Add<ShopItem>("itemImage", BlankSprite(name), "shopPreviewItem", Preview(name));
            return rocket;
        }

        static GameObject Preview(string name)
        {
            GameObject preview = Prefab(name + " preview");
            GameObject powerUpView = Obj("Power-up view", preview);
            powerUpView.Add<PowerUpItemView>();
            preview.Add<ItemView>("shopView", Obj("Shop view", preview), "powerUpView", powerUpView.Hidden());
            return preview;
        }

        static GameObject Money()
        {
            GameObject money = Prefab("Money");
            money.AddComponent<RectTransform>();
            money.Add<Image>().raycastTarget = false;
            // Screen pixels per second; the coin turns fully toward the coin counter within its duration.
            money.Add<MoneyMove>(
                "speed", 3000f,
                "directionChange", new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1)),
                "speedChange", new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 1)));
            return money;
        }

        public static GameObject Effect(string name)
        {
            GameObject effect = Prefab(name);
            effect.Add<ParticleSystem>();
            return effect;
        }
    }
}
