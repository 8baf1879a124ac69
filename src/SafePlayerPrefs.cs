using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// Guards the player's currency and progress against edits made outside the game. Save signs the
/// protected keys with a salted SHA256 hash stored beside them; HasBeenEdited compares that hash
/// with the current values. Once an edit has been found the store is marked for good, so a later
/// Save cannot sign the edited values.
/// </summary>
public static class SafePlayerPrefs {
	private const string HashKey = "safePrefsHash";
	private const string EditedMark = "edited";
	private const string Salt = "runner-kick-prefs-7c1e-salt";
	private static readonly string[] ProtectedKeys = { "coins", "lifes", "invincible", "slowTime", "extraLife", "unlockedLevel" };

	/// <summary>
	/// Signs the protected values as they are now and writes every PlayerPrefs key to disk.
	/// </summary>
	public static void Save () {
		if (PlayerPrefs.GetString (HashKey, string.Empty) != EditedMark) {
			PlayerPrefs.SetString (HashKey, ComputeHash ());
		}
		PlayerPrefs.Save ();
	}

	/// <summary>
	/// True when the stored hash does not match the protected values. Before any hash was stored
	/// (a fresh install) it is true only if a protected key already holds a value, since the game
	/// signs every value it writes. A detected edit is remembered in the store.
	/// </summary>
	public static bool HasBeenEdited () {
		string stored = PlayerPrefs.GetString (HashKey, string.Empty);
		if (stored == EditedMark) {
			return true;
		}
		bool edited;
		if (stored == string.Empty) {
			edited = false;
			foreach (string key in ProtectedKeys) {
				if (PlayerPrefs.GetInt (key, int.MinValue) != int.MinValue || PlayerPrefs.GetString (key, string.Empty) != string.Empty) {
					edited = true;
				}
			}
		} else {
			edited = stored != ComputeHash ();
		}
		if (edited) {
			Debug.LogWarning ("Saved game data was changed outside the game.");
			PlayerPrefs.SetString (HashKey, EditedMark);
			PlayerPrefs.Save ();
		}
		return edited;
	}

	private static string ComputeHash () {
		StringBuilder text = new StringBuilder (Salt);
		foreach (string key in ProtectedKeys) {
			text.Append ('|').Append (key).Append ('=').Append (PlayerPrefs.GetInt (key, 0));
		}
		return System.Convert.ToHexString (SHA256.HashData (Encoding.UTF8.GetBytes (text.ToString ()))).ToLowerInvariant ();
	}
}
