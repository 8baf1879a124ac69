// The host's part: the Tutorial1..Tutorial3 scenes: the level layout (LevelScene.Layout) plus the
// Tutorial on the Canvas (its hint panel, the tap-to-start button), the tutorial steps the player
// runs through (TutorialCollider), the vignette the scenes open and close with, the tutorial popup
// that leads to the next tutorial, and the checkpoint popup's button that stores the checkpoint
// without an ad.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Example
{
    public static class TutorialScene
    {
        // Steps (TutorialCollider.tutorialStep) and where each tutorial places them: 1 and 2 end at
        // step 2 (the tutorial popup), 3 at the goal after the kick hint (step 8).
        static readonly int[][] steps = { new[] { 1, 3, 2 }, new[] { 4, 3, 2 }, new[] { 6, 7, 8 } };
        static readonly float[][] stepX = { new[] { 3f, 9f, 46f }, new[] { 10f, 13f, 46f }, new[] { 5f, 8f, 46f } };

        public static void Build(int level)
        {
            LevelScene.Level l = LevelScene.Layout(level);
            l.NewPlayer.tutorial = true;
            // A tutorial has no new-elements panel.
            l.Controls.Set("newElementsUI", null);
            Object.Destroy(l.NewElements);
            // Outside the Canvas: goToTutorial2/3 hide the Canvas, then close the mask.
            B.Sprite("VignetteMask", l.Camera, "vignette_mask").transform.localScale = new Vector3(0, 0, 1);
            Translation.Translator trans = TranslationEngine.Instance.Trans;

            GameObject panel = B.Image("Tutorial", l.Canvas);
            panel.GetComponent<RectTransform>().anchoredPosition = new Vector2(-80, 600);
            GameObject text = B.Text("TutorialText", panel, trans[level == 3 ? "tutorial-3-first" : "tutorial-1-first"]);
            B.Image("TutorialImage", panel);
            GameObject jump = B.Image("TutorialImageJump", panel);
            jump.GetComponent<Image>().color = new Color(1, 1, 1, 0);
            B.Image("TutorialImageTap", panel).GetComponent<Image>().color = new Color(1, 1, 1, 0);

            Tutorial tutorial = l.Canvas.Add<Tutorial>();
            tutorial.TutorialLevel = level;
            GameObject button = B.Button("TutorialButton", l.Canvas, tutorial.activePlayer);
            tutorial.Set("player", l.Player).Set("tutorial", panel).Set("tutorialButton", button).Set("hideInfoButton", l.PlayButton);

            for (int i = 0; i < 3; i++)
            {
                TutorialCollider step = B.Go("TutorialStep" + steps[level - 1][i]).At(stepX[level - 1][i], 1.5f).Box(0.5f, 3, true).Add<TutorialCollider>();
                step.tutorialStep = steps[level - 1][i];
                step.TutorialLevel = level;
                step.Set("tutorial", panel).Set("tutorialText", text).Set("tutorialImageJump", jump);
            }

            GameObject popup = B.Popup("TutorialPopup", l.Canvas, "Text (1)");
            UnityAction next = level == 1 ? l.Controls.goToTutorial2 : level == 2 ? l.Controls.goToTutorial3 : l.Popups.stageWon;
            B.Button("NextTutorial", popup, next);
            l.Popups.Set("tutorialPopup", popup);

            Button save = l.CheckpointVideo.GetComponent<Button>();
            save.onClick.RemoveAllListeners();
            save.onClick.AddListener(l.Popups.FakeCheckpointTutorial);
        }
    }
}
