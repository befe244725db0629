/*
 * Drone robot that, while controlled, picks up an object below it on Fire1 and drops it on the
 * next Fire1. Picking up casts a ray straight down for an AttractionController, moves that object
 * to layer 11, makes its rigidbody kinematic and plays the effect sound; dropping reverses this
 * onto layer 10 and plays the cancel sound. m_attracting and m_attractedObject together track
 * whether something is held, and DeathEffect drops it before control passes back.
 */
using System.Collections.Generic;
using Managers;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Player.Robots
{
    public class MagneticDroneController : BaseRobot
    {
        #region Variables

        #region Components

        [BoxGroup("Magnetic Data")] [SerializeField]
        private float m_maxDistance;

        [BoxGroup("Magnetic Data")] [ShowInInspector] [ReadOnly]
        private AttractionController m_attractedObject;

        #endregion
        
        #region AudioComponents

        [BoxGroup("Robot Audio Data")] [SerializeField]
        protected AudioClip m_effectCancelationEFfect;

        #endregion
        
        #region Debug

        [BoxGroup("Magnetic Debug Data")] [ShowInInspector] [ReadOnly]
        private bool m_attracting;

        #endregion
        
        #region Static Variables

        private static bool m_named;
        private static int m_count;

        #endregion

        #endregion

        #region Static Getters/Setters

        public static bool Named => m_named;

        #endregion

        protected override void Update()
        {
            // This check leaves out PlayerManager.GetHacking; base.Update still tests it and
            // returns early, but this method goes on to vertical movement and input.
            if (!m_currentlyControlling || m_jammed)
                return;

            base.Update();

            BuildVerticalMovement();

            // Clicks are ignored while the pointer is over the UI or the phone UI is open, so
            // using menus does not toggle the magnet.
            if (Input.GetButtonDown("Fire1") && !UiManager.GetOnUi() && !UiManager.OnPhoneUi)
            {
                if (!m_attracting)
                {
                    if (TriggerAttraction())
                    {
                        m_attracting = true;
                    }
                }
                else if(m_attractedObject != null)
                {
                    TriggerDetachment();
                    m_attracting = false;
                }
            }
        }

        private bool TriggerAttraction()
        {
            int targetsLayer = LayerMask.GetMask("Interactables", "AttractedObject", "EnemyInteractables");
            // The ray runs from the drone straight down for m_maxDistance units and hits only the
            // three named layers; the debug ray stays visible for 10 seconds.
            var result = Physics2D.Raycast(transform.position, Vector2.down, m_maxDistance, targetsLayer);
            
            Debug.DrawRay(transform.position, Vector2.down * m_maxDistance, Color.green, 10f);
            
            if (result.collider != null)
            {
                var attractedObject = result.collider.GetComponent<AttractionController>();

                if (attractedObject != null)
                {
                    attractedObject.gameObject.layer = 11;
                    attractedObject.SetAttraction(true, this);
                    m_attractedObject = attractedObject;
                    m_attractedObject.Rigidbody.isKinematic = true;

                    m_audioSource.clip = m_effectSound;
                    m_audioSource.Play();
                    return true;
                }
            }

            return false;
        }

        private void TriggerDetachment()
        {
            m_attractedObject.SetAttraction(false, null);
            m_attractedObject.gameObject.layer = 10;
            m_attractedObject.Rigidbody.isKinematic = false;
            m_attractedObject = null;
            
            m_audioSource.clip = m_effectCancelationEFfect;
            m_audioSource.Play();
        }

        public static void SetNamed(bool p_b)
        {
            m_named = p_b;
        }

        public void ResetAttraction()
        {
            m_attracting = false;
            m_attractedObject = null;
        }

        public override void IncreaseCount()
        {
            // Ids come from one counter shared by all drones, starting at 0.
            m_id = m_count;
            m_count++;
        }

        public override void DeathEffect()
        {
            Debug.Log("Death Triggered");
            // A held object is dropped, as Fire1 drops it, before control passes back.
            if (m_attractedObject != null)
            {
                TriggerDetachment();
                m_attracting = false;
            }
            base.DeathEffect();
        }

        public static int Count => m_count;
        
        /// <summary>
        /// Turns the drone friendly and, only when its jammer is itself friendly, leaves that
        /// jammer's list and clears the jam directly rather than through SetJammed, so control is
        /// not reset.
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
    }
}
