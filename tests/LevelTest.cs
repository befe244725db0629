using Example;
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

        protected static T Find<T>(string p_name) where T : class
        {
            return Level.Find(p_name)?.GetComponent<T>();
        }
    }
}
