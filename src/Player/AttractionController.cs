/*
 * Pulls a 2D body toward a MagneticDroneController while attraction is switched on. SetAttraction
 * stores the drone and the on/off state, zeroing the body's gravity scale while attracted and
 * restoring the scale captured in Awake when released. Each frame, Update runs Attract while the
 * flag is set, easing the position toward the drone's position minus an offset.
 */
using Player.Robots;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Player
{
    public class AttractionController : MonoBehaviour
    {
        [BoxGroup("Components")]
        [SerializeField] private Rigidbody2D m_rigidBody2D;

        [BoxGroup("Debug Magnetic Data"), ShowInInspector, ReadOnly]
        private MagneticDroneController m_attractor;
        [BoxGroup("Debug Magnetic Data"), ShowInInspector, ReadOnly]
        private bool m_attraction;
        [BoxGroup("Debug Magnetic Data"), ShowInInspector, ReadOnly]
        private float m_defaultGravity;

        [BoxGroup("Attraction Data")]
        [SerializeField] private Vector3 m_attractionOffset;
        [BoxGroup("Attraction Data")]
        [SerializeField] private float m_attractionSpeed;
        [BoxGroup("Attraction Data")]
        [SerializeField] private float m_attractionVerticallDeadZone;

        private void Awake()
        {
            // Captured before any SetAttraction call, so releasing restores the inspector gravity
            // rather than zero.
            m_defaultGravity = m_rigidBody2D.gravityScale;
        }

        private void Start()
        {

        }

        private void Update() 
        {
            if (m_attraction)
            {
                Attract();
            }
        }

        private void Attract()
        {
            // Lerp clamps t to 1, so each frame covers deltaTime*speed of the remaining gap, e.g.
            // 0.02*5 = 0.1 moves x from 0 toward a target of 10 to 1.
            var interpolatedX = Mathf.Lerp(transform.position.x, m_attractor.transform.position.x - m_attractionOffset.x, Time.deltaTime * m_attractionSpeed);
            var interpolatedY = Mathf.Lerp(transform.position.y, m_attractor.transform.position.y - m_attractionOffset.y, Time.deltaTime * m_attractionSpeed);
            var verticalDistance = Mathf.Abs(transform.position.y - m_attractor.transform.position.y);

            // Assigning a Vector2 sets z to 0.
            transform.position = new Vector2(interpolatedX, interpolatedY);
        }

        /// <summary>
        /// When enabling, the attractor must be non-null because Attract dereferences it every
        /// frame.
        /// </summary>
        public void SetAttraction(bool p_status, MagneticDroneController p_attractor)
        {
            m_attraction = p_status;
            m_attractor = p_attractor;
            
            Debug.Log($"Setting Attrction To: {m_attraction}");
            m_rigidBody2D.gravityScale = p_status ? 0.0f : m_defaultGravity;
        }

        #region Getters
        public Rigidbody2D Rigidbody => m_rigidBody2D;
        #endregion
    }
}
