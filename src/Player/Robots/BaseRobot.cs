/*
 * Shared behaviour for robots the player can take control of. Each frame of control, Update
 * measures the distance to the player, fades the link line by it and hands control back to the
 * player body once the maximum is reached. Clicking a robot routes through its subclass by robot
 * type: the subclass's IncreaseCount assigns the id, and its static Named flag picks between
 * opening the naming UI and adding the robot to the controlled list. UpdateName later joins the
 * name kept by NameManager with that id for the label above the robot.
 */
using System;
using Managers;
using UnityEngine;
using Sirenix.OdinInspector;
using TMPro;

namespace Player.Robots
{
    public class BaseRobot : PlayerControllableEntity
    {
        #region Variables

        #region Components

        [BoxGroup("Components")] [SerializeField]
        private ParticleSystem m_hoverEffect;

        [BoxGroup("Components")] [SerializeField]
        private RobotSpineAdapter m_robotSpineAdapter;

        #endregion
        
        #region RobotData

        [BoxGroup("Robot Data")] [SerializeField]
        private RobotType m_robotType;

        [BoxGroup("Robot Data")] [SerializeField]
        private TextMeshPro m_robotName;

        [BoxGroup("Robot Data")] [SerializeField]
        private float m_maximumDistance;

        [BoxGroup("Robot Data")] [SerializeField]
        private bool m_jammable;
        
        [BoxGroup("Robot Data")] [SerializeField]
        private bool m_hasEffect = true;

        [BoxGroup("Robot Data")] [SerializeField]
        private RobotLink m_linkGameObject;

        #endregion
        
        #region RobotAudioData

        [BoxGroup("Robot Audio Data")] [SerializeField]
        protected AudioSource m_audioSource;

        [BoxGroup("Robot Audio Data")] [SerializeField]
        protected AudioClip m_effectSound;

        #endregion
        
        #region Debug

        /// <summary>
        /// Distance to the player, clamped to m_maximumDistance for the link fade;
        /// m_trueDistanceToPlayer below keeps the unclamped value.
        /// </summary>
        [BoxGroup("Robot Debug Data")] [ShowInInspector] [ReadOnly]
        private float m_distanceToPlayer;

        [BoxGroup("Robot Debug Data")] [ShowInInspector] [ReadOnly]
        protected int m_id;

        [BoxGroup("Robot Debug Data")] [ShowInInspector] [ReadOnly]
        private float m_trueDistanceToPlayer;

        [BoxGroup("Robot Debug Data")] [ShowInInspector] [ReadOnly]
        protected bool m_friendly;

        [BoxGroup("Robot Debug Data")] [ShowInInspector] [ReadOnly]
        protected bool m_jammed;

        [BoxGroup("Robot Debug Data")] [ShowInInspector] [ReadOnly]
        protected JammerRobot m_jammedBy;

        [BoxGroup("Robot Debug Data")] [ShowInInspector] [ReadOnly]
        private bool m_attracted;

        #endregion
        
        #region Getters

        public bool Jammed
        {
            get { return m_jammed; }
        }

        public bool Jammable => m_jammable;

        public RobotType RobotType => m_robotType;

        public float DistanceToPlayer => m_distanceToPlayer;

        public float TrueDistanceToPlayer => m_trueDistanceToPlayer;

        public TextMeshPro RobotName => m_robotName;


        public int Id => m_id;

        public ParticleSystem HoverEffect => m_hoverEffect;

        #endregion

        #endregion

        /// <summary>
        /// Read-only accessors for the inspector fields and for fields inherited from
        /// PlayerControllableEntity; RobotSpineAdapter reads Direction, HasEffect, Friendly and
        /// CurrentlyControlling from here.
        /// </summary>
        public RobotType RobotType1 => m_robotType;

        public TextMeshPro RobotName1 => m_robotName;

        public float MaximumDistance1 => m_maximumDistance;

