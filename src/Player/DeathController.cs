/*
 * Kills a robot: plays its death effect, unregisters it from PlayerManager, then destroys its
 * GameObject.
 */
using Managers;
using Player.Robots;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Player
{
    public sealed class DeathController : MonoBehaviour
    {
        private void Start()
        {
            
        }

        private void Update()
        {
            
        }

        public void DestroyEntity()
        {
            // Requires a BaseRobot on this same object; without one the next call throws.
            var robot = GetComponent<BaseRobot>();
            robot.DeathEffect();
            PlayerManager.RemoveFromList(robot);
            Destroy(gameObject);
        }
    }
}
