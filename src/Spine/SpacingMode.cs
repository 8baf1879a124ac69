/*
 * Three spacing modes: Length, Fixed and Percent, in that order.
 */
namespace Spine {
	public enum SpacingMode {
		Length, Fixed, Percent
	}
}
