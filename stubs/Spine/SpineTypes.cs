// Stand-in for the Spine runtime: only the type names that src/Spine's interfaces mention, with no
// members. Nothing in the game creates or calls them.
namespace Spine
{
    public class Skin
    {
    }

    public class RegionAttachment
    {
    }

    public class MeshAttachment
    {
    }

    public class BoundingBoxAttachment
    {
    }

    public class PathAttachment
    {
    }

    public class AtlasPage
    {
    }

    public class Skeleton
    {
    }

    public class ExposedList<T>
    {
    }

    public class Event
    {
    }

    public class Slot
    {
    }
}

namespace Spine.Unity.MeshGeneration
{
    public class SubmeshedMeshInstruction
    {
    }

    public class MeshAndMaterials
    {
    }

    public class SubmeshInstruction
    {
    }
}
