// The chest room, the random prize, the power-up window and the drone power-up.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Example.Builder;

namespace Example
{
    public static partial class Scene
    {
        /// <summary>
        /// Builds the chest room: a bar of three key icons, nine box buttons, the prize icons and a
        /// hidden main prize layer. All of them are handed to ChestBox in one Set.
        /// </summary>
        static void BuildChestBox()
        {
            GameObject chest = Window("Chest box").Hidden();
            ChestBox chestBox = chest.Add<ChestBox>();
            GameObject keysBar = Ui("Keys", chest, 0.3f, 0.85f, 0.7f, 0.9f);
            List<object> keys = new List<object>();
            Sprite key = Assets.BlankSprite("key");
            for (int i = 0; i < 3; i++)
            {
                // The keys split the bar into thirds: key 1 spans x 0–0.333, key 2 spans
                // 0.333–0.667 and key 3 spans 0.667–1.
                GameObject icon = Image(keysBar, "Key " + (i + 1), i / 3f, 0, (i + 1) / 3f, 1);
                icon.GetComponent<Image>().sprite = key;
                keys.Add(icon);
            }
            List<object> boxes = new List<object>();
            for (int i = 0; i < 9; i++)
            {
                int id = i;
                // The boxes form a 3 by 3 grid with column i % 3 and row i / 3. Box 5 (i = 4)
                // spans x 0.37–0.62 and y 0.45–0.57. The id passed to BoxClick runs from 0 to 8.
                GameObject box = Button(chest, "Box " + (i + 1), () => chestBox.BoxClick(id), 0.1f + (i % 3) * 0.27f, 0.6f - (i / 3) * 0.15f, 0.35f + (i % 3) * 0.27f, 0.72f - (i / 3) * 0.15f);
                box.Add<Animator>();
                boxes.Add(box);
            }

            // The round's prize shown above the boxes: the epic rocket's icon, or coins when none is queued.
            GameObject prizeIcon = Image(chest, "Prize icon", 0.4f, 0.76f, 0.6f, 0.83f);
            // The coin image uses the same rect as the prize icon, so the two overlap above the
            // boxes.
            GameObject defaultPrizeMoney = Image(chest, "Prize coins", 0.4f, 0.76f, 0.6f, 0.83f);
            defaultPrizeMoney.GetComponent<Image>().sprite = Assets.BlankSprite("coins");

            // The won rocket: its preview and the claim that equips it; the "Top_prize_out" clip hides the layer.
            GameObject mainPrize = Panel("Main prize", chest).Hidden();
            mainPrize.Add<Animator>();
            mainPrize.Add<UiHelper>();
            GameObject preview = Preview(mainPrize);
            preview.Add<ShopItemRotate>();
            // The claim runs ChestBox.ClaimPrize first, then closes the prize layer through its
            // UiHelper.
            Button(mainPrize, "Claim prize", () => { chestBox.ClaimPrize(); mainPrize.GetComponent<UiHelper>().SelfClose(); }, 0.3f, 0.2f, 0.7f, 0.25f);

            // The ad button and the close button start hidden.
            Set(chestBox,
                "gameManagerObject", gameManagerObject,
                "keyPos", keys.ToArray(),
                "boxes", boxes.ToArray(),
                "adButton", Button(chest, "More keys by video", () => chestBox.ShowAd(), 0.3f, 0.1f, 0.7f, 0.15f).Hidden(),
                "keysBarChestBox", keysBar,
                "prizeIconPlace", prizeIcon,
                "moneyLayer", Ui("Money layer", chest, 0, 0, 1, 1),
                "coinCollectPoint", coinCollectPoint,
                "mainPrizeLayer", mainPrize,
                "shopPreviewPosition", preview,
                "defaultPrizeMoney", defaultPrizeMoney,
                "closeButton", Button(chest, "Close", () => UIManager.CloseChestBox(), 0.3f, 0.02f, 0.7f, 0.07f).Hidden());
            Field("chestBox", chest);
        }

        /// <summary>
        /// Builds the random prize window: a rotating preview, a money bar, and two buttons for
        /// claiming by video or declining, all wired to RandomPrize.
        /// </summary>
        static void BuildRandomPrize()
        {
            GameObject window = Window("Random prize").Hidden();
            RandomPrize prize = window.Add<RandomPrize>();
            GameObject preview = Preview(window);
            preview.Add<ShopItemRotate>();
            GameObject moneyBar = Ui("Money bar", window, 0.3f, 0.5f, 0.7f, 0.55f);
            Label(moneyBar, "Amount", "", 0, 0, 1, 1);
            Set(prize,
                "shopPreviewPosition", preview,
                "moneyLayer", Ui("Money layer", window, 0, 0, 1, 1),
                "moneyBar", moneyBar,
                "coinClaimStartPosition", Ui("Coin start", window),
                "coinCollectPoint", coinCollectPoint,
                "lastMoney", Image(window, "Last money", 0.4f, 0.45f, 0.6f, 0.5f),
                "claimButton", Button(window, "Claim by video", () => prize.ClaimBulletAd(), 0.3f, 0.3f, 0.7f, 0.35f),
                "claimNoButton", Button(window, "No thanks", () => prize.CloseNoThanks(), 0.3f, 0.2f, 0.7f, 0.25f));
            Field("randomPrize", window);
        }

        static void BuildPowerUp()
        {
            GameObject window = Window("Ignite").Hidden();
            window.Add<UiHelper>();
            // PowerUp gets only its preview position. The window's two buttons call it and
            // UIManager directly.
            PowerUp powerUp = window.Add<PowerUp>("shopPreviewPosition", Preview(window));
            Button(window, "Speed by video", () => powerUp.PowerUpAd(), 0.3f, 0.3f, 0.7f, 0.35f);
            Button(window, "Close", () => UIManager.ClosePowerUp(), 0.85f, 0.9f, 0.98f, 0.95f);
            Field("powerUp", window);
        }

        // The drone goes round with the player's camera: it flies in from one side, wanders in the area
        // near the top of the view, and leaves by the other. Its body is the object named "Drone" that
        // a tap's raycast finds.
        static void BuildDrone()
        {
            // The drone and its area are children of player, so they move with the player's
            // camera.
            dronePowerUp = Obj("Drone power-up", player);
            // The area is centred at local (0, 7.2, 4.7) and scaled 1.5 × 0.3 × 0.3. startPos and
            // endPos sit 4 units to either side of it at the same height and depth.
            GameObject area = Obj("Drone area", player, 0, 7.2f, 4.7f);
            area.transform.localScale = new Vector3(1.5f, 0.3f, 0.3f);
            GameObject container = Obj("Container", dronePowerUp);
            GameObject body = Obj("Drone", container);
            // The collider gives taps' raycasts a 1.2 × 0.6 × 1.2 box to hit on the object named
            // "Drone".
            body.Add<BoxCollider>("size", new Vector3(1.2f, 0.6f, 1.2f));
            dronePowerUp.Add<DronePowerUp>(
                "startPos", new Vector3(-4, 7.2f, 4.7f),
                "endPos", new Vector3(4, 7.2f, 4.7f),
                "area", area,
                "container", container);
            // The drone is switched off only after all its parts and fields are set. It stays
            // inactive until something activates it.
            dronePowerUp.SetActive(false);
        }
    }
}
