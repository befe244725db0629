/*
 * Loads a scene by build index when a Player-tagged object collides with the gate, unless a
 * JammerRobot has jammed it through SetJammed.
 */
using System.Collections;
using Managers;
using Player.Robots;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Player
{
    public class ExitGate : MonoBehaviour
    {
        /// <summary>
        /// Build index passed to SceneManager.LoadSceneAsync.
        /// </summary>
        [SerializeField] private int m_sceneId;

        [ShowInInspector, ReadOnly]
        private bool m_jammed;
        [ShowInInspector, ReadOnly]
        private JammerRobot m_jammedBy;
        
        // Start is called before the first frame update
        void Start()
        {
        
        }

        // Update is called once per frame
        void Update()
        {
        
        }

        void OnCollisionEnter2D(Collision2D p_other)
        {
            // The jam flag is read only when contact begins, so unjamming while already touching
            // does not trigger a load.
            if (p_other.gameObject.CompareTag("Player") && !m_jammed)
            {
                StartCoroutine(LoadScene());
            }
        }

        IEnumerator LoadScene()
        {
            var asyncLoad = SceneManager.LoadSceneAsync(m_sceneId);

            // Yields once per frame until the load completes.
            while (!asyncLoad.isDone)
            {
                yield return null;
            }
        }

        public void SetJammed(bool p_jammed, JammerRobot p_jammer)
        {
            m_jammed = p_jammed;
            m_jammedBy = p_jammer;
        }
    }
}
