// The host's part: placeholder, being written.
namespace Example
{
    public static class LevelScene
    {
        public static void Build(int level)
        {
        }
    }
}
