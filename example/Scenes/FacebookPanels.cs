// The host's part: placeholder, being written.
using UnityEngine;

namespace Example
{
    public static class FacebookPanels
    {
        // The Facebook invite, leaderboard and user panels of the map, under its canvas.
        public static void Build(GameObject canvas)
        {
        }
    }
}
