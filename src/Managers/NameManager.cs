/*
 * Keeps one name per robot type (jammer, drone, robot) in a single instance that survives scene
 * loads, read and written through static methods. Awake binds the first instance and destroys any
 * later copy, so every static call reads and writes that first instance and needs it to exist.
 * Each setter writes only while the stored name is still empty, so the first name given to a type
 * stays for the rest of the run.
 */
using UnityEngine;

namespace Managers
{
    public class NameManager : MonoBehaviour
    {
        private static NameManager m_instance;

        [SerializeField] private string m_jammerName;
        [SerializeField] private string m_droneName;
        [SerializeField] private string m_robbotName;

        private void Awake()
        {
            BindInstance();
            DontDestroy();
        }

        private void Start()
        {
        }

        private void Update()
        {
        }

        private void BindInstance()
        {
            if (m_instance != null)
            {
                // Destroy If Not Instance
                Destroy(gameObject);
                return;
            }

            // Bind Instance
            m_instance = this;
        }

        private void DontDestroy()
        {
            DontDestroyOnLoad(gameObject);
        }

        public static void SetDroneName(string p_name)
        {
            // A name is set only once: after "A" has been stored, a later call with "B" is ignored
            // and "A" remains.
            if(m_instance.m_droneName.Length > 0) return;
            
            
            Debug.Log($"Setting Drone Name To: {p_name}");
            
            m_instance.m_droneName = p_name;
        }
        public static void SetJammerName(string p_name)
        {
            if(m_instance.m_jammerName.Length > 0) return;
            
            m_instance.m_jammerName = p_name;
        }
        public static void SetRobotName(string p_name)
        {
            if(m_instance.m_robbotName.Length > 0) return;
            
            m_instance.m_robbotName = p_name;
        }

        public static string GetDroneName()
        {
            return m_instance.m_droneName;
        }
        /// <summary>
        /// Returns the name stored by SetRobotName; BaseRobot uses it to label robots of type
        /// Robot.
        /// </summary>
        public static string GetTurretName()
        {
            return m_instance.m_robbotName;
        }

        public static string GetJammerName()
        {
            return m_instance.m_jammerName;
        }
    }
}
