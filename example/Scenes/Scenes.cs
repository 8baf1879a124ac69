// The host's part: a loader per scene that the game's scripts load by name.
using UnityEngine;

namespace Example
{
    public static class Scenes
    {
        public static void Register()
        {
            Host.RegisterScene("Cover", CoverScene.Build);
        }
    }
}
