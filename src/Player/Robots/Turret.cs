/*
 * Turret robot that shoots along a horizontal ray, either under player control or on its own.
 * Hostile and unjammed, it reverses its aim every m_swapDirectionTimer seconds and destroys any
 * DeathController it hits on the Interactables or AttractedObject layers; friendly and controlled,
 * it fires on Fire1 toward the last horizontal input at EnemyInteractables only. A line renderer
 * draws the current range every frame, and hits play the effect sound.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Player.Robots
{
    public class Turret : BaseRobot
    {
        #region Variables

        #region Components

        [BoxGroup("Components")] [SerializeField]
        private LineRenderer m_lineRenderer;

        [SerializeField] private float m_turretRange;

        [SerializeField] private Vector2 m_shootOffset;

        #endregion

        #region AiLogic

        [BoxGroup("AI Logic")] [SerializeField] private float m_swapDirectionTimer;

        [BoxGroup("AI Debug Logic")] [ShowInInspector] [ReadOnly]
        private int m_aiDirection = 1;

        [BoxGroup("AI Debug Logic")] [ShowInInspector] [ReadOnly]
        private float m_currentSwapDirectionTimer;

        [BoxGroup("AI Debug Logic")] [ShowInInspector] [ReadOnly]
        private float m_shootDirection = 1;

        #endregion

        #region Static Variables

        private static int m_count;

        private static bool m_named;

        #endregion

        #endregion

        #region Static Getters/Setters

        public static bool Named => m_named;

        #endregion

        #region Base Methods

        private void Start()
        {
        }

        protected override void Update()
        {
            base.Update();

            // The range is drawn before the jam check, so the line stays visible while jammed.
            DrawRange();

            // A jammed turret neither fires nor patrols. A friendly turret fires only under player
            // control; a hostile one patrols and shoots things on its own.
            if (m_jammed) return;

            if (m_friendly)
            {
                if (!m_currentlyControlling) return;
                
                FlipShootingDirection();
                
                Fire();
            }
            else
            {
                SwitchLogic();

                CheckForEnemies();
            }
        }

        #endregion

        #region Firing Methods

        private void FlipShootingDirection()
        {
            // With no horizontal input the last direction is kept, so the turret fires the way it
            // last faced.
            if (m_direction.x != 0) m_shootDirection = m_direction.x;
        }
        private void Fire()
        {
            if (Input.GetButtonDown("Fire1"))
            {
                FireBeam();
            }
        }

        private void FireBeam()
        {
            // The ray starts at the position plus m_shootOffset; with shoot direction -1 and range
            // 5 it ends 5 units to the left.
            Debug.DrawRay((Vector2) transform.position + m_shootOffset,
                Vector2.right * (m_shootDirection * m_turretRange), Color.cyan, 50);
            var targetsLayer = LayerMask.GetMask("EnemyInteractables");

            var result = Physics2D.Raycast(transform.position + (Vector3) m_shootOffset,
                Vector2.right * m_shootDirection,
                m_turretRange, targetsLayer);

            if (result.collider != null)
            {
                Debug.Log($"Enemy: {result.collider.name}  Hit");
                var deathController = result.collider.GetComponent<DeathController>();
                if (deathController != null)
                {
                    // Only the first collider hit counts: if it has a DeathController it is
                    // destroyed and the sound plays, otherwise it blocks the shot and nothing
                    // happens.
                    deathController.DestroyEntity();
                    m_audioSource.clip = m_effectSound;
                    m_audioSource.Play();
                }
                    
            }

        }

        #endregion

        public override void IncreaseCount()
        {
            m_id = m_count;
            // Ids come from one counter shared by all turrets, starting at 0.
            m_count++;
        }

        /// <summary>
        /// Turns the turret friendly and, only when its jammer is itself friendly, leaves that
        /// jammer's list and clears the jam directly, so control is not reset.
        /// </summary>
        public void TakeOver()
        {
            m_friendly = true;
            
            if (m_jammedBy == null) return;
            
            if (!m_jammedBy.Friendly) return;

            m_jammedBy.JammedRobots.Remove(this);
            m_jammedBy = null;
            m_jammed = false;
        }

        #region Logic Methods

        private void SwitchLogic()
        {
            // Counts frame time up to m_swapDirectionTimer, then resets and reverses the aim; with
            // 2 seconds the aim flips about every 2 seconds plus one frame.
            if (m_currentSwapDirectionTimer < m_swapDirectionTimer)
            {
                m_currentSwapDirectionTimer += Time.deltaTime;
                return;
            }

            m_currentSwapDirectionTimer = 0;
            m_aiDirection *= -1;
        }

        private void CheckForEnemies()
        {
            int targetsLayer = LayerMask.GetMask("Interactables", "AttractedObject");
            var result = Physics2D.Raycast(transform.position + (Vector3) m_shootOffset, Vector2.right * m_aiDirection,
                m_turretRange,
                targetsLayer);

            if (result.collider != null)
            {
                Debug.Log($"Enemy: {result.collider.name}  Hit");
                var deathController = result.collider.GetComponent<DeathController>();
                if (deathController != null)
                {
                    deathController.DestroyEntity();
                    m_audioSource.clip = m_effectSound;
                    m_audioSource.Play();
                    // Unlike a player-fired shot, a hostile hit also plays the effect animation
                    // through the spine adapter.
                    GetComponent<RobotSpineAdapter>().State = RobotState.Effect;
                }
                    
            }
                
        }

        #endregion

        #region Drawing Methods

        private void DrawRange()
        {
            // The line follows the shooting direction when friendly and the patrol direction when
            // not.
            var l_linePos = m_friendly ? m_shootDirection : m_aiDirection;
            
            // Both points start at the muzzle and only the end's x moves, so with range 4 and
            // direction -1 the line runs 4 units left.
            Vector3[] l_rangeLine =
            {
                transform.position + (Vector3) m_shootOffset,
                transform.position + (Vector3) m_shootOffset
            };
            l_rangeLine[1].x += m_turretRange * l_linePos;
            m_lineRenderer.SetPositions(l_rangeLine);
        }

        #endregion

        public static void SetNamed(bool p_b)
        {
            m_named = p_b;
        }
    }
}
