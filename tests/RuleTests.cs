/*
 * Edge-case tests use the same command-driven level as the job tests. They check that names are
 * set only once, that clicks are ignored while a robot is driven or a hack plays, and that no
 * robot is added twice. They also check the three-robot roster limit, jamming and lifting released
 * when a robot is destroyed, and turret firing and patrol rules. Unknown robot types must be
 * rejected before any state changes.
 */
using System.Reflection;
using Example;
using Managers;
using Player;
using Player.Robots;
using Player.Spine;
using Player.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The rules, branches and error paths that the jobs rest on.
    /// </summary>
    public class RuleTests : LevelTest
    {
        #region Naming

        /// <summary>
        /// A second SetDroneName leaves the first name in place. With the pointer on the naming
        /// dialog, "key r" must not reload, so the old hero object still exists.
        /// </summary>
        [Fact]
        public void Naming_ANameIsSetOnceAndRIsIgnoredOnTheDialog()
        {
            HackDrone();
            NameManager.SetDroneName("Other");
            Assert.Equal("Buzz", NameManager.GetDroneName());

            var hero = Level.Find("Hero");
            Play("disconnect", "click Jammer", "ui naming enter", "key r", "wait 1");
            Assert.True(hero);
        }

        #endregion

        #region Hacking

        /// <summary>
        /// While the drone is driven, clicking Drone2 opens no dialog. Once the inspector has
        /// started a hack, a click on the Jammer is ignored too.
        /// </summary>
        [Fact]
        public void Hacking_ClicksAreIgnoredWhileARobotIsDrivenOrAHackPlays()
        {
            HackDrone();
            Play("click Drone2");
            Assert.False(Level.Find("NamingUi").activeInHierarchy);
            Assert.Single(Hacked());

            Play("disconnect", "button Drone2 Add To Player Controlled Objects", "click Jammer");
            Assert.True(PlayerManager.GetHacking());
            Assert.False(Level.Find("NamingUi").activeInHierarchy);
        }

        /// <summary>
        /// Clicking an already hacked drone adds no second entry and starts no hack.
        /// </summary>
        [Fact]
        public void Hacking_ARobotAlreadyHackedIsNotAddedAgain()
        {
            HackDrone();
            Play("disconnect", "click Drone");
            Assert.Single(Hacked());
            Assert.False(PlayerManager.GetHacking());
        }

        /// <summary>
        /// With Drone, Drone2 and Jammer hacked, the roster is full. The turret's hover stays at
        /// rate 0, and hacking it changes nothing: same roster order, layer 13, hero in control,
        /// and no turret name stored.
        /// </summary>
        [Fact]
        public void Hacking_AtTheLimitAFourthIsRefusedAndHoverStaysDark()
        {
            Play("right 100");
            HackDrone();
            Play("disconnect", "click Drone2", "wait 30", "click Jammer", "type Jam", "save", "wait 30", "disconnect");
            Play("hover Turret");
            Assert.Equal(0, Find<BaseRobot>("Turret").HoverEffect.emission.rateOverTime.constant);
            Play("click Turret", "type Zap", "save", "wait 30");
            Assert.Equal(new[] { "Drone", "Drone2", "Jammer" }, Hacked().ConvertAll(p_robot => p_robot.name));
            Assert.Equal(13, Level.Find("Turret").layer);
            Assert.IsType<SpinePlayerController>(PlayerManager.CurrentlyControlledEntity);
            Assert.False(Turret.Named);
        }

        #endregion

        #region Riding, Jamming, Drone And Turret

        /// <summary>
        /// Flying the hacked drone down and right under Drone2 must not make it Drone2's parent.
        /// </summary>
        [Fact]
        public void Riding_AnIdleRobotDoesNotRideAHackedRobot()
        {
            HackDrone();
            Play("down 15", "right 50", "wait 5");
            Assert.Null(Level.Find("Drone2").transform.parent);
        }

        /// <summary>
        /// Destroying the jammer directly frees the drone and the gate at once, with no wait steps.
        /// </summary>
        [Fact]
        public void Jamming_ADyingJammerFreesWhatItJammed()
        {
            Play("right 60");
            HackDrone();
            Play("right 90");
            Assert.True(Find<BaseRobot>("Drone").Jammed);
            Find<DeathController>("Jammer").DestroyEntity();
            Assert.False(Find<BaseRobot>("Drone").Jammed);
            Assert.False(GateJammed());
        }

        /// <summary>
        /// Firing 40 to the left of the box lifts nothing, while firing above it lifts the box.
        /// Destroying the drone then resets the box's attraction flag, gravity, layer and kinematic
        /// state and returns control to the hero.
        /// </summary>
        [Fact]
        public void Drone_FireOverNothingLiftsNothingAndADyingDroneLetsGo()
        {
            var box = Find<AttractionController>("Box");
            HackDrone();
            Play("left 40", "fire");
            Assert.Equal(10, box.gameObject.layer);
            Play("right 40", "fire");
            Assert.Equal(11, box.gameObject.layer);

            Find<DeathController>("Drone").DestroyEntity();
            Assert.False((bool) Level.Get(box, "m_attraction"));
            Assert.Equal(1, box.Rigidbody.gravityScale);
            Assert.Equal(10, box.gameObject.layer);
            Assert.False(box.Rigidbody.isKinematic);
            Assert.IsType<SpinePlayerController>(PlayerManager.CurrentlyControlledEntity);
        }

        /// <summary>
        /// Firing with no horizontal input still shoots left, the way the turret last moved, so the
        /// jammer is destroyed.
        /// </summary>
        [Fact]
        public void Turret_ADrivenTurretWithNoHorizontalInputFiresTheWayItLastFaced()
        {
            Play("right 100", "click Turret", "type Zap", "save", "wait 30", "left 34", "fire");
            Assert.Null(Level.Find("Jammer"));
        }

        /// <summary>
        /// Jammed by the friendly jammer, the hostile turret keeps its patrol direction at 1 and
        /// leaves the jammer alive through 100 steps.
        /// </summary>
        [Fact]
        public void Turret_AHostileTurretJammedByAFriendlyJammerNeitherTurnsNorShoots()
        {
            Play("right 60", "click Jammer", "type Jam", "save", "wait 140", "right 55");
            Assert.True(Find<BaseRobot>("Turret").Jammed);
            Play("wait 100");
            Assert.NotNull(Level.Find("Jammer"));
            Assert.Equal(1, Level.Get(Find<Turret>("Turret"), "m_aiDirection"));
        }

        #endregion

        #region Error Paths

        /// <summary>
        /// Reflection gives the dialog and Drone2 the out-of-range RobotType 3. "save" and "click
        /// Drone2" must each log an ArgumentOutOfRangeException, so splitting on the name gives
        /// three pieces, minus one is two. The roster, the dialog and control all stay unchanged.
        /// </summary>
        [Fact]
        public void ErrorPaths_AnUnknownRobotTypeThrowsBeforeAnythingChanges()
        {
            Play("click Drone");
            typeof(NamingUiController).GetField("m_type", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(Find<NamingUiController>("NamingUi"), (RobotType) 3);
            typeof(BaseRobot).GetField("m_robotType", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(Find<BaseRobot>("Drone2"), (RobotType) 3);
            var output = Output("save", "click Drone2");
            Assert.Equal(2, output.Split("ArgumentOutOfRangeException").Length - 1);
            Assert.Empty(Hacked());
            Assert.True(Level.Find("NamingUi").activeInHierarchy);
            Assert.IsType<SpinePlayerController>(PlayerManager.CurrentlyControlledEntity);
        }

        #endregion
    }
}
