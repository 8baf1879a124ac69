// The host's part: the Cover scene, the first one: the canvas with UIControls marked home, the
// lives and coins counters, the cover music, Play (to the map) and the tutorial button.
using UnityEngine;

namespace Example
{
    public static class CoverScene
    {
        public static void Build()
        {
            B.Camera();
            GameObject canvas = B.Canvas();
            UIControls controls = canvas.Add<UIControls>();
            controls.home = true;
            controls.Set("lifeCounter", B.Text("LifeCounter", canvas))
                .Set("coinsText", B.Text("CoinsText", canvas))
                .Set("lifeCounterTime", B.Text("LifeCounterTime", canvas));
            B.Music("CoverBackgroundMusic").Add<MapMusic>();
            B.Button("Play", canvas, controls.goToMenu, "PLAY");
            B.Button("Tutorial", canvas, controls.goToTutorial, "TUTORIAL");
            B.Button("AddLives", canvas, controls.addLifeDeveloper);
        }
    }
}
