/*
 * Three-state toggle value: unchecked, partial or checked, numbered 0 to 2.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace ZenvoFen
{
	public enum ToggleState { Unchecked = 0, Partial = 1, Checked = 2 }
}
