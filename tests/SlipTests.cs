using System.Collections.Generic;
using Example;
using Managers;
using Player;
using Player.Robots;
using Spine.Unity;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The five slips of the first commit, each seen in the level.
    /// </summary>
    public class SlipTests : LevelTest
    {
        private static readonly string[] c_hackDrone = { "click Drone", "type Buzz", "save", "wait 30" };

        private static List<BaseRobot> Hacked()
        {
            return (List<BaseRobot>) Level.Get(Find<PlayerManager>("Managers"), "m_allPlayerControllableEntities");
        }

        [Fact]
        public void AFourthHackIsRefusedAtALimitOfThree()
        {
            Play(c_hackDrone);
            Play("disconnect", "click Drone2", "wait 30", "click Jammer", "type Jam", "save", "wait 30", "disconnect");
            Play("click Turret", "type Zap", "save", "wait 30");
            Assert.Equal(new[] { "Drone", "Drone2", "Jammer" }, Hacked().ConvertAll(p_robot => p_robot.name));
            Assert.Equal(13, Level.Find("Turret").layer);
        }

        [Fact]
        public void AnIdleRobotDoesNotRideAHackedRobot()
        {
            Play(c_hackDrone);
            Play("down 15", "right 50", "wait 5");
            Assert.Null(Level.Find("Drone2").transform.parent);
        }

        [Fact]
        public void EveryPhaseLastsThePhasingTime()
        {
            var hero = Level.Find("Hero");
            Play("right 30", "jump", "wait 70");
            Play(c_hackDrone);
            Play("fire", "up 25", "left 180", "wait 5");
            Assert.Equal(12, hero.layer);
            Play("wait 30", "right 20", "left 20", "wait 10");
            Assert.Equal(12, hero.layer);
        }

        [Fact]
        public void ARobotThatStartsWalkingPlaysItsWalk()
        {
            Play(c_hackDrone);
            Play("right 3");
            Assert.Equal("walk", Find<SkeletonAnimation>("Drone").AnimationState.GetCurrent(0).Animation.Name);
        }

        [Fact]
        public void TheSecondRobotOfATypeIsLabelledWithItsOwnId()
        {
            Play(c_hackDrone);
            Play("disconnect", "click Drone2", "wait 1");
            Assert.Equal("Buzz  1", Find<BaseRobot>("Drone2").RobotName.text);
        }
    }
}
