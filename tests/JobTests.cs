using Player.Spine;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// One short test a job of shared/JOBS.md, through the level as the example joins it.
    /// </summary>
    public class JobTests : LevelTest
    {
        [Fact]
        public void J1_HeroWalksAndStopsAtTheWall()
        {
            var hero = Find<SpinePlayerController>("Hero");
            Play("right 10");
            Assert.Equal(-1.1f, hero.transform.position.x, 2);
            Play("left 150");
            Assert.InRange(hero.transform.position.x, -9.5f, -9.4f);
        }
    }
}
