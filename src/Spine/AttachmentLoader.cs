/*
 * Loader interface with one factory per attachment kind, each given a skin and name (region and
 * mesh also a path), plus an attachment kind enum.
 */
using System;

namespace Spine {
	public interface AttachmentLoader {
		RegionAttachment NewRegionAttachment (Skin skin, String name, String path);

		MeshAttachment NewMeshAttachment (Skin skin, String name, String path);

		BoundingBoxAttachment NewBoundingBoxAttachment (Skin skin, String name);

		PathAttachment NewPathAttachment (Skin skin, String name);
	}

	public enum AttachmentType {
		Region, Boundingbox, Mesh, Linkedmesh, Path
	}
}
