/*
 * Acceptance tests drive the booted level through text commands and check the scene afterwards.
 * Each command goes through Play in order, and the tests never call game logic directly.
 * Assertions then find objects by name and read their components, static manager state, or private
 * fields fetched with Level.Get. HackDrone is the usual first step for tests that drive a robot.
 * After it, "disconnect" hands control back to the hero before another robot can be clicked.
 */
using Com.LuisPedroFonseca.ProCamera2D;
using Example;
using Managers;
using Player;
using Player.Robots;
using Player.Spine;
using Player.UI;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// One short test a job of shared/JOBS.md, through the level as the example joins it.
    /// </summary>
    public class JobTests : LevelTest
    {
        /// <summary>
        /// Starting from rest, "right 10" should leave the hero at x -1.1 to two decimals. The long
        /// "left 150" run must pin it between -9.5 and -9.4 instead of passing that point.
        /// </summary>
        [Fact]
        public void J1_HeroWalksAndStopsAtTheWall()
        {
            var hero = Level.Find("Hero");
            Play("right 10");
            Assert.Equal(-1.1f, hero.transform.position.x, 2);
            Play("left 150");
            Assert.InRange(hero.transform.position.x, -9.5f, -9.4f);
        }

        /// <summary>
        /// After a jump and 10 wait steps the hero still rises faster than 3. A second jump in
        /// mid-air must not push the speed to 4 or more. Once 70 more steps let it land, a new jump
        /// gives more than 5.
        /// </summary>
        [Fact]
        public void J2_HeroJumpsOncePerLanding()
        {
            var body = Find<Rigidbody2D>("Hero");
            Play("jump", "wait 10");
            Assert.True(body.velocity.y > 3);
            Play("jump");
            Assert.True(body.velocity.y < 4);
            Play("wait 70", "jump");
            Assert.True(body.velocity.y > 5);
        }

        /// <summary>
        /// ScaleX carries facing: 1 after moving right and -1 after moving left. The animation then
        /// goes from jump to fall after 30 more steps, and to idle once 40 more have passed.
        /// </summary>
        [Fact]
        public void J3_HeroAnimationFollowsItsState()
        {
            Play("right 2");
            Assert.Equal("run", Animation("Hero"));
            Assert.Equal(1, Skeleton("Hero").ScaleX);
            Play("left 2");
            Assert.Equal(-1, Skeleton("Hero").ScaleX);
            Play("jump", "wait 5");
            Assert.Equal("jump", Animation("Hero"));
            Play("wait 30");
            Assert.Equal("fall", Animation("Hero"));
            Play("wait 40");
            Assert.Equal("idle", Animation("Hero"));
        }

        /// <summary>
        /// The emission module is read again after each command, so the checks see the rate at that
        /// moment: 25 while hovered and 0 after unhovering.
        /// </summary>
        [Fact]
        public void J4_HoverLightsAHostileRobot()
        {
            var hover = Find<BaseRobot>("Drone").HoverEffect;
            Play("hover Drone");
            Assert.Equal(25, hover.emission.rateOverTime.constant);
            Play("unhover Drone");
            Assert.Equal(0, hover.emission.rateOverTime.constant);
        }

        /// <summary>
        /// The first drone hacked opens the naming dialog. Saving stores "Buzz" in NameManager and
        /// labels the robot "Buzz  0", with two spaces before its roster index. It also moves the
        /// drone to layer 10 with the friendly skin, plays Hack and hands control to it. The hero
        /// plays hack until the 30 wait steps end the hack.
        /// </summary>
        [Fact]
        public void J5_FirstHackOfATypeIsNamedAndLaterOnesAreAdded()
        {
            Play("click Drone");
            Assert.True(Level.Find("NamingUi").activeInHierarchy);
            Play("type Buzz", "save");
            var drone = Find<BaseRobot>("Drone");
            Assert.Equal("Buzz", NameManager.GetDroneName());
            Assert.Equal("Buzz  0", drone.RobotName.text);
            Assert.True(drone.RobotName.gameObject.activeInHierarchy);
            Assert.Equal(10, drone.gameObject.layer);
            Assert.Equal("friendly", Skeleton("Drone").Skin.Name);
            Assert.Equal("Hack", Sound<PlayerManager>());
            Assert.Same(drone, PlayerManager.CurrentlyControlledEntity);
            Assert.Equal("hack", Animation("Hero"));
            Assert.True(PlayerManager.GetHacking());
            Play("wait 30");
            Assert.False(PlayerManager.GetHacking());

            // Disconnecting returns control to the hero. A second drone of a type that already has
            // a name gets no dialog and becomes "Buzz  1", making two in the roster.
            Play("disconnect", "click Drone2");
            Assert.False(Level.Find("NamingUi").activeInHierarchy);
            Assert.Equal("Buzz  1", Find<BaseRobot>("Drone2").RobotName.text);
            Assert.Equal(2, Hacked().Count);
        }

        /// <summary>
        /// Cancel must store no name and add no robot, and the drone stays on layer 13.
        /// </summary>
        [Fact]
        public void J6_CancelNamesAndAddsNothing()
        {
            Play("click Drone", "type Buzz", "cancel");
            Assert.False(Level.Find("NamingUi").activeInHierarchy);
            Assert.Equal("", NameManager.GetDroneName());
            Assert.Empty(Hacked());
            Assert.Equal(13, Level.Find("Drone").layer);
        }

        /// <summary>
        /// The link's alpha is 1 minus the ratio of distance to maximum distance. At half the
        /// maximum distance that gives 0.5.
        /// </summary>
        [Fact]
        public void J7_DrivenRobotsLinkFadesAndControlReturnsPastItsMaximum()
        {
            HackDrone();
            var drone = Find<BaseRobot>("Drone");
            Play("up 10");
            Assert.True(drone.transform.position.y > 3.5f);
            var alpha = Find<LineRenderer>("DroneLink").startColor.a;
            var material = Find<LineRenderer>("DroneLink").material;
            Assert.Equal(1 - drone.DistanceToPlayer / drone.MaximumDistance, alpha, 3);
            // Flying 80 further passes the maximum. The link fades, keeps the same material
            // instance, hides, and control returns to the hero.
            Play("up 80");
            Assert.True(Find<LineRenderer>("DroneLink").startColor.a < alpha);
            Assert.Same(material, Find<LineRenderer>("DroneLink").material);
            Assert.IsType<SpinePlayerController>(PlayerManager.CurrentlyControlledEntity);
            Assert.False(Level.Find("DroneLink").activeInHierarchy);
        }

        /// <summary>
        /// After disconnect, the phone's first button shows "Buzz 0" with one space, and a distance
        /// of "4". Its colour is blue lerped toward red by true distance over 8, so a distance of 4
        /// gives a red channel of 0.5. The second button stays hidden because only one robot is
        /// hacked.
        /// </summary>
        [Fact]
        public void J8_PhoneListsHackedRobotsAndHandsControl()
        {
            HackDrone();
            Play("disconnect");
            Assert.IsType<SpinePlayerController>(PlayerManager.CurrentlyControlledEntity);
            Assert.Equal("Disconnect", Sound<UiManager>());
            var texts = (TextMeshProUGUI) Level.Get(Find<RobotSelectionDisplay>("PhoneButton1"), "distance");
            Assert.Equal("Buzz 0", ((TextMeshProUGUI) Level.Get(Find<RobotSelectionDisplay>("PhoneButton1"), "name")).text);
            Assert.Equal("4", texts.text);
            Assert.Equal(Color.Lerp(Color.blue, Color.red, Find<BaseRobot>("Drone").TrueDistanceToPlayer / 8).r, texts.color.r, 3);
            Assert.False(Level.Find("PhoneButton2").activeInHierarchy);

            // 30 wait steps after entering, the phone's local y lies between -0.1 and 0. 30 steps
            // after exiting it lies between -3 and -2.9.
            Play("ui phone enter", "wait 30");
            Assert.InRange(Level.Find("Phone").transform.localPosition.y, -0.1f, 0);
            Play("ui phone exit", "wait 30");
            Assert.InRange(Level.Find("Phone").transform.localPosition.y, -3, -2.9f);

            // Selecting the first button gives control back to the drone with the Connect sound.
            Play("select 1");
            Assert.Same(Find<BaseRobot>("Drone"), PlayerManager.CurrentlyControlledEntity);
            Assert.Equal("Connect", Sound<UiManager>());
        }

        /// <summary>
        /// Driving the drone 90 to the right after the hero has walked 60 brings it under the
        /// jammer. That jams it, drops control back to the hero and jams the gate.
        /// </summary>
        [Fact]
        public void J9_JammerJamsUntilHackedThenJamsEnemies()
        {
            var drone = Find<BaseRobot>("Drone");
            Play("right 60");
            HackDrone();
            Play("right 90");
            Assert.True(drone.Jammed);
            Assert.IsType<SpinePlayerController>(PlayerManager.CurrentlyControlledEntity);
            Assert.True(GateJammed());

            // Hacking the jammer as its own first type ("Jam") frees the drone and the gate and
            // makes the jammer friendly. The friendly jammer, driven 60 to the left, then jams
            // Drone2 and is recorded as its JammedBy. A click on Drone2 afterwards clears that
            // jam.
            Play("click Jammer", "type Jam", "save");
            Assert.False(drone.Jammed);
            Assert.False(GateJammed());
            Assert.True(Find<BaseRobot>("Jammer").Friendly);
            Play("wait 30", "left 60");
            Assert.True(Find<BaseRobot>("Drone2").Jammed);
            Assert.Same(Find<JammerRobot>("Jammer"), Find<BaseRobot>("Drone2").JammedBy);
            Play("click Drone2");
            Assert.False(Find<BaseRobot>("Drone2").Jammed);
        }

        /// <summary>
        /// Fire over the box lifts it. The box moves to layer 11 with zero gravity and hangs 2.5
        /// below the drone to one decimal. Firing again drops it back to layer 10 and gravity 1,
        /// where it rests at y 0.5.
        /// </summary>
        [Fact]
        public void J10_DroneLiftsAndDropsTheBoxBelow()
        {
            var box = Find<AttractionController>("Box");
            HackDrone();
            Play("fire", "up 20", "wait 20");
            Assert.Equal(11, box.gameObject.layer);
            Assert.Equal(0, box.Rigidbody.gravityScale);
            Assert.Equal(Level.Find("Drone").transform.position.y - 2.5f, box.transform.position.y, 1);
            Play("fire", "wait 60");
            Assert.Equal(10, box.gameObject.layer);
            Assert.Equal(1, box.Rigidbody.gravityScale);
            Assert.Equal(0.5f, box.transform.position.y, 2);
        }

        /// <summary>
        /// The private patrol direction is 1 after 2 steps and -1 by step 103. A hacked turret,
        /// driven left and firing left, destroys the jammer and last plays TurretEffect.
        /// </summary>
        [Fact]
        public void J11_TurretPatrolsAndADrivenTurretFiresAlongTheInput()
        {
            Play("wait 2");
            Assert.Equal(1, Level.Get(Find<Turret>("Turret"), "m_aiDirection"));
            Play("wait 101");
            Assert.Equal(-1, Level.Get(Find<Turret>("Turret"), "m_aiDirection"));

            Play("right 100", "click Turret", "type Zap", "save", "wait 30", "left 34", "fire left");
            Assert.Null(Level.Find("Jammer"));
            Assert.Equal("TurretEffect", Find<AudioSource>("Turret").lastPlayed.name);
        }

        /// <summary>
        /// Flying the drone into the hostile turret's fire destroys it. Losing it empties the
        /// roster, hides its phone button and returns control to the hero.
        /// </summary>
        [Fact]
        public void J12_DestroyedRobotLeavesRosterPhoneAndControl()
        {
            Play("right 100");
            HackDrone();
            Play("up 10", "right 200", "down 50", "wait 120");
            Assert.Null(Level.Find("Drone"));
            Assert.Empty(Hacked());
            Assert.False(Level.Find("PhoneButton1").activeInHierarchy);
            Assert.IsType<SpinePlayerController>(PlayerManager.CurrentlyControlledEntity);
            Assert.Equal("TurretEffect", Find<AudioSource>("Turret").lastPlayed.name);
        }

        /// <summary>
        /// With the gate jammed the scene stays "Level". Hacking the jammer and walking back
        /// through the gate loads "Level 2".
        /// </summary>
        [Fact]
        public void J13_UnjammedGateLoadsTheNextScene()
        {
            Play("right 130");
            Assert.Equal("Level", SceneManager.GetActiveScene().name);
            Play("click Jammer", "type Jam", "save", "wait 30", "disconnect", "left 30", "right 30");
            Assert.Equal("Level 2", SceneManager.GetActiveScene().name);
        }

        /// <summary>
        /// After "key r" the old hero is destroyed, so its Unity bool test is false. The drone is
        /// hostile again on layer 13, yet the name survives and only one NameManager exists.
        /// </summary>
        [Fact]
        public void J14_ReloadKeepsTheNamesAndOneNameManager()
        {
            HackDrone();
            var hero = Level.Find("Hero");
            Play("key r", "wait 1");
            Assert.False(hero);
            Assert.Equal(13, Level.Find("Drone").layer);
            Assert.Equal("Buzz", NameManager.GetDroneName());
            Assert.Single(Host.Objects, p_object => p_object.GetComponent<NameManager>() != null);
        }

        /// <summary>
        /// Landing on the box makes it the hero's parent. Stepping 3 right clears the parent and
        /// stepping back sets it again.
        /// </summary>
        [Fact]
        public void J15_RiderIsCarriedAndEveryPhaseLastsThePhasingTime()
        {
            var hero = Level.Find("Hero");
            Play("right 30", "jump", "wait 70");
            Assert.Equal("Box", hero.transform.parent?.name);
            Play("right 3");
            Assert.Null(hero.transform.parent);
            Play("left 3", "wait 2");
            Assert.Equal("Box", hero.transform.parent?.name);

            // With the lifted box carrying the hero, the hero phases on layer 12. It is still on
            // 12 after 5+30+20+20+10 steps, moving included, and back on 9 only after 30 more.
            HackDrone();
            Play("fire", "up 25");
            Assert.True(hero.transform.position.y > 2.5f);
            Play("left 180", "wait 5");
            Assert.Equal(12, hero.layer);
            Play("wait 30", "right 20", "left 20", "wait 10");
            Assert.Equal(12, hero.layer);
            Play("wait 30");
            Assert.Equal(9, hero.layer);
        }

        /// <summary>
        /// A driven drone walks with ScaleX -1 when moved right. Firing plays effect and logs
        /// "Event Fired" within 30 steps, then state and animation return to idle.
        /// </summary>
        [Fact]
        public void J16_DrivenRobotAnimates()
        {
            HackDrone();
            Play("right 3");
            Assert.Equal("walk", Animation("Drone"));
            Assert.Equal(-1, Skeleton("Drone").ScaleX);
            Play("fire");
            Assert.Equal("effect", Animation("Drone"));
            Assert.Contains("Event Fired", Output("wait 30"));
            Assert.Equal(RobotState.Idle, Find<RobotSpineAdapter>("Drone").State);
            Assert.Equal("idle", Animation("Drone"));
        }

        /// <summary>
        /// With the pointer on the naming dialog, UiManager reports on-UI and the camera's pointer
        /// influence is off. "right 10" leaves the hero at x -2. Leaving the dialog restores both,
        /// and the hero then passes -1.5.
        /// </summary>
        [Fact]
        public void J17_PointerOnTheNamingDialogStopsInput()
        {
            var hero = Level.Find("Hero");
            Play("click Drone", "ui naming enter", "right 10");
            Assert.True(UiManager.GetOnUi());
            Assert.False(Find<ProCamera2DPointerInfluence>("Camera").enabled);
            Assert.Equal(-2, hero.transform.position.x, 2);
            Play("ui naming exit", "right 10");
            Assert.True(Find<ProCamera2DPointerInfluence>("Camera").enabled);
            Assert.True(hero.transform.position.x > -1.5f);
        }

        /// <summary>
        /// The inspector's Add button hacks the drone without a dialog: one entry in the roster,
        /// layer 10, and a running hack shown by the hero's hack animation. Set gives it control.
        /// </summary>
        [Fact]
        public void J18_InspectorButtonsAddAndControl()
        {
            Play("button Drone Add To Player Controlled Objects");
            Assert.Single(Hacked());
            Assert.Equal(10, Level.Find("Drone").layer);
            Assert.True(PlayerManager.GetHacking());
            Assert.Equal("hack", Animation("Hero"));
            Play("button Drone Set To Current Controlled Object");
            Assert.Same(Find<BaseRobot>("Drone"), PlayerManager.CurrentlyControlledEntity);
        }
    }
}
