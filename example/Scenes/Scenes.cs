// The host's part: a loader per scene that the game's scripts load by name.
using UnityEngine;

namespace Example
{
    public static class Scenes
    {
        // Level scenes the map offers: Level1..LevelCount, one small layout with the level number.
        public const int LevelCount = 33;

        public static void Register()
        {
            Host.RegisterScene("Cover", CoverScene.Build);
            Host.RegisterScene("Menu", MenuScene.Build);
            Host.RegisterScene("DailyRewards", DailyRewardsScene.Build);
            Host.RegisterScene("TrophyRoom", TrophyRoomScene.Build);
            Host.RegisterScene("Shop", ShopScene.Build);
            // The rival hood a level's number box goes to: no script of this game lives there.
            Host.RegisterScene("RivalHood", null);
            for (int n = 1; n <= LevelCount; n++)
            {
                int level = n;
                Host.RegisterScene("Level" + n, () => LevelScene.Build(level));
            }
            for (int n = 1; n <= 3; n++)
            {
                int level = n;
                Host.RegisterScene("Tutorial" + n, () => TutorialScene.Build(level));
                Host.RegisterScene("LevelMultiplayer" + n, () => MultiplayerScene.Build(level));
            }
        }
    }
}
