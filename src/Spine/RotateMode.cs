/*
 * Three rotate modes: Tangent, Chain and ChainScale, in that order.
 */
namespace Spine {
	public enum RotateMode {
		Tangent, Chain, ChainScale
	}
}
