using System.IO;
using System.Linq;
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
            string[] lines = File.ReadAllLines("/work/main/example/scripts/level.txt");
            int stop = System.Array.FindIndex(lines, l => l.StartsWith("move Player 20 0.5") ) ;
            int n = 0;
            for (int i = 0; i < lines.Length; i++)
            {
                if (lines[i].StartsWith("move Player 20 0.5")) { n++; if (n == 2) { stop = i; break; } }
                try { Example.Game.Run(lines[i]); } catch (System.Exception e) { o.WriteLine(lines[i] + " " + e.Message); }
            }
            NewPlayer p = Obj("Player").GetComponent<NewPlayer>();
            o.WriteLine(Example.Game.Run("move Player 20 0.5"));
            o.WriteLine($"A active {p.active} dead {p.dead} inv {p.invincible} slow {p.slowTime} extra {p.extraLife} trig {Obj("AngryKid").GetComponent<Collider2D>().isTrigger} ts {Time.timeScale}");
            o.WriteLine(Example.Game.Run("collide Player AngryKid"));
            o.WriteLine($"active {p.active} dead {p.dead} inv {p.invincible} slow {p.slowTime} extra {p.extraLife} trig {Obj("AngryKid").GetComponent<Collider2D>().isTrigger} ts {Time.timeScale}");
        }
    }
}
