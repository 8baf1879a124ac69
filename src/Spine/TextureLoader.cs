/*
 * Interface that loads an atlas page's texture and unloads a texture.
 */
namespace Spine {
	public interface TextureLoader {
		void Load (AtlasPage page, string path);

		void Unload (object texture);
	}
}
