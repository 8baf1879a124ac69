/*
 * Two mesh generator interfaces: one turns a skeleton into an instruction, then that instruction
 * into a mesh with materials, and lists separator slots; the other builds from a range of submesh
 * instructions.
 */
using System.Collections.Generic;

namespace Spine.Unity.MeshGeneration {
	public interface ISubmeshedMeshGenerator {
		SubmeshedMeshInstruction GenerateInstruction (Skeleton skeleton);
		MeshAndMaterials GenerateMesh (SubmeshedMeshInstruction wholeMeshInstruction);

		List<Slot> Separators { get; }
	}

	public interface ISubmeshSetMeshGenerator {
		MeshAndMaterials GenerateMesh (ExposedList<SubmeshInstruction> instructions, int startSubmesh, int endSubmesh);

		bool GenerateNormals { get; set; }
	}
}
