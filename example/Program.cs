/*
 * Drives the level from the console. Main boots through Level.Boot, then passes each line to
 * Execute until quit or the end of input. Execute turns the first word either into input for
 * Host.RunFrame (held directions, Jump, Fire1, key R) or into a message sent to a named object
 * through Host.SendMessage or Host.Pointer, followed by one frame. Commands that name an object go
 * through Shown, which refuses missing or inactive objects. Show prints a snapshot, largely read
 * from private fields through Level.Get, and runs no frame.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Com.LuisPedroFonseca.ProCamera2D;
using Managers;
using Player;
using Player.Robots;
using Player.Spine;
using Player.UI;
using Sirenix.OdinInspector;
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Example
{
    /// <summary>
    /// Does the engine's part: builds the level, then reads one command a line as the player's
    /// input and runs frames, until "quit" or the end of input.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Maps a direction word to the horizontal and vertical axis values passed to
        /// Host.RunFrame.
        /// </summary>
        private static readonly Dictionary<string, Vector2> m_directions = new Dictionary<string, Vector2>
        {
            ["left"] = new Vector2(-1, 0), ["right"] = new Vector2(1, 0), ["up"] = new Vector2(0, 1), ["down"] = new Vector2(0, -1)
        };

        public static void Main()
        {
            Level.Boot();
            string line;
            // Stops at the end of input, when ReadLine gives null, or at a line that reads quit
            // after trimming, such as "  quit ".
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                Execute(line);
            }
        }

        /// <summary>
        /// Runs one command; every command but "show" runs at least one frame.
        /// </summary>
        public static void Execute(string p_line)
        {
            // Splitting on spaces with empty entries removed collapses runs of spaces: "right
            // 20" gives right and 20, and a blank line returns without running a frame.
            var words = p_line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return;
            // The words after the first, rejoined with single spaces.
            var rest = string.Join(' ', words.Skip(1));
            // Cases are tried in order, and a case whose when clause fails falls through to later
            // cases: "fire 3" and "key x" reach the default and print Unknown command.
            switch (words[0])
            {
                case "wait": Hold(rest, Vector2.zero); return;
                // Any direction word holds that direction for the number of frames that follows,
                // as in left 10.
                case var word when m_directions.ContainsKey(word): Hold(rest, m_directions[word]); return;
                // Jump is down for this one frame only, with both axes at zero; any words after it
                // are ignored.
                case "jump": Host.RunFrame(p_button: "Jump"); return;
                // A direction may be held while Fire1 goes down, as a driven turret aims with it.
                case "fire" when rest.Length == 0 || m_directions.ContainsKey(rest):
                    var aim = rest.Length == 0 ? Vector2.zero : m_directions[rest];
                    // fire up runs one frame with vertical 1 and Fire1 down.
                    Host.RunFrame(aim.x, aim.y, "Fire1");
                    return;
                case "key" when rest == "r": Host.RunFrame(p_key: KeyCode.R); return;
                case "hover": Send(rest, "OnMouseEnter"); return;
                case "unhover": Send(rest, "OnMouseExit"); return;
                case "click": Send(rest, "OnMouseDown"); return;
                case "save": Send("NamingUi", "SaveName"); return;
                case "cancel": Send("NamingUi", "Cancel"); return;
                case "disconnect": Send("Phone", "Disconnect"); return;
                // select 2 messages PhoneButton2; a missing or hidden button is reported by Shown
                // and no frame runs.
                case "select": Send("PhoneButton" + rest, "UpdateCurrentRobot"); return;
                // The text is written straight into the input field before the frame, with inner
                // spaces collapsed to single ones.
                case "type" when Shown("NamingUi") is { } naming:
                    naming.GetComponent<TMP_InputField>().text = rest;
                    Host.RunFrame();
                    return;
                // Only ui naming enter, ui naming exit, ui phone enter and ui phone exit get here;
                // anything else falls through to the default.
                case "ui" when words.Length == 3 && (words[1] == "naming" || words[1] == "phone") && (words[2] == "enter" || words[2] == "exit"):
                    if (Shown(words[1] == "naming" ? "NamingUi" : "Phone") is not { } panel) return;
                    // Calls the panel's pointer enter or exit handlers, then runs a frame.
                    Host.Pointer(panel, words[2] == "enter");
                    Host.RunFrame();
                    return;
                // Needs an object name and at least one word of label: button Drone2 My Label
                // looks for the label My Label on Drone2.
                case "button" when words.Length > 2:
                    PressButton(words[1], string.Join(' ', words.Skip(2)));
                    return;
                case "show": Show(); return;
                // Reached only when the type guard failed because NamingUi is missing or hidden;
                // Shown has already said which, so nothing more is printed.
                case "type": return;
                default:
                    Console.WriteLine($"Unknown command: {p_line}");
                    return;
            }
        }

        #region Commands

        /// <summary>
        /// Runs the given number of frames with the same axes each frame, so wait 5 is five idle
        /// frames. A missing, non-numeric, zero or negative count prints the hint and runs nothing.
        /// </summary>
        private static void Hold(string p_frames, Vector2 p_direction)
        {
            if (!int.TryParse(p_frames, out var frames) || frames < 1)
            {
                Console.WriteLine("Give a number of frames, for instance: right 20");
                return;
            }

            for (var i = 0; i < frames; i++) Host.RunFrame(p_direction.x, p_direction.y);
        }

        /// <summary>
        /// The object of that name if it is active; else says why and gives null.
        /// </summary>
        private static GameObject Shown(string p_name)
        {
            // Uses activeInHierarchy, so an object that is switched on but sits under an inactive
            // parent also counts as hidden. Duplicate names resolve to the first object Level.Find
            // meets.
            var gameObject = Level.Find(p_name);
            if (gameObject == null)
                Console.WriteLine($"No object named {p_name}");
            else if (!gameObject.activeInHierarchy)
                Console.WriteLine($"{p_name} is hidden");
            return gameObject != null && gameObject.activeInHierarchy ? gameObject : null;
        }

        private static void Send(string p_name, string p_message)
        {
            // When the object is not shown, no message goes out and no frame runs.
            if (Shown(p_name) is not { } gameObject) return;
            // Every receiving behaviour on the object gets the message, then one frame runs.
            Host.SendMessage(gameObject, p_message);
            Host.RunFrame();
        }

        /// <summary>
        /// An inspector button: the method marked with Odin's Button of that label.
        /// </summary>
        private static void PressButton(string p_name, string p_label)
        {
            if (Shown(p_name) is not { } gameObject) return;
            // Searches the public and non-public instance methods of the object's
            // PlayerControllableEntity component for the first whose Odin Button label equals
            // p_label exactly. An object without that component gives null here and the no-button
            // message.
            var method = gameObject.GetComponent<PlayerControllableEntity>()?.GetType()
                .GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .FirstOrDefault(p_method => p_method.GetCustomAttribute<ButtonAttribute>()?.Name == p_label);
            if (method == null)
            {
                Console.WriteLine($"{p_name} has no button {p_label}");
                return;
            }

            // The method is invoked by name as a message, so every behaviour on the object that
            // has a parameterless method of that name runs it, not just the entity.
            Host.SendMessage(gameObject, method.Name);
            Host.RunFrame();
        }

        #endregion

        #region Show

        private static void Show()
        {
            // The scene name is whatever the host recorded for the last load, Level or Level 2.
            Console.WriteLine($"scene: {SceneManager.GetActiveScene().name}");
            foreach (var gameObject in Host.Objects)
            {
                // Objects are listed in the host's registration order; the cast to Vector2 drops
                // z.
                var line = $"  {gameObject.name} {(Vector2) gameObject.transform.position} layer {gameObject.layer}";
                if (!gameObject.activeInHierarchy) line += " hidden";
                if (gameObject.transform.parent != null) line += $" on {gameObject.transform.parent.name}";
                if (gameObject.GetComponent<PlayerControllableEntity>() is { } entity) line += Describe(entity);
                if (gameObject.GetComponent<TMP_Text>() is { } text && text.text.Length > 0) line += $" text \"{text.text}\"";
                // Reads the link's private line renderer and prints the alpha of its start colour
                // to two decimals.
                if (gameObject.GetComponent<RobotLink>() is { } link) line += $" link alpha {((LineRenderer) Level.Get(link, "m_lineRenderer")).startColor.a:0.00}";
                Console.WriteLine(line);
            }

            var managers = Level.Find("Managers");
            // The hacked list is read from PlayerManager's private field and printed by object
            // name.
            var robots = (List<BaseRobot>) Level.Get(managers.GetComponent<PlayerManager>(), "m_allPlayerControllableEntities");
            Console.WriteLine($"hacked: {string.Join(", ", robots.Select(p_robot => p_robot.name))}");
            for (var i = 1; i <= 3; i++)
            {
                // Buttons that are missing or not active in the hierarchy are skipped.
                if (Level.Find("PhoneButton" + i) is not { activeInHierarchy: true } button) continue;
                var name = (TextMeshProUGUI) Level.Get(button.GetComponent<RobotSelectionDisplay>(), "name");
                var distance = (TextMeshProUGUI) Level.Get(button.GetComponent<RobotSelectionDisplay>(), "distance");
                Console.WriteLine($"phone {i}: \"{name.text}\" distance {distance.text} colour {distance.color}");
            }

            // Names the last clip played on PlayerManager's AudioSource, then on UiManager's, with
            // - for a source that has played nothing.
            var sounds = new[] { managers.GetComponent<PlayerManager>(), (MonoBehaviour) managers.GetComponent<UiManager>() }
                .Select(p_manager => ((AudioSource) Level.Get(p_manager, "m_audioSource")).lastPlayed?.name ?? "-");
            // gate jammed reads ExitGate's private m_jammed and prints False when there is no Gate
            // object.
            Console.WriteLine($"controlled: {PlayerManager.CurrentlyControlledEntity?.name}, hacking: {PlayerManager.GetHacking()}, " +
                              $"on ui: {UiManager.GetOnUi()}, on phone: {UiManager.OnPhoneUi}, gate jammed: " +
                              $"{Level.Find("Gate")?.GetComponent<ExitGate>() is { } gate && (bool) Level.Get(gate, "m_jammed")}, " +
                              $"sounds: {string.Join(" / ", sounds)}, pointer influence: {Level.Find("Camera").GetComponent<ProCamera2DPointerInfluence>().enabled}");
        }

        private static string Describe(PlayerControllableEntity p_entity)
        {
            var skeleton = p_entity.GetComponent<SkeletonAnimation>();
            // Starts with controlled when the entity's private m_currentlyControlling is true.
            var line = (bool) Level.Get(p_entity, "m_currentlyControlling") ? " controlled" : "";
            if (p_entity is BaseRobot robot)
            {
                // Every robot prints exactly one of friendly or hostile, preceded by jammed when
                // it is jammed.
                line += (robot.Jammed ? " jammed" : "") + (robot.Friendly ? " friendly" : " hostile");
                line += $" label \"{robot.RobotName.text}\" clip {robot.AudioSource.lastPlayed?.name ?? "-"} hover {robot.HoverEffect.emission.rateOverTime.constant}";
            }

            // Turrets also print their private m_aiDirection.
            if (p_entity is Turret turret) line += $" looks {Level.Get(turret, "m_aiDirection")}";

            if (p_entity is SpinePlayerController hero) line += $" state {hero.State}";
            // Every entity ends with its track 0 animation name, its skin (or - when none has been
            // set) and its horizontal scale.
            return line + $" animation {skeleton.AnimationState.GetCurrent(0).Animation.Name} skin {skeleton.Skeleton.Skin?.Name ?? "-"} facing {skeleton.Skeleton.ScaleX}";
        }

        #endregion
    }
}
