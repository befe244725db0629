using System;
using System.Collections.Generic;
using System.IO;
using Example;
using Managers;
using Player;
using Player.Robots;
using Spine;
using Spine.Unity;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Each test enters play mode on the example's level and drives it with the example's commands.
    /// </summary>
    public abstract class LevelTest
    {
        protected LevelTest()
        {
            Level.Boot();
        }

        protected static void Play(params string[] p_commands)
        {
            foreach (var command in p_commands) Program.Execute(command);
        }

        /// <summary>
        /// What the game writes to the console while the commands run.
        /// </summary>
        protected static string Output(params string[] p_commands)
        {
            var standard = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try
            {
                Play(p_commands);
            }
            finally
            {
                Console.SetOut(standard);
            }

            return output.ToString();
        }

        /// <summary>
        /// Hacks the first drone, names it "Buzz" and lets the hack end; the drone is then driven.
        /// </summary>
        protected static void HackDrone()
        {
            Play("click Drone", "type Buzz", "save", "wait 30");
        }

        protected static T Find<T>(string p_name) where T : class
        {
            return Level.Find(p_name)?.GetComponent<T>();
        }

        protected static List<BaseRobot> Hacked()
        {
            return (List<BaseRobot>) Level.Get(Find<PlayerManager>("Managers"), "m_allPlayerControllableEntities");
        }

        protected static Skeleton Skeleton(string p_name)
        {
            return Find<SkeletonAnimation>(p_name).Skeleton;
        }

        protected static string Animation(string p_name)
        {
            return Find<SkeletonAnimation>(p_name).AnimationState.GetCurrent(0).Animation.Name;
        }

        protected static string Sound<T>() where T : class
        {
            return ((AudioSource) Level.Get(Find<T>("Managers"), "m_audioSource")).lastPlayed?.name;
        }

        protected static bool GateJammed()
        {
            return (bool) Level.Get(Find<ExitGate>("Gate"), "m_jammed");
        }
    }
}
