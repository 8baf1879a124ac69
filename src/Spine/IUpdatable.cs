/*
 * Interface for any object exposing one parameterless Update call.
 */
namespace Spine {
	public interface IUpdatable {
		void Update ();
	}
}