        public bool Jammable1 => m_jammable;

        public RobotLink LinkGameObject => m_linkGameObject;

        public AudioSource AudioSource => m_audioSource;

        public AudioClip EffectSound => m_effectSound;

        public float DistanceToPlayer1 => m_distanceToPlayer;

        public int Id1 => m_id;

        public float TrueDistanceToPlayer1 => m_trueDistanceToPlayer;

        public bool Friendly => m_friendly;

        public bool Jammed1 => m_jammed;

        public JammerRobot JammedBy => m_jammedBy;

        public bool Attracted => m_attracted;

        public Rigidbody2D Rigidbody2D => m_rigidbody2D;

        public float MovementSpeed => m_movementSpeed;

        public bool IsPlayer => m_isPlayer;

        public float PhasingTimer1 => m_phasingTimer;

        public float CurrentPhasingTimer => m_currentPhasingTimer;

        public float WallRunMargin => m_wallRunMargin;

        public float GroundMargin => m_groundMargin;

        public Vector2 Direction => m_direction;

        public Vector2 StopDirection => m_stopDirection;

        public bool HasEffect => m_hasEffect;

        public bool CurrentlyControlling => m_currentlyControlling;

        public float MaximumDistance => m_maximumDistance;

        #region Base Methods

        protected override void Awake()
        {
            base.Awake();
            // A robot starts out not under control, so Update returns early until it is claimed.
            m_currentlyControlling = false;
        }

        /// <summary>
        /// Drone and turret override this update, so the early return here guards the base robot
        /// and the jammer. Turret calls base.Update every frame, so its AI still runs while this
        /// returns early, unless the turret is jammed.
        /// </summary>
        protected override void Update()
        {
            // Return Instantly If Not Controlling Or Jammed
            if (!m_currentlyControlling || m_jammed || PlayerManager.GetHacking()) return;

            base.Update();

            // The distance is measured before the check below, so the check reads this frame's
            // value.
            UpdateDistance();

            CheckMaximumDistance();
        }

