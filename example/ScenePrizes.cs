// The chest room, the random prize, the power-up window and the drone power-up.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Example.Builder;

namespace Example
{
    public static partial class Scene
    {
        static void BuildChestBox()
        {
            GameObject chest = Window("Chest box").Hidden();
            ChestBox chestBox = chest.Add<ChestBox>();
            GameObject keysBar = Ui("Keys", chest, 0.3f, 0.85f, 0.7f, 0.9f);
            List<object> keys = new List<object>();
            for (int i = 0; i < 3; i++)
            {
                keys.Add(Image(keysBar, "Key " + (i + 1)));
            }
            List<object> boxes = new List<object>();
            for (int i = 0; i < 9; i++)
            {
                int id = i;
                GameObject box = Button(chest, "Box " + (i + 1), () => chestBox.BoxClick(id), 0.1f + (i % 3) * 0.27f, 0.6f - (i / 3) * 0.15f, 0.35f + (i % 3) * 0.27f, 0.72f - (i / 3) * 0.15f);
                Label(box, "Prize", "", 0, 0, 1, 1);
                boxes.Add(box);
            }
            Set(chestBox,
                "gameManagerObject", gameManagerObject,
                "keyPos", keys.ToArray(),
                "boxes", boxes.ToArray(),
                "adButton", Button(chest, "More keys by video", () => chestBox.ShowAd(), 0.3f, 0.1f, 0.7f, 0.15f).Hidden(),
                "keysBarChestBox", keysBar,
                "prizeIconPlace", Obj("Prize icon", chest),
                "moneyLayer", Ui("Money layer", chest, 0, 0, 1, 1),
                "coinCollectPoint", coinCollectPoint,
                "mainPrizeLayer", Obj("Main prize", chest),
                "shopPreviewPosition", Preview(chest),
                "defaultPrizeMoney", Obj("Default prize money", chest),
                "closeButton", Button(chest, "Close", () => UIManager.CloseChestBox(), 0.3f, 0.02f, 0.7f, 0.07f).Hidden());
            Field("chestBox", chest);
        }

        static void BuildRandomPrize()
        {
            GameObject window = Window("Random prize").Hidden();
            RandomPrize prize = window.Add<RandomPrize>();
            Set(prize,
                "shopPreviewPosition", Preview(window),
                "moneyLayer", Ui("Money layer", window, 0, 0, 1, 1),
                "moneyBar", Ui("Money bar", window),
                "coinClaimStartPosition", Ui("Coin start", window),
                "coinCollectPoint", coinCollectPoint,
                "lastMoney", Label(window, "Last money", "", 0.4f, 0.45f, 0.6f, 0.5f).gameObject,
                "claimButton", Button(window, "Claim by video", () => prize.ClaimBulletAd(), 0.3f, 0.3f, 0.7f, 0.35f),
                "claimNoButton", Button(window, "No thanks", () => prize.CloseNoThanks(), 0.3f, 0.2f, 0.7f, 0.25f));
            Field("randomPrize", window);
        }

        static void BuildPowerUp()
        {
            GameObject window = Window("Ignite").Hidden();
            PowerUp powerUp = window.Add<PowerUp>("shopPreviewPosition", Preview(window));
            Button(window, "Speed by video", () => powerUp.PowerUpAd(), 0.3f, 0.3f, 0.7f, 0.35f);
            Button(window, "Close", () => UIManager.ClosePowerUp(), 0.85f, 0.9f, 0.98f, 0.95f);
            Field("powerUp", window);
        }

        static void BuildDrone()
        {
            dronePowerUp = Root("Drone power-up");
            dronePowerUp.Add<DronePowerUp>("area", Obj("Area", dronePowerUp), "container", Obj("Container", dronePowerUp));
            dronePowerUp.SetActive(false);
        }
    }
}
