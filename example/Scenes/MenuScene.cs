// The host's part: the Menu scene, the world map: the canvas with Map, UIPopups, UIControls and
// EasyFBMaster, the scroll view with the 36 level nodes and the runner, the intro and tutorial
// panels, the map's popups, the HUD buttons, the map music and the NetworkManager for matches.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace Example
{
    public static class MenuScene
    {
        // 36 nodes, 240 canvas units apart. The runner's step takes 0.35 s a world unit (Map),
        // and the stand-in has no canvas scale, so a step between neighbours takes about 84 s.
        const int Nodes = 36;
        const float NodeSpacing = 240;

        // Node 0 is the tutorial; node i opens the level its golden-ball keys name (Map.Start).
        static string LevelOfNode(int i)
        {
            return i == 0 ? "Tutorial1" : "Level" + (i <= 15 ? i : i <= 30 ? i - 1 : i - 2);
        }

        public static void Build()
        {
            GameObject camera = B.Camera();
            camera.GetComponent<Camera>().backgroundColor = new Color(79f / 255f, 206f / 255f, 163f / 255f, 0);
            GameObject canvas = B.Canvas();
            Map map = canvas.Add<Map>();
            UIPopups popups = canvas.Add<UIPopups>();
            UIControls controls = canvas.Add<UIControls>();
            canvas.Add<ZenvoFen.EasyFBMaster>();

            // The scroll view: its first child is the content the map scrolls. Its button stands
            // for its drag events (BeginDrag: cancelAnimations, value changed: onScroll).
            GameObject scroll = B.Button("ScrollView", canvas, map.cancelAnimations);
            scroll.GetComponent<Button>().onClick.AddListener(map.onScroll);
            scroll.Add<ScrollRect>();
            GameObject content = B.Ui("Content", scroll);
            GameObject water = B.Image("Water", content).At(0, -400);
            GameObject bigClouds = B.Image("BigClouds", content).At(1650, 300);
            GameObject comingSoon = B.Image("ComingSoon", content).At(960 + NodeSpacing * Nodes, 0);
            List<Sprite> comingSoonImages = new List<Sprite>();
            foreach (string language in new[] { "en", "es", "ca", "ja", "fr", "ru", "it", "pt", "de" })
            {
                comingSoonImages.Add(Host.MakeSprite("coming_soon_" + language));
            }

            // Map puts the runner 70 units above a node and takes it as standing there when the
            // world x match and y is within 5 (the canvas's scale shrinks the 70 in Unity). With
            // no scale here, the nodes sit 70 above the runner's origin instead.
            GameObject holder = B.Ui("Levels", content).At(0, 70);
            GameObject[] levels = new GameObject[Nodes];
            for (int i = 0; i < Nodes; i++)
            {
                levels[i] = Node(map, holder, i);
            }
            GameObject runner = B.Sprite("Runner", content, "runner_idle");
            runner.Add<Animator>();
            runner.GetComponent<SpriteRenderer>().sortingOrder = 1;
            GameObject clouds1 = B.Sprite("Clouds1", content, "clouds_1").At(700, 250);
            GameObject clouds2 = B.Sprite("Clouds2", content, "clouds_2").At(3000, 280);
            GameObject clouds3 = B.Sprite("Clouds3", content, "clouds_3").At(6000, 260);
            // The small clouds drift left by themselves (SmallCloud) and start again on the right.
            for (int i = 0; i < 3; i++)
            {
                B.Sprite("SmallCloud" + i, content, "small_cloud").Add<SmallCloud>();
            }

            GameObject overlay = B.Image("OverlayBackground", canvas, false);

            // The HUD.
            B.Button("Back", canvas, map.GoToCover).At(-860, 480);
            GameObject lifes = B.Image("Lifes", canvas).At(-500, 480);
            GameObject lifesText = B.Text("LifesText", lifes);
            GameObject lifeCounterTime = B.Text("LifeCounterTime", lifes);
            B.Button("AddLives", lifes, controls.addLifeDeveloper);
            GameObject coins = B.Image("Coins", canvas).At(500, 480);
            GameObject coinsText = B.Text("CoinsText", coins);
            B.Button("Facebook", canvas, map.LogFacebook);
            B.Button("Multiplayer", canvas, map.Multiplayer);
            B.Button("Trophies", canvas, map.GoToTrophyRoom);
            B.Button("Shop", canvas, controls.showShop);
            B.Button("Help", canvas, map.showTutorial);
            B.Button("Brazil", canvas, () => map.teleportToLevel(1));
            B.Button("Japan", canvas, () => map.teleportToLevel(17));
            B.Button("London", canvas, () => map.teleportToLevel(33));

            // The first visit's intro; a tap on the panel shows the next text.
            GameObject intro = B.Button("IntroPanel", canvas, map.nextText, null, false);
            GameObject introBg = B.Image("IntroBg", intro);
            GameObject introImage = B.Image("IntroImage", intro);
            introBg.GetComponent<Image>().color = new Color(0, 0, 0, 0);
            introImage.GetComponent<Image>().color = new Color(1, 1, 1, 0);
            GameObject introText = B.Text("IntroText", intro);
            GameObject skip = B.Button("SkipIntro", intro, map.SkipIntroManager);

            // The tutorial panel; its Skip closes it and restores the map's layering.
            GameObject tutorial = B.Ui("TutorialPanel", canvas, false);
            B.Image("Image", tutorial);
            GameObject tutorialSkip = B.Button("Skip", tutorial, map.ShowTutorial, "OK");
            tutorialSkip.GetComponent<Button>().onClick.AddListener(() => tutorial.SetActive(false));
            GameObject tutorialText = B.Text("TutorialText", tutorial);

            // The popups, parked off screen.
            GameObject facebookPopup = B.Popup("FacebookPopup", canvas);
            B.Button("Connect", facebookPopup, map.connectFacebook);
            B.Button("Close", facebookPopup, popups.CancelFacebookPopup);
            GameObject facebookDisconnectPopup = B.Popup("FacebookDisconnectPopup", canvas);
            B.Button("Disconnect", facebookDisconnectPopup, map.disconnectFacebook);
            B.Button("Invite", facebookDisconnectPopup, map.inviteFacebook);
            B.Button("Close", facebookDisconnectPopup, popups.CancelFacebookDisconnectPopup);
            GameObject multiplayerPopup = B.Popup("MultiplayerPopup", canvas);
            GameObject random = B.Button("Random", multiplayerPopup, popups.lookForMatch);
            B.Button("Friends", multiplayerPopup, popups.getFBFriendsList);
            B.Button("Close", multiplayerPopup, popups.CancelMultiplayerPopup);
            GameObject friendsPopup = B.Popup("FriendsPopup", canvas);
            GameObject users = B.Ui("Users", friendsPopup);
            GameObject loadingFB = B.Text("LoadingFB", friendsPopup, "", false);
            B.Button("Close", friendsPopup, popups.CancelFriendsPopup);
            GameObject achievementPopup = B.Popup("AchievementPopup", canvas);
            GameObject achievementText = B.Text("Title", achievementPopup);
            B.Button("Close", achievementPopup, popups.CancelAchievement);
            GameObject japanPopup = B.Popup("JapanPopup", canvas);
            GameObject japanGo = B.Button("Continue", japanPopup, popups.animateJapanClouds);
            japanGo.GetComponent<Button>().onClick.AddListener(popups.CancelJapanPopup);
            GameObject englandPopup = B.Popup("EnglandPopup", canvas);
            B.Button("Close", englandPopup, popups.CancelEnglandPopup);
            GameObject lastPopup = B.Popup("LastPopup", canvas);
            B.Button("Close", lastPopup, popups.CancelLastPopup);
            GameObject noLifesPopup = B.Popup("NoLifesPopup", canvas);
            B.Button("WatchVideo", noLifesPopup, popups.WatchVideoToGetLives);
            B.Button("Close", noLifesPopup, popups.CancelNoLifesPopup);
            GameObject storedPopup = B.Popup("StoredCheckpointPopup", canvas, "Text", "Text (1)");
            B.Button("Close", storedPopup, popups.CancelStoredCheckpointPopup);

            GameObject loading = B.Text("Loading", canvas, "", false);
            GameObject loadingPanel = B.Image("LoadingPanel", canvas, false);
            GameObject loadingIdle = B.Sprite("LoadingIdle", loadingPanel, "loading_idle");
            loadingIdle.Add<Animator>();
            loadingIdle.Add<LoadingIdle>();

            // A friend's picture bubble (Map.GetFriendsScore) and a friend's row (getFBFriendsList).
            GameObject globe = B.Prefab("FacebookGlobe", true);
            globe.Add<Image>();
            globe.Add<FloatingBubble>();
            B.Image("Picture", B.Image("Frame", globe)).Add<RawImage>();
            GameObject cell = B.Prefab("FriendsCell", true);
            B.Text("FCName", cell);
            B.Image("Image", B.Image("FCAvatar", cell));
            B.Button("FCPlayButton", cell, null, "");

            map.player = runner;
            map.clouds1 = clouds1;
            map.clouds2 = clouds2;
            map.clouds3 = clouds3;
            map.loadingPanel = loadingPanel;
            map.loadingIdle = loadingIdle;
            map.contentPanel = content.GetComponent<RectTransform>();
            map.comingSoonImages = comingSoonImages;
            map.Set("levels", levels).Set("scrollRect", scroll).Set("facebookGlobe", globe)
                .Set("introPanel", intro).Set("introBgPanel", introBg).Set("introImagePanel", introImage)
                .Set("skipButton", skip).Set("introText", introText).Set("introTextTutorial", tutorialText)
                .Set("tutorial", tutorial).Set("achievementText", achievementText).Set("comingSoonLevels", comingSoon)
                .Set("coinsText", coinsText).Set("lifesText", lifesText).Set("bigClouds", bigClouds).Set("water1", water);
            popups.storedCheckpointPopup = storedPopup;
            popups.Set("facebookPopup", facebookPopup).Set("facebookDisconnectPopup", facebookDisconnectPopup)
                .Set("multiplayerPopup", multiplayerPopup).Set("friendsPopup", friendsPopup)
                .Set("achievementPopup", achievementPopup).Set("japanPopup", japanPopup).Set("englandPopup", englandPopup)
                .Set("lastPopup", lastPopup).Set("noLifesPopup", noLifesPopup).Set("overlayBackground", overlay)
                .Set("player", runner).Set("coinsText", coinsText).Set("randomButton", random).Set("loading", loading)
                .Set("loadingFB", loadingFB).Set("usersScrollList", users).Set("friendsCell", cell);
            controls.Set("lifeCounter", lifesText).Set("coinsText", coinsText).Set("lifeCounterTime", lifeCounterTime);

            FacebookPanels.Build(canvas);
            B.Music("MapBackgroundMusic").Add<MapMusic>();
            B.Go("NetworkManager").Add<NetworkManager>();
        }

        // A level node: its button runs the runner there; child 0 the bubble (selected look) that
        // opens the level, child 1 the number, children 2-4 the golden-ball markers (drawn as a word).
        static GameObject Node(Map map, GameObject holder, int i)
        {
            GameObject node = B.Button("Node" + i, holder, () => map.runToLevel()).At(960 + NodeSpacing * i, 0);
            GameObject bubble = B.Button("Bubble", node).At(0, 110);
            FloatingBubble floating = bubble.Add<FloatingBubble>();
            floating.level = LevelOfNode(i);
            floating.posY = 140;
            floating.Set("floatingBubbleText", B.Text("Text", bubble));
            bubble.GetComponent<Button>().onClick.AddListener(floating.clickBubble);
            GameObject label = B.Text("Label", node);
            label.Add<Shadow>();
            label.Add<Outline>();
            if (i > 0)
            {
                for (int ball = 0; ball < 3; ball++)
                {
                    B.Text("Ball" + ball, node, "golden ball", false).At(-40 + 40 * ball, -60);
                }
            }
            return node;
        }
    }
}