        /// <summary>
        /// Clicking claims a robot only while the player body itself is controlled and another hack
        /// fits; no robot can be claimed from another robot.
        /// </summary>
        protected void OnMouseDown()
        {
            if (PlayerManager.GetHacking() || PlayerManager.CurrentlyControlledEntity != PlayerManager.PlayerController || !PlayerManager.CheckControlledCount())
                return;
            
            switch (m_robotType)
            {
                case RobotType.Jammer:
                    // The first claim of each type opens the naming UI in place of adding the
                    // robot to control; later claims skip naming. The id is taken on every click,
                    // before the robot is added, so ids count clicks, not distinct robots.
                    ((JammerRobot) this).IncreaseCount();
                    if (!JammerRobot.Named)
                        UiManager.OpenNamingUi(m_robotType, this);
                    else
                        PlayerManager.AddControlledEntityToList(this);

                    break;

                case RobotType.Drone:
                    ((MagneticDroneController) this).IncreaseCount();
                    if (!MagneticDroneController.Named)
                        UiManager.OpenNamingUi(m_robotType, this);
                    else
                        PlayerManager.AddControlledEntityToList(this);
                    break;

                case RobotType.Robot:
                    ((Turret) this).IncreaseCount();
                    if (!Turret.Named)
                        UiManager.OpenNamingUi(m_robotType, this);
                    else
                        PlayerManager.AddControlledEntityToList(this);
                    break;
                default:
                    // Any other RobotType value has no subclass to cast to, so it throws.
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// UpdateDistance clamps the distance to the maximum, so the &gt;= test fires exactly when
        /// the real distance is at or beyond the maximum, and control returns to the player body.
        /// </summary>
        private void CheckMaximumDistance()
        {
            if (!m_currentlyControlling) return;

            // Return To Player IF Distance Exceeds The Maximum

            if (m_distanceToPlayer >= m_maximumDistance)
                PlayerManager.ResetToPlayerControl();
        }

        public void UpdateDistance()
        {
            // Uses the inherited rigidbody's position against the player position reported by
            // PlayerManager.
            m_distanceToPlayer = Vector2.Distance(m_rigidbody2D.position, PlayerManager.GetPlayerPosition());

            m_trueDistanceToPlayer = m_distanceToPlayer;

            if (m_distanceToPlayer > m_maximumDistance)
                m_distanceToPlayer = m_maximumDistance;

            // Clamping keeps alpha between 0 and 1: with a maximum of 10, a real distance of 4
            // gives alpha 0.6, while 15 is clamped to 10 and gives alpha 0.
            var alpha = 1 - (m_distanceToPlayer / m_maximumDistance);

            m_linkGameObject.UpdateAlpha(alpha);
        }

        #endregion

        #region Button Methods

        /// <summary>
        /// Inspector button that adds the robot to control directly, skipping the hacking and count
        /// checks, the naming UI and the id assignment done in OnMouseDown.
        /// </summary>
        [Button("Add To Player Controlled Objects")] 
        public void AddToPlayerControlledEntities()
        {
            // Button To Manually Add Object To Player Control
            PlayerManager.AddControlledEntityToList(this);
        }

        #endregion

        #region PlayerControlledEntity Methods

        public override void UpdateControlledStatus(bool p_status)
        {
            base.UpdateControlledStatus(p_status);

            // The link line is shown only while the robot is controlled, so the alpha set in
            // UpdateDistance is only visible then.
            m_linkGameObject.gameObject.SetActive(p_status);
        }

        #endregion

        #region Class Methods

        public void SetJammed(bool p_b, JammerRobot p_jammerRobot)
        {
            m_jammed = p_b;
            m_jammedBy = p_jammerRobot;

            // Any change of jam state, on or off, ends whatever control is active and returns it
            // to the player body.
            PlayerManager.ResetToPlayerControl();
        }

        public virtual void IncreaseCount()
        {
            // Subclasses override this to take the next id from their own static counter; the base
            // only logs an error.
            Debug.LogError("Implement in Child");
        }
        
        public virtual void DeathEffect()
        {
            // Control is handed back only if this robot is the one currently being driven.
            if (PlayerManager.CurrentlyControlledEntity == this)
                PlayerManager.ResetToPlayerControl();
        }

        #endregion

        #region NamingMethods

        public void UpdateName()
        {
            switch (m_robotType)
            {
                case RobotType.Jammer:
                    // The id is appended right after the name, so a stored name "Bot" with id 2
                    // reads "Bot2".
                    m_robotName.text = NameManager.GetJammerName() + m_id;
                    break;
                case RobotType.Drone:
                    m_robotName.text = NameManager.GetDroneName() + m_id;
                    break;
                case RobotType.Robot:
                    m_robotName.text = NameManager.GetTurretName() + m_id;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            // The label stays hidden until a name is first applied here.
            m_robotName.gameObject.SetActive(true);
        }
        
        

        #endregion

        #region LinkLogic

        private void OnMouseEnter()
        {
            // Hovering lights the particle effect only on robots not yet friendly, and only while
            // another robot may still be claimed.
            if (!m_friendly && PlayerManager.CheckControlledCount())
            {
                var module = m_hoverEffect.emission;
                module.rateOverTime = 25;
            }
        }

        private void OnMouseExit()
        {
            // Returns only when the robot is friendly or no more can be claimed and the emission
            // is already off; otherwise the rate is forced to zero, so the effect also stops on a
            // robot that became friendly while hovered.
            if ((m_friendly || !PlayerManager.CheckControlledCount()) && m_hoverEffect.emission.rateOverTime.constant == 0) return;

            var module = m_hoverEffect.emission;
            module.rateOverTime = 0;
        }

        #endregion

        private void SwapSkin()
        {
        }
    }
}
