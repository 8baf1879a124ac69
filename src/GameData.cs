/*
 * Holds the multiplayer room, password, rival name and player name in static fields behind plain
 * get/set properties, so values set in one scene stay readable in later ones. The room and
 * password start preset, and both names start empty.
 */
using UnityEngine;

	public static class GameData
	{
		private static string multiPlayerRoom = "SLF";
		private static string multiPlayerPass = "YOUR_MULTIPLAYER_ROOM_PASSWORD";
		private static string multiPlayerRivalName = string.Empty;
		private static string multiPlayerName = string.Empty;

		public static string MultiPlayerRoom{
			get { return multiPlayerRoom; }
			set { multiPlayerRoom = value; }
		}

		public static string MultiPlayerPass{
			get { return multiPlayerPass; }
			set { multiPlayerPass = value; }
		}

		public static string MultiPlayerRivalName{
			get { return multiPlayerRivalName; }
			set { multiPlayerRivalName = value; }
		}

		public static string MultiPlayerName{
			get { return multiPlayerName; }
			set { multiPlayerName = value; }
		}
	}
