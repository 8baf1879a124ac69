/*
 * Interface for an object that applies translation through Translate.
 */
namespace Translation {
	public interface ITranslatable {
		void Translate ();
	}
}
