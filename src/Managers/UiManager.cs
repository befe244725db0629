/*
 * Runs scene-wide UI services through static methods that reach a single bound instance: opening
 * the naming panel, rebuilding the phone list of taken-over robots, tracking whether the pointer
 * is over UI, and playing connect and disconnect sounds. Each frame, Update checks for the R key
 * and reloads the active scene asynchronously unless the UI flag is set. UpdateOnUi sets that flag
 * and turns the camera's pointer influence off while over UI, so both the reload and the camera
 * drift depend on the trigger callbacks that call it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Com.LuisPedroFonseca.ProCamera2D;
using Player.Robots;
using Player.UI;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace Managers
{
    public class UiManager : MonoBehaviour
    {
        private static UiManager m_instance;

        [SerializeField] private AudioSource m_audioSource;

        [SerializeField] private AudioClip m_connectClip;
        [SerializeField] private AudioClip m_disconnectClip;
        
        [SerializeField] private NamingUiController m_namingUiController;
        [SerializeField] private PhoneUiController m_phoneUiController;
        
        [SerializeField] private ProCamera2DPointerInfluence m_pointerInfluence;
        
        /// <summary>
        /// Static, so the value survives a scene reload even though the instance is bound again in
        /// Awake.
        /// </summary>
        [ShowInInspector, ReadOnly] private static bool OnUi;
        /// <summary>
        /// Public and never assigned in this class.
        /// </summary>
        [ShowInInspector, ReadOnly] public static bool OnPhoneUi;
        
        #region Unity Override Methods

        private void Awake()
        {
            BindInstance();
        }

        private void Start()
        {

        }

        private void Update()
        {
            ReloadScene();
        }

        #endregion

        #region Initialization Methods

        private void BindInstance()
        {
            if (m_instance != null)
            {
                Destroy(gameObject);
            }

            m_instance = this;
        }

        #endregion
        
        #region Different Ui methods

        /// <summary>
        /// Activates the Naming Ui
        /// </summary>
        public static void OpenNamingUi(RobotType p_type, BaseRobot p_baseRobot)
        {
            m_instance.m_namingUiController.Activate(p_type, p_baseRobot);
        }

        /// <summary>
        /// Builds one RobotUiData per robot in list order. The name comes from NameManager by type
        /// only, without the Id that PlayerManager appends to the robot's own label. An unknown
        /// type throws before the phone UI is updated.
        /// </summary>
        public static void UpdatePhoneUi(List<BaseRobot> p_instanceAllPlayerControllableEntities)
        {
            List<RobotUiData> robotUiDatas = new List<RobotUiData>();

            for (int i = 0; i < p_instanceAllPlayerControllableEntities.Count; i++)
            {
                BaseRobot currentRobot = p_instanceAllPlayerControllableEntities[i];
                string name = "";

                switch (currentRobot.RobotType)
                {
                    case RobotType.Jammer:
                        name = NameManager.GetJammerName();
                        break;
                    
                    case RobotType.Drone:
                        name = NameManager.GetDroneName();
                        break;
                    case RobotType.Robot:
                        name = NameManager.GetTurretName();
                        break;

                    default:
                        throw new ArgumentOutOfRangeException();
                }
                
                RobotUiData robotUiData = new RobotUiData(name, currentRobot);
            
                robotUiDatas.Add(robotUiData);
            }
            
            m_instance.m_phoneUiController.UpdateUi(robotUiDatas);
        }

        private void ReloadScene()
        {
            // GetKeyDown is true only on the frame the key goes down, so holding R starts a single
            // load.
            if (Input.GetKeyDown(KeyCode.R) && !OnUi)
            {
                StartCoroutine(LoadScene());
            }
        }
        
        private IEnumerator LoadScene()
        {
            // Reloads the active scene by its name; the loop only yields each frame until loading
            // reports done.
            var asyncLoad = SceneManager.LoadSceneAsync(SceneManager.GetActiveScene().name);

            while (!asyncLoad.isDone)
            {
                yield return null;
            }
        }

        #endregion

        /// <summary>
        /// This method is used on the OnTrigger enter and exit of our Ui panels which will inform
        /// us if we are onUi or not onUi 
        /// </summary>
        /// <param name="p_onUi"></param>
        public static void UpdateOnUi(bool p_onUi)
        {
            // Logs the inverted value, which is the enabled state given to the pointer influence
            // below.
            Debug.Log(!p_onUi);
            
            m_instance.m_pointerInfluence.enabled = !p_onUi;
            
            OnUi = p_onUi;
        }
        
        public static bool GetOnUi()
        {
            return OnUi;
        }

        public static void PlayConnectSound()
        {
            // Both sound methods share one AudioSource, so starting one clip cuts off whichever is
            // playing.
            m_instance.m_audioSource.clip = m_instance.m_connectClip;
            m_instance.m_audioSource.Play();
        }

        public static void PlayDisconnect()
        {
            m_instance.m_audioSource.clip = m_instance.m_disconnectClip;
            m_instance.m_audioSource.Play();
        }
    }
}
