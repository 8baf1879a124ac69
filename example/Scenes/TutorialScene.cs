// The host's part: placeholder, being written.
namespace Example
{
    public static class TutorialScene
    {
        public static void Build(int level)
        {
        }
    }
}
