using UnityEngine;
using Xunit;
using Xunit.Abstractions;
namespace Game.Tests
{
    public class LevelScratch : Play
    {
        readonly ITestOutputHelper o;
        public LevelScratch(ITestOutputHelper o) { this.o = o; }
        [Fact]
        public void Debug()
        {
            Saved(("lifes", 5), ("level1Tutorials", 2));
            o.WriteLine(Run("load Level1", "wait 2.8", "click PlayButton", "trigger Player GoldenBall (1)"));
            o.WriteLine(Obj("GoldenBall (1)").GetComponent<GoldenBall>().ballCounter.name + " " + Obj("GoldenBall (1)").GetComponent<GoldenBall>().ballCounter.transform.GetChild(0).gameObject.activeSelf);
            foreach (var g in Host.SceneObjects()) if (g.name.StartsWith("Counter")) o.WriteLine(g.name + " " + g.activeSelf + " " + g.transform.parent?.name);
            Run("load Level1", "wait 1.375");
            o.WriteLine(Obj("Drone").transform.localPosition.ToString());
        }
    }
}
