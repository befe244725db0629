/*
 * Moves a 2D rigidbody from raw horizontal input and carries it on objects it stands on. Update
 * reads input into m_direction, and FixedUpdate moves the body by it. The move is scaled per axis
 * by m_stopDirection, which CheckWallDistance sets from a raycast just before each move. The
 * collision callbacks parent the transform to a layer 10 or 11 object below it while it is idle,
 * and they restore m_defaultParent on input or on leaving that object. Input reading stops while
 * m_currentlyControlling is false or UiManager reports the pointer on UI, but FixedUpdate checks
 * only m_currentlyControlling.
 */
using System;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Player
{
    public class PlayerControllableEntity : MonoBehaviour
    {
        [BoxGroup("Components")]
        [SerializeField, Required] protected Rigidbody2D m_rigidbody2D;
        [BoxGroup("Movement Data")]
        [SerializeField] protected float m_movementSpeed;
        [BoxGroup("Movement Data")]
        [SerializeField] protected bool m_isPlayer = false;
        [BoxGroup("Movement Data")]
        [SerializeField] protected float m_phasingTimer = 0.5f;
        [BoxGroup("Movement Data")]
        [SerializeField] protected float m_currentPhasingTimer = 0.0f;
        [BoxGroup("Raycast Data")]
        [SerializeField] protected float m_wallRunMargin = 0.01f;
        [BoxGroup("Raycast Data")]
        [SerializeField] protected float m_groundMargin = 0.01f;
        [BoxGroup("Raycast Data")]
        [SerializeField] private Vector2 m_rayCastOffset;

        [BoxGroup("Debug")]
        [ShowInInspector, ReadOnly] protected bool m_currentlyControlling = true;
        
        [BoxGroup("Debug")]
        [ShowInInspector, ReadOnly] protected Vector2 m_direction;
        
        [BoxGroup("Debug")]
        [ShowInInspector, ReadOnly] protected Vector2 m_stopDirection;
        
        [BoxGroup("Debug")]
        [ShowInInspector, ReadOnly] private GameObject m_groundMovingObject = null;
        [BoxGroup("Debug")]
        [ShowInInspector, ReadOnly] private Transform m_defaultParent;

        public Rigidbody2D Rigidbody
        {
            get => m_rigidbody2D;
        }

        protected virtual void Awake()
        {
            m_defaultParent = transform.parent;
        }

        void Start()
        {
            
        }

        protected virtual void Update()
        {
            // Runs before the control check, so a phasing entity returns to layer 9 even while
            // another entity is controlled or the UI is open.
            PhasingTimer();
            
            if (!m_currentlyControlling || Managers.UiManager.GetOnUi()) return;
            Managers.PlayerManager.UpdateAll();
            // Any input detaches the entity from an object it was riding.
            if (m_direction != Vector2.zero)
            {
                transform.parent = m_defaultParent;
            }
            BuildHorizontalMovement();
        }

        protected virtual void FixedUpdate()
        {
            if (!m_currentlyControlling) return;
            // Movement is applied in the physics step, using the m_direction last written by
            // Update.
            Move();
        }

        protected virtual void OnCollisionEnter2D(Collision2D p_other)
        {
            // Returns when the entity is neither controlled nor the player, or whenever the
            // pointer is on UI, because && binds tighter than ||.
            if (!m_currentlyControlling && !m_isPlayer || Managers.UiManager.GetOnUi()) return;
            
            if (m_direction == Vector2.zero)
            {
                // Only while idle: a collider on layer 10 or 11 whose transform sits lower than
                // this one becomes the ground object, and parenting to it makes the entity move
                // with it.
                if ((p_other.collider.gameObject.layer == 10 || p_other.collider.gameObject.layer == 11 ))
                {
                    if (transform.position.y > p_other.collider.transform.position.y)
                    {
                        m_groundMovingObject = p_other.collider.gameObject.gameObject;
                        transform.parent = m_groundMovingObject.transform;
                    }
                }
            }
            
            
            // Hitting a layer 8 object other than the one being ridden drops the ride and switches
            // to layer 12; PhasingTimer later puts the layer back to 9.
            if (m_groundMovingObject != null  && p_other.gameObject != m_groundMovingObject && p_other.gameObject.layer == 8)
            {
                gameObject.layer = 12;
                Debug.Log("Hit Inside Resetting");
                m_groundMovingObject = null;
                transform.parent = m_defaultParent;
            }

            
        }

        protected virtual void OnCollisionStay2D(Collision2D p_other)
        {
            if (!m_currentlyControlling && !m_isPlayer || Managers.UiManager.GetOnUi()) return;
            
            // Repeats the attach step on every contact frame, so an entity that stops moving while
            // already touching a layer 10 or 11 object gets attached without a new contact.
            if (m_direction == Vector2.zero)
            {
                if ((p_other.collider.gameObject.layer == 10 || p_other.collider.gameObject.layer == 11 ) && m_direction == Vector2.zero)
                {
                    if (transform.position.y > p_other.collider.transform.position.y)
                    {
                        m_groundMovingObject = p_other.collider.gameObject.gameObject;
                        transform.parent = m_groundMovingObject.transform;
                    }
                    
                }
            }
            
        }

        private void OnCollisionExit2D(Collision2D p_other)
        {
            if (!m_currentlyControlling && !m_isPlayer || Managers.UiManager.GetOnUi()) return;

            // Detaches only when leaving the current ground object while input is held; leaving it
            // while idle keeps the parent.
            if ((p_other.collider.gameObject.layer == 10 || p_other.collider.gameObject.layer == 11 ) &&
                p_other.collider.gameObject == m_groundMovingObject && m_direction != Vector2.zero)
            {
                m_groundMovingObject = null;
                transform.parent = m_defaultParent;
                gameObject.layer = 9;
            }
        }


        /// <summary>
        /// Runs only on layer 12; after m_phasingTimer seconds the layer goes back to 9 and the
        /// timer starts over for the next phase.
        /// </summary>
        private void PhasingTimer()
        {
            if (gameObject.layer != 12) return;
            // With m_phasingTimer at 0.5 and frames of 0.25 s, the timer reaches 0.25 and then
            // 0.5, and the third frame restores layer 9.
            if (m_currentPhasingTimer < m_phasingTimer) 
                m_currentPhasingTimer += Time.deltaTime;
            else 
            {
                gameObject.layer = 9;
                m_currentPhasingTimer = 0.0f;
            }
        }
        protected virtual void BuildHorizontalMovement()
        {
            m_direction.x = Input.GetAxisRaw("Horizontal");
        }

        protected virtual void BuildVerticalMovement()
        {
            m_direction.y = Input.GetAxisRaw("Vertical");
        }

        private void Move()
        {
            if (m_direction != Vector2.zero)
            {
                CheckWallDistance();
                // Componentwise product: a direction of (1, 0), a stop of (1, 1), speed 5 and a
                // 0.02 s step move the body 0.1 along x. A stop x of 0 cancels horizontal motion.
                m_rigidbody2D.position += m_direction * m_stopDirection * (m_movementSpeed * Time.fixedDeltaTime);
            }
        }
        
        private void CheckWallDistance()
        {
            var layerMask = LayerMask.GetMask("Env");
            // Casts up to 10 units along m_direction against the Env layer only.
            RaycastHit2D hit = Physics2D.Raycast(m_rigidbody2D.position + m_rayCastOffset, m_direction, 10.0f, layerMask);
            if (hit.collider != null)
            {
                var distanceX = Mathf.Abs(hit.point.x - m_rigidbody2D.position.x);
                var distanceY = Mathf.Abs(hit.point.y - m_rigidbody2D.position.y);
                // Each axis is blocked on its own: with m_wallRunMargin at 0.01, a hit 0.005 away
                // in x zeroes x movement, while y still depends on m_groundMargin.
                m_stopDirection.x =  distanceX < m_wallRunMargin ? 0 : 1;
                m_stopDirection.y =  distanceY < m_groundMargin ? 0 : 1;

                Debug.DrawRay(m_rigidbody2D.position + m_rayCastOffset, m_direction * 5f, Color.red);
            }
            else m_stopDirection = new Vector2(1.0f, 1.0f);
            
        }

        public virtual void UpdateControlledStatus(bool p_status)
        {
            m_currentlyControlling = p_status;
        }

        [Button("Set To Current Controlled Object")]
        public void SetToCurrentController()
        {
            Debug.Log("Updated Entity");
            // Inspector button that asks PlayerManager to make this entity the controlled one.
            Managers.PlayerManager.UpdateControlledEntity(this);
        }
    }
}
