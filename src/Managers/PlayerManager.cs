/*
 * Keeps one scene-wide record of the entity the player steers and of the robots taken over. It is
 * reached through static methods that all go through the single instance bound in Awake, so every
 * call assumes Awake has already run. AddControlledEntityToList admits a robot, labels it,
 * triggers its takeover, puts the player into the hacking state and pushes the list to UiManager's
 * phone display. RemoveFromList and UpdateAll keep that display in step. UpdateControlledEntity
 * moves control and the camera target between entities, and ResetToPlayerControl returns control
 * to the stored PlayerController.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Com.LuisPedroFonseca.ProCamera2D;
using Player;
using Player.Spine;
using Player.Robots;
using TMPro;
using UnityEngine;
using Player.UI;
using Sirenix.OdinInspector;
using Object = UnityEngine.Object;

namespace Managers
{
    public class PlayerManager : MonoBehaviour
    {
        /// <summary>
        /// The instance most recently bound in Awake; every static member reads and writes state
        /// through it.
        /// </summary>
        private static PlayerManager m_instance;
        [SerializeField] private ProCamera2D m_proCamera;
        
        [SerializeField] private AudioSource m_audioSource;
        [SerializeField] private AudioClip m_hackedSoundEffect;

        /// <summary>
        /// Cap on taken-over robots; with a value of 3, a fourth add is ignored and
        /// CheckControlledCount returns false.
        /// </summary>
        [SerializeField] private int m_maxHacksAllowed;

        [SerializeField] private Vector2 m_trailOffset;
        
        #region Controller

        [ShowInInspector, ReadOnly] private PlayerControllableEntity m_currentlyControlledEntity;
        [ShowInInspector, ReadOnly] private List<BaseRobot> m_allPlayerControllableEntities;
        [ShowInInspector, ReadOnly] private PlayerController m_playerController;

        #endregion

        #region Ui

        [ShowInInspector, ReadOnly] private bool m_hacking;

        #endregion
        
        private void Awake()
        {
            BindInstance();
            Initialize();
        }

        private void Start()
        {

        }

        private void Update()
        {

        }
        
        #region Initialization

        private void BindInstance()
        {
            if (m_instance != null)
            {
                Destroy(gameObject);
            }

            m_instance = this;
        }

        private void Initialize()
        {
            m_allPlayerControllableEntities = new List<BaseRobot>();
            m_hacking = false;
        }

        #endregion

        #region Controller

        /// <summary>
        /// Clears the controlled flag on the previous entity before setting it on the new one, so
        /// only the entity passed last is marked as controlled through this path. The first
        /// ProCamera2D target then follows the new entity, so the camera needs at least one target
        /// and p_newEntity must not be null.
        /// </summary>
        public static void UpdateControlledEntity(PlayerControllableEntity p_newEntity)
        {
            if (m_instance.m_currentlyControlledEntity != null)
            {
                m_instance.m_currentlyControlledEntity.UpdateControlledStatus(false);
            }
            
            p_newEntity.UpdateControlledStatus(true);
            m_instance.m_currentlyControlledEntity = p_newEntity;
            m_instance.m_proCamera.CameraTargets[0].TargetTransform = p_newEntity.transform;
        }
        
        /// <summary>
        /// Adds are refused silently when the list is full or already holds this robot, so repeated
        /// calls for the same robot have no effect after the first.
        /// </summary>
        public static void AddControlledEntityToList(BaseRobot p_newEntity)
        {
            if (m_instance.m_allPlayerControllableEntities.Count >= m_instance.m_maxHacksAllowed)
            {
                return;
            }
            
            if (m_instance.m_allPlayerControllableEntities.
                FirstOrDefault(p_entity => p_entity == p_newEntity) != null)
            {
                return;
            }
            
            Debug.Log("Successfully Added To List");
            
            m_instance.m_allPlayerControllableEntities.Add(p_newEntity);

            // The label joins the type's name from NameManager, two spaces and the robot's Id; an
            // Id of 4 gives the name followed by "  4". Each case casts to the concrete class for
            // its RobotType, so a robot whose type and class disagree throws. An unhandled type
            // throws after the robot is already in the list.
            switch (p_newEntity.RobotType)
            {
                case RobotType.Jammer:
                    p_newEntity.RobotName.text = $"{NameManager.GetJammerName()}  {p_newEntity.Id}";
                    ((JammerRobot)p_newEntity).TakeOver();
                    break;
                case RobotType.Drone:
                    p_newEntity.RobotName.text = $"{NameManager.GetDroneName()}  {p_newEntity.Id}";
                    ((MagneticDroneController)p_newEntity).TakeOver();
                    break;
                case RobotType.Robot:
                    p_newEntity.RobotName.text = $"{NameManager.GetTurretName()}  {p_newEntity.Id}";
                    ((Turret)p_newEntity).TakeOver();
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            
            p_newEntity.RobotName.gameObject.SetActive(true);
            
            // Uses the raw layer index 10 rather than a layer looked up by name.
            p_newEntity.gameObject.layer = 10;
            
            SetHacking(true);
            
            m_instance.m_audioSource.clip = m_instance.m_hackedSoundEffect;
            m_instance.m_audioSource.Play();

            // Needs a RobotSpineAdapter on the same game object; without one, GetComponent returns
            // null and the call throws.
            p_newEntity.gameObject.GetComponent<RobotSpineAdapter>().SwapToFriendly();
            
            // Runs last so the phone display includes the robot just added.
            UpdateAll();
        }
        
        public static void UpdateAllDistances()
        {
            foreach (var entity in m_instance.m_allPlayerControllableEntities)
            {
                entity.UpdateDistance();
            }
        }
        
        public static void UpdateAll()
        {
            UiManager.UpdatePhoneUi(m_instance.m_allPlayerControllableEntities);
        }
        
        public static void SetPlayerReference(PlayerController p_playerController)
        {
            m_instance.m_playerController = p_playerController;
        }
        
        public static Vector2 GetPlayerPosition()
        {
            // Reads the Rigidbody of the registered PlayerController, not of the currently
            // controlled entity; SetPlayerReference must have been called first.
            return m_instance.m_playerController.Rigidbody.position;
        }
        
        /// <summary>
        /// Passing the PlayerController works because it is itself a PlayerControllableEntity, so
        /// the previous entity is released and the camera returns to the player.
        /// </summary>
        public static void ResetToPlayerControl()
        {
            UpdateControlledEntity(m_instance.m_playerController);
        }
        
        #endregion

        #region Hacking

        /// <summary>
        /// Remove leaves the list unchanged if the robot is absent, but the phone display is still
        /// refreshed.
        /// </summary>
        public static void RemoveFromList(BaseRobot p_baseRobot)
        {
            m_instance.m_allPlayerControllableEntities.Remove(p_baseRobot);
            
            UpdateAll();
        }
        
        /// <summary>
        /// Only a SpinePlayerController can enter hacking; for any other controller, or none, the
        /// flag is forced back to false whatever was requested. Passing false stores false but
        /// leaves the spine state as it was.
        /// </summary>
        public static void SetHacking(bool p_state)
        {
            m_instance.m_hacking = p_state;

            if (m_instance.m_playerController is SpinePlayerController spinePlayerController)
            {
                if (p_state)
                {
                    Debug.Log("Setting Hacking To True");
                    spinePlayerController.SetState(PlayerState.Hacking);
                }
            }
            else
            {
                m_instance.m_hacking = false;
            }
        }

        public static bool GetHacking()
        {
            return m_instance.m_hacking;
        }

        /// <summary>
        /// Same comparison as the guard in AddControlledEntityToList, so true means one more add
        /// would be accepted.
        /// </summary>
        public static bool CheckControlledCount()
        {
            return m_instance.m_allPlayerControllableEntities.Count < m_instance.m_maxHacksAllowed;
        }

        #endregion
        
        public static PlayerControllableEntity CurrentlyControlledEntity => m_instance.m_currentlyControlledEntity;

        public static PlayerController PlayerController => m_instance.m_playerController;

        public static Vector2 TrailOffset => m_instance.m_trailOffset;
    }
}
