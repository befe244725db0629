/*
 * Builds every scene for the console program by hand. Boot resets the host, registers Build under
 * both build indices and loads index 0, so both scenes get the same layout. Build creates each
 * object through Make and attaches components with Add, which writes private fields by name
 * through Field. It uses Robot for the parts every robot shares, and only after all the wiring
 * does it switch the root objects on in one loop. Find and Get let Program look up objects and
 * private values after the build; both read whatever the host holds at that moment.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Com.LuisPedroFonseca.ProCamera2D;
using Managers;
using Player;
using Player.Robots;
using Player.Spine;
using Player.UI;
using Spine;
using Spine.Unity;
using TMPro;
using UnityEngine;
using Animation = Spine.Animation;
using Event = Spine.Event;

namespace Example
{
    /// <summary>
    /// Builds the level in code, as Unity's loader builds a scene: each object starts inactive, its
    /// serialized fields are set by name, then it is activated so Awake sees them filled.
    /// </summary>
    public static class Level
    {
        /// <summary>
        /// DeclaredOnly limits each lookup to the one type asked, so Field walks the base types
        /// itself; NonPublic is what reaches the private serialized fields.
        /// </summary>
        private const BindingFlags c_fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        /// <summary>
        /// Enters play mode with build index 0 "Level" and 1 "Level 2" (what the exit gate loads),
        /// loads the first and runs its first frame with no input, as entering play mode does.
        /// </summary>
        public static void Boot()
        {
            // Objects, queued work, scenes and script statics are cleared first, so Boot can run
            // again and still start from nothing.
            Host.EnterPlayMode();
            // Both indices run the same Build, so loading index 1 from the gate tears down the
            // unkept roots and rebuilds this same layout under the name Level 2.
            Host.RegisterScene(0, "Level", Build);
            Host.RegisterScene(1, "Level 2", Build);
            // LoadScene queues the load and ends the frame at once, which runs Build before
            // returning; no Start or Update has run yet.
            Host.LoadScene(0);
            // This first frame has zero axes and no button, and it is where every behaviour's
            // Start runs.
            Host.RunFrame();
        }

        #region Fields

        /// <summary>
        /// Returns the first field of that exact, case-sensitive name on the type or any base type,
        /// checking the most derived type first, so a derived field hides a base field of the same
        /// name. A wrong name throws ArgumentException, which nothing here catches, so it stops the
        /// build.
        /// </summary>
        private static FieldInfo Field(Type p_type, string p_name)
        {
            for (var type = p_type; type != null; type = type.BaseType)
            {
                var field = type.GetField(p_name, c_fields);
                if (field != null) return field;
            }

            throw new ArgumentException($"{p_type.Name} has no field {p_name}");
        }

        /// <summary>
        /// Reads a field by name from the object's runtime type; Program uses it to show private
        /// state such as m_jammed or m_currentlyControlling.
        /// </summary>
        public static object Get(object p_target, string p_field)
        {
            return Field(p_target.GetType(), p_field).GetValue(p_target);
        }

        /// <summary>
        /// Adds the component, then reads p_fields as name-value pairs: Add&lt;ExitGate&gt;(gate,
        /// "m_sceneId", 1) sets m_sceneId to 1. Each value must be assignable to its field, which
        /// is why float fields get 3f and not 3; a mismatch makes SetValue throw. An odd count of
        /// arguments throws on the missing last value.
        /// </summary>
        private static T Add<T>(GameObject p_object, params object[] p_fields) where T : Component, new()
        {
            var component = p_object.AddComponent<T>();
            for (var i = 0; i < p_fields.Length; i += 2)
            {
                Field(typeof(T), (string) p_fields[i]).SetValue(component, p_fields[i + 1]);
            }

            return component;
        }

        #endregion

        #region Parts

        /// <summary>
        /// The object is switched off before anything else, so nothing on it runs while components
        /// and fields are added. A root stays off, whatever p_active says, until Build's last loop.
        /// A child takes p_active at once but stays inactive in the hierarchy while its root is
        /// off, and a child made with p_active false stays hidden after the roots come on.
        /// </summary>
        private static GameObject Make(string p_name, float p_x, float p_y, int p_layer = 0, GameObject p_parent = null, bool p_active = true)
        {
            var gameObject = new GameObject(p_name) { layer = p_layer };
            gameObject.SetActive(false);
            if (p_parent != null)
            {
                gameObject.transform.parent = p_parent.transform;
                gameObject.SetActive(p_active);
            }

            // Position is set after parenting, so it is the world position: a label made at p_y +
            // 1 sits one unit above its robot.
            gameObject.transform.position = new Vector3(p_x, p_y);
            return gameObject;
        }

        /// <summary>
        /// Size is in world units, centred on the object's position.
        /// </summary>
        private static BoxCollider2D Box(GameObject p_object, float p_width, float p_height)
        {
            var box = p_object.AddComponent<BoxCollider2D>();
            box.size = new Vector2(p_width, p_height);
            return box;
        }

        /// <summary>
        /// Adds the collider before the body; a gravity of 0, as the drones get, leaves the body
        /// floating where it was placed.
        /// </summary>
        private static Rigidbody2D Body(GameObject p_object, float p_gravity, float p_width, float p_height)
        {
            Box(p_object, p_width, p_height);
            var body = p_object.AddComponent<Rigidbody2D>();
            body.gravityScale = p_gravity;
            return body;
        }

        private static AudioClip Clip(string p_name)
        {
            // A named clip with no audio data; its name is what Show prints as the last sound
            // played.
            return new AudioClip { name = p_name };
        }

        /// <summary>
        /// Placeholder skeleton data: each animation lasts half a second, and the one-shot animation
        /// keys its event at its end.
        /// </summary>
        private static SkeletonAnimation Skeleton(GameObject p_object, string p_oneShot, string p_event, params string[] p_animations)
        {
            // Each name in p_animations becomes a half-second animation. Only the one equal to
            // p_oneShot carries the p_event key, so a p_oneShot that is not in the list gives no
            // event at all.
            var data = new SkeletonData();
            foreach (var name in p_animations)
            {
                // For a robot, effect gets EffectEnd at 0.5 while idle and walk carry no events;
                // for the hero, hack gets Hack.
                data.Animations.Add(name == p_oneShot ? new Animation(name, 0.5f, new Event(0.5f, new EventData(p_event))) : new Animation(name, 0.5f));
            }

            // Only these two skins exist, so setting any other skin name makes Skeleton.SetSkin
            // throw.
            data.Skins.Add(new Skin("default"));
            data.Skins.Add(new Skin("friendly"));
            var skeleton = p_object.AddComponent<SkeletonAnimation>();
            skeleton.skeletonData = data;
            // Every list passed here includes idle, which the component starts looping when it
            // wakes; a name not in the data would throw there.
            skeleton.AnimationName = "idle";
            return skeleton;
        }

        /// <summary>
        /// Builds the shared robot: a body on layer 13 that is 1 wide and 0.5 high for a drone and
        /// 1 by 1 otherwise, a placeholder skeleton, a hidden name label one unit above, a hidden
        /// link child with its line renderer, the controller of type T and its Spine adapter.
        /// </summary>
        private static T Robot<T>(string p_name, float p_x, float p_y, float p_gravity, RobotType p_type, float p_maximumDistance) where T : BaseRobot, new()
        {
            var robot = Make(p_name, p_x, p_y, 13);
            var body = Body(robot, p_gravity, 1, p_type == RobotType.Drone ? 0.5f : 1);
            robot.AddComponent<DeathController>();
            var skeleton = Skeleton(robot, "effect", "EffectEnd", "idle", "walk", "effect");
            var label = Make(p_name + "Label", p_x, p_y + 1, 0, robot, false).AddComponent<TextMeshPro>();
            var linkObject = Make(p_name + "Link", p_x, p_y, 0, robot, false);
            var link = Add<RobotLink>(linkObject, "m_lineRenderer", linkObject.AddComponent<LineRenderer>());
            // Values are boxed as given, so m_robotType gets the enum value and m_robotName the
            // TextMeshPro label. The label and link are children, while the audio source and hover
            // particle system sit on the robot itself.
            var controller = Add<T>(robot, "m_rigidbody2D", body, "m_movementSpeed", 3f, "m_wallRunMargin", 0.6f, "m_groundMargin", 0.6f,
                "m_hoverEffect", robot.AddComponent<ParticleSystem>(), "m_robotType", p_type, "m_robotName", label,
                "m_maximumDistance", p_maximumDistance, "m_jammable", true, "m_linkGameObject", link,
                "m_audioSource", robot.AddComponent<AudioSource>(), "m_effectSound", Clip(p_name + "Effect"));
            var adapter = Add<RobotSpineAdapter>(robot, "m_baseRobotController", controller, "m_skeletonAnimation", skeleton,
                "m_idleAnimation", "idle", "m_walkAnimation", "walk", "m_effectAnimation", "effect", "m_eventName", "EffectEnd",
                "m_friendlySkin", "friendly");
            // The adapter needs the controller and the controller needs the adapter, so the
            // adapter is added second and the controller's m_robotSpineAdapter, declared on
            // BaseRobot, is filled in afterwards.
            Field(typeof(BaseRobot), "m_robotSpineAdapter").SetValue(controller, adapter);
            return controller;
        }

        #endregion

        /// <summary>
        /// Floor from x -12 to 22 with its top at y 0, walls 4 high at each end. The hero starts at
        /// x -2; the box lies under the first drone; the jammer's radius covers the gate; the turret
        /// patrols the far side.
        /// </summary>
        private static void Build()
        {
            // Holds PlayerManager and UiManager, which are added near the end of Build, each with
            // its own AudioSource.
            var managers = Make("Managers", 0, 0);
            var camera = Make("Camera", 0, 0);
            var proCamera = camera.AddComponent<ProCamera2D>();
            // One camera target with no transform set.
            proCamera.CameraTargets.Add(new CameraTarget());
            var pointerInfluence = camera.AddComponent<ProCamera2DPointerInfluence>();

            var floor = Make("Floor", 5, -0.5f, 8);
            Box(floor, 34, 1);
            // Each wall is 1 wide and 4 high, centred at y 2, so it stands on the floor top from y
            // 0 to 4. Their inner faces at x -10 and 20 leave 30 units of floor between them,
            // although the floor box is 34 wide.
            var leftWall = Make("LeftWall", -10.5f, 2, 8);
            Box(leftWall, 1, 4);
            var rightWall = Make("RightWall", 20.5f, 2, 8);
            Box(rightWall, 1, 4);

            // A 1 by 1 body centred at y 0.5 rests exactly on the floor top at 0.
            var hero = Make("Hero", -2, 0.5f, 9);
            hero.tag = "Player";
            Add<SpinePlayerController>(hero, "m_rigidbody2D", Body(hero, 1, 1, 1), "m_movementSpeed", 5f, "m_isPlayer", true,
                "m_wallRunMargin", 0.6f, "m_groundMargin", 0.6f, "m_jumpStrength", 6f,
                "m_skeletonAnimation", Skeleton(hero, "hack", "Hack", "idle", "run", "jump", "fall", "hack"),
                "m_animationDeadZone", 0.1f, "m_defaultAnimation", "idle", "m_hackAnimation", "hack", "m_jumpingAnimation", "jump",
                "m_fallingAnimation", "fall", "m_idleAnimation", "idle", "m_runAnimation", "run");

            // At x 1, straight under the first drone at (1, 3), with a gravity of 1 so it sits on
            // the floor.
            var box = Make("Box", 1, 0.5f, 10);
            Add<AttractionController>(box, "m_rigidBody2D", Body(box, 1, 1, 1), "m_attractionOffset", new Vector3(0, 2.5f), "m_attractionSpeed", 10f);

            var drones = new List<GameObject>();
            // Both drones use gravity 0, a robot maximum distance of 8 and a separate
            // m_maxDistance of 4; the list keeps their objects for the activation loop.
            foreach (var (name, x, y) in new[] { ("Drone", 1f, 3f), ("Drone2", 4f, 2.4f) })
            {
                var drone = Robot<MagneticDroneController>(name, x, y, 0, RobotType.Drone, 8);
                Field(typeof(MagneticDroneController), "m_maxDistance").SetValue(drone, 4f);
                Field(typeof(MagneticDroneController), "m_effectCancelationEFfect").SetValue(drone, Clip(name + "Drop"));
                drones.Add(drone.gameObject);
            }

            // The jammer stands at x 9 on the floor; the gate at x 11 is 2 units away, inside the
            // radius of 5 set below.
            var jammer = Robot<JammerRobot>("Jammer", 9, 0.5f, 1, RobotType.Jammer, 10);
            // The radius child is made active but stays inactive in the hierarchy until the jammer
            // root comes on.
            var radius = Make("JammerRadius", 9, 0.5f, 0, jammer.gameObject);
            Box(radius, 1, 1).isTrigger = true;
            Field(typeof(JammerRobot), "m_jammerRadius").SetValue(jammer, 5f);
            Field(typeof(JammerRobot), "m_jammerRadiusObject").SetValue(jammer, radius);

            // The 2-high box centred at y 1 spans from the floor top to y 2.
            var gate = Make("Gate", 11, 1);
            gate.tag = "Gate";
            Box(gate, 1, 2);
            // Boot registers scene 1 as Level 2.
            Add<ExitGate>(gate, "m_sceneId", 1);

            var turret = Robot<Turret>("Turret", 15, 0.5f, 1, RobotType.Robot, 10);
            // The tuple array boxes each value, so each must already have its field's exact type:
            // 4f, 2f and Vector2.zero.
            foreach (var (field, value) in new (string, object)[] { ("m_lineRenderer", turret.gameObject.AddComponent<LineRenderer>()),
                         ("m_turretRange", 4f), ("m_shootOffset", Vector2.zero), ("m_swapDirectionTimer", 2f) })
            {
                Field(typeof(Turret), field).SetValue(turret, value);
            }

            // NamingUi is not in the final activation loop, so it stays inactive after the build,
            // and commands aimed at it report it hidden until other code shows it.
            var naming = Make("NamingUi", 0, 0);
            var namingUi = Add<NamingUiController>(naming, "m_input", naming.AddComponent<TMP_InputField>());

            var phone = Make("Phone", 0, -3);
            var buttons = new List<RobotSelectionDisplay>();
            // Three buttons named PhoneButton1 to PhoneButton3, at y -4, -5 and -6, all created
            // hidden under the phone.
            for (var i = 1; i <= 3; i++)
            {
                var button = Make("PhoneButton" + i, 0, -3 - i, 0, phone, false);
                // Both labels are TextMeshProUGUI components on the same button object, set into
                // the fields name and distance.
                buttons.Add(Add<RobotSelectionDisplay>(button, "name", button.AddComponent<TextMeshProUGUI>(), "distance", button.AddComponent<TextMeshProUGUI>()));
            }

            // The list is passed as List<RobotSelectionDisplay>, so it must match the field's type
            // exactly.
            var phoneUi = Add<PhoneUiController>(phone, "m_ease", true, "m_buttonControllers", buttons, "m_easeSpeed", 10f,
                "m_destinationYOffset", 3f, "m_marginOfError", 0.05f);

            // m_maxHacksAllowed takes the int 3; this AudioSource is the one Show reads for
            // PlayerManager's last sound.
            Add<PlayerManager>(managers, "m_proCamera", proCamera, "m_audioSource", managers.AddComponent<AudioSource>(),
                "m_hackedSoundEffect", Clip("Hack"), "m_maxHacksAllowed", 3, "m_trailOffset", new Vector2(0, 0.5f));
            // A second AudioSource on the same object is UiManager's own.
            Add<UiManager>(managers, "m_audioSource", managers.AddComponent<AudioSource>(), "m_connectClip", Clip("Connect"),
                "m_disconnectClip", Clip("Disconnect"), "m_namingUiController", namingUi, "m_phoneUiController", phoneUi,
                "m_pointerInfluence", pointerInfluence);
            // NameManager keeps its own object across loads, so it has one of its own.
            var names = Make("Names", 0, 0);
            names.AddComponent<NameManager>();

            // Roots are switched on one at a time in this order, managers first. Children made
            // active earlier come on with their root, while labels, links and phone buttons stay
            // hidden.
            foreach (var root in new[] { managers, names, camera, floor, leftWall, rightWall, hero, box, drones[0], drones[1], jammer.gameObject, gate, turret.gameObject, phone })
            {
                root.SetActive(true);
            }
        }

        /// <summary>
        /// Scans every registered object, active or not, in registration order and returns the
        /// first with that exact name, or null when none has it.
        /// </summary>
        public static GameObject Find(string p_name)
        {
            foreach (var gameObject in Host.Objects)
            {
                if (gameObject.name == p_name) return gameObject;
            }

            return null;
        }
    }
}
