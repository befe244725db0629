/*
 * Jammer robot that switches off jammable robots and gates inside its trigger area. While hostile
 * it jams robots on layers 10 and 11 and any collider tagged Gate; once friendly it jams robots on
 * layer 13 and unjams gates instead. Every robot it jams goes into m_jammedRobots so TakeOver can
 * release them all when the jammer is taken over or dies. The static counter and Named flag are
 * shared by all jammers, for ids and the one-time naming.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Player.Robots
{
    public class JammerRobot : BaseRobot
    {
        #region Variables

        [BoxGroup("Jammer Data")] [SerializeField] private float m_jammerRadius;
        
        [BoxGroup("Jammer Data")] [SerializeField] private GameObject m_jammerRadiusObject;
        
        [BoxGroup("Jammer Debug Data")] [SerializeField] private List<BaseRobot> m_jammedRobots;

        #endregion

        #region Static Variables

        private static int m_count;

        private static bool m_named;

        #endregion

        public List<BaseRobot> JammedRobots => m_jammedRobots;
        
        private ExitGate m_gate;

        public bool Friendly => m_friendly;
        
        #region Static Getters/Setters
        
        public static bool Named => m_named;
        #endregion
        
        

        private void Start()
        {
            Debug.Log($"Setting LocalScale To: {m_jammerRadius}");
            // The radius object is scaled in x and y by the radius itself, so a radius of 3 gives
            // a scale of (3, 3, 1).
            m_jammerRadiusObject.transform.localScale = new Vector3(m_jammerRadius, m_jammerRadius, 1);
        }

        #region Trigger Methods

        private void OnTriggerEnter2D(Collider2D p_other)
        {
            if (m_friendly)
            {
                if (p_other.gameObject.layer == 13 )
                {
                    var robot = p_other.GetComponent<BaseRobot>();
                    // Robots already jammed by any jammer are skipped, which also stops the stay
                    // handler below from adding the same robot every step.
                    if (robot != null && !robot.Jammed && robot.Jammable)
                    {
                        robot.SetJammed(true, this);
                        m_jammedRobots.Add(robot);
                    }
                }
            }
            else if(p_other.gameObject.layer == 10 || p_other.gameObject.layer == 11)
            {
                var robot = p_other.GetComponent<BaseRobot>();
                if (robot != null && !robot.Jammed && robot.Jammable)
                {
                    robot.SetJammed(true, this);
                    m_jammedRobots.Add(robot);
                }
            }

            // A hostile jammer jams the gate and keeps it in m_gate so TakeOver can release it
            // later; a friendly one only unjams.
            if (p_other.CompareTag("Gate") && !m_friendly)
            {
                var gate = p_other.GetComponent<ExitGate>();
                gate.SetJammed(true, this);
                m_gate = gate;
            }
            if (p_other.CompareTag("Gate") && m_friendly)
            {
                var gate = p_other.GetComponent<ExitGate>();
                gate.SetJammed(false, null);
                
            }
        }

        private void OnTriggerStay2D(Collider2D p_other)
        {
            // Repeats the robot checks on every physics step, so a robot unjammed while still
            // inside is jammed again; of the gate cases only the friendly unjam is repeated.
            if (m_friendly)
            {
                if (p_other.gameObject.layer == 13 )
                {
                    var robot = p_other.GetComponent<BaseRobot>();
                    if (robot != null && !robot.Jammed && robot.Jammable)
                    {
                        robot.SetJammed(true, this);
                        m_jammedRobots.Add(robot);
                    }
                }
            }
            else if(p_other.gameObject.layer == 10 || p_other.gameObject.layer == 11)
            {
                var robot = p_other.GetComponent<BaseRobot>();
                if (robot != null && !robot.Jammed && robot.Jammable)
                {
                    robot.SetJammed(true, this);
                    m_jammedRobots.Add(robot);
                }
            }
            if (p_other.CompareTag("Gate") && m_friendly)
            {
                var gate = p_other.GetComponent<ExitGate>();
                Debug.LogWarning($"Found Gate Jammer Status: {m_friendly}");
                gate.SetJammed(false, null);
      
            }
        }

        private void OnTriggerExit2D(Collider2D p_other)
        {
            // On exit a hostile jammer calls SetJammed(true, this) on the gate again, so leaving
            // the area does not release it.
            if (p_other.CompareTag("Gate") && !m_friendly)
            {
                var gate = p_other.GetComponent<ExitGate>();
                gate.SetJammed(true, this);
            }
        }

        /// <summary>
        /// Releases every robot it jammed, then turns friendly and unjams its gate; each
        /// SetJammed(false) call on a robot also returns control to the player body.
        /// </summary>
        public void TakeOver()
        {
            if (m_jammedRobots.Count > 0)
            {
                foreach (var jammedRobot in m_jammedRobots)
                {
                    jammedRobot.SetJammed(false, null);
                    
                }

                m_jammedRobots.Clear();
            }

            m_friendly = true;

            if (m_gate != null)
            {
                m_gate.SetJammed(false, null);
            }
        }

        #endregion

        #region BaseRobot Methods

        public override void DeathEffect()
        {
            // The base call first hands control back if this jammer was being driven, then its
            // robots and gate are released.
            base.DeathEffect();
            TakeOver();
        }

        public override void IncreaseCount()
        {
            // Ids come from one counter shared by all jammers and start at 0: the first call gives
            // 0, the next 1, and so on.
            m_id = m_count;
            m_count++;
        }

        #endregion

        public static void SetNamed(bool p_b)
        {
            m_named = p_b;
        }
    }
}
