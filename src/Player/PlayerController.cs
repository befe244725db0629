/*
 * Adds an impulse jump to the controllable entity. At Start it registers itself with PlayerManager
 * as both the player reference and the controlled entity. While PlayerManager reports hacking, the
 * whole Update is skipped, including the base input step.
 */
using Sirenix.OdinInspector;
using UnityEngine;

namespace Player
{
    public class PlayerController : PlayerControllableEntity
    {
        [BoxGroup("Movement Data")]
        [SerializeField] private float m_jumpStrength;
        
        private bool m_jumped = false;
        
        protected override void Awake()
        {
            base.Awake();
        }

        protected virtual void Start()
        {
            Managers.PlayerManager.SetPlayerReference(this);
            Managers.PlayerManager.UpdateControlledEntity(this);
        }
        

        protected override void Update()
        {
            if (Managers.PlayerManager.GetHacking()) return;
            base.Update();
            
            Managers.PlayerManager.UpdateAllDistances();
            JumpTrigger();
        }

        protected override void FixedUpdate()
        {
            base.FixedUpdate();
        }

        protected virtual void JumpTrigger()
        {
            // m_jumped blocks a second jump until a qualifying collision clears it.
            if (Input.GetButtonDown("Jump") && m_currentlyControlling)
            {
                if (!m_jumped)
                {
                    Jump();
                }
            }
        }

        private void Jump()
        {
            m_rigidbody2D.AddForce(Vector2.up * m_jumpStrength, ForceMode2D.Impulse);
            m_jumped = true;
        }

        protected override void OnCollisionEnter2D(Collision2D p_other)
        {
            base.OnCollisionEnter2D(p_other);
            // Clears m_jumped only when the first contact point lies below the transform's
            // position, as it does on landing.
            if (transform.position.y > p_other.contacts[0].point.y)
            {
                m_jumped = false;
            }
            
        }
    }
}
