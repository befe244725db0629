/*
 * Drives a Spine skeleton from the player's physics and input. After the base update, each frame
 * picks a PlayerState from vertical velocity first and then from input. The State setter starts
 * the matching animation on track 0 only when the state changes, and facing follows the sign of
 * horizontal input through the skeleton's ScaleX. While hacking, state updates stop, so a Hacking
 * state set through SetState stays until the Spine event named m_hackEvent arrives. HandleEvent
 * then clears hacking in PlayerManager.
 */
using System;
using Sirenix.OdinInspector;
using UnityEngine;
using Spine;
using Spine.Unity;
using Event = Spine.Event;


namespace Player.Spine
{
    public class SpinePlayerController : PlayerController
    {
        [BoxGroup("Components")]
        [SerializeField] private SkeletonAnimation m_skeletonAnimation;
        
        [BoxGroup("Animation Deadzone Data")]
        [SerializeField] private float m_animationDeadZone;

        [BoxGroup("Spine Data")]
        [SpineAnimation]
        [SerializeField] private string m_defaultAnimation;
        [BoxGroup("Spine Data")]
        [SpineEvent]
        [SerializeField] private string m_hackEvent = "Hack";
        [SpineAnimation]
        [BoxGroup("Spine Data")]
        [SerializeField] private string m_hackAnimation;
        [SpineAnimation]
        [BoxGroup("Spine Data")]
        [SerializeField] private string m_jumpingAnimation;
        [SpineAnimation]
        [BoxGroup("Spine Data")]
        [SerializeField] private string m_fallingAnimation;
        [SpineAnimation]
        [BoxGroup("Spine Data")]
        [SerializeField] private string m_idleAnimation;
        [SpineAnimation]
        [BoxGroup("Spine Data")]
        [SerializeField] private string m_runAnimation;
        
        [BoxGroup("Spine Debug Data")]
        [ShowInInspector, ReadOnly]
        private PlayerState m_state;
        
        // Start is called before the first frame update
        protected override void Start()
        {
            // base.Start registers with PlayerManager before the idle loop starts and the event
            // handler is attached.
            base.Start();
            m_skeletonAnimation.AnimationState.SetAnimation(0, m_idleAnimation, true);
            
            m_skeletonAnimation.AnimationState.Event += HandleEvent;
        }

        // Update is called once per frame
        protected override void Update()
        {
            base.Update();
            // Returning here keeps the Hacking state and its animation from being replaced by a
            // movement state.
            if (Managers.PlayerManager.GetHacking() || !m_currentlyControlling) return;
            UpdateState();
            
            UpdateDirection();
        }

        private void UpdateState()
        {
            // Vertical motion wins over input. With a dead zone of 0.1, a y velocity of 0.2 gives
            // Jumping even while walking, and 0.05 with input held gives Walking.
            if (m_rigidbody2D.velocity.y > m_animationDeadZone)
            {
                State = PlayerState.Jumping;
            }
            else if (m_rigidbody2D.velocity.y < -m_animationDeadZone)
            {
                State = PlayerState.Falling;
            }
            else if (m_direction != Vector2.zero)
            {
                State = PlayerState.Walking;
            }
            else
            {
                State = PlayerState.Idle;
            }
        }

        private void UpdateDirection()
        {
            // Zero input leaves ScaleX as it was, so the skeleton keeps its last facing.
            if (m_direction.x > 0.0f)
            {
                m_skeletonAnimation.Skeleton.ScaleX = 1f;
            }
            else if (m_direction.x < 0.0f)
            {
                m_skeletonAnimation.Skeleton.ScaleX = -1f;
            }
        }
        
        public PlayerState State
        {
            get => m_state;
            set
            {
                // SetAnimation restarts the clip, so it is called only on a change; otherwise
                // every frame would restart the same animation.
                if (m_state != value) SwapAnimation(value);
                m_state = value;
            }
        }

        void SwapAnimation(PlayerState p_state)
        {
            switch (p_state)
            {
                case PlayerState.Idle:
                    // Idle and run loop, while jump, fall and hack play once.
                    m_skeletonAnimation.AnimationState.SetAnimation(0, m_idleAnimation, true);
                    break;
                case PlayerState.Walking:
                    m_skeletonAnimation.AnimationState.SetAnimation(0, m_runAnimation, true);
                    break;
                case PlayerState.Jumping:
                    m_skeletonAnimation.AnimationState.SetAnimation(0, m_jumpingAnimation, false);
                    break;
                case PlayerState.Falling:
                    m_skeletonAnimation.AnimationState.SetAnimation(0, m_fallingAnimation, false);
                    break;
                case PlayerState.Hacking:
                    Debug.LogWarning("Play hack");
                    m_skeletonAnimation.AnimationState.SetAnimation(0, m_hackAnimation, false);
                    break;
                // None leaves whatever animation is already playing.
                case PlayerState.None:
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(p_state), p_state, null);
            }
        }

        public void SetState(PlayerState p_hacking)
        {
            State = p_hacking;
        }

        void HandleEvent (TrackEntry p_trackEntry, Event p_e) {
            // Spine events with any other name are ignored.
            if (p_e.Data.Name.Equals(m_hackEvent))
            {
                Debug.Log("Firing Event");
                Managers.PlayerManager.SetHacking(false);
            }
        }
    }
}
