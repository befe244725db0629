/*
 * Drives a robot's Spine animation from its controller. Each frame it picks Idle or Moving from
 * the movement direction, flips the skeleton to face it, and switches to Effect on Fire1 while the
 * robot is controlled; setting State plays the matching animation only when the value changes.
 * Idle and Moving queue behind a running effect animation instead of cutting it, and a Spine event
 * named m_eventName sets the state to None so the next update starts a fresh animation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using Spine;
using UnityEngine;

namespace Player.Robots
{
public class RobotSpineAdapter : MonoBehaviour
{
    #region Variables

    [SerializeField] private BaseRobot m_baseRobotController;

    [ShowInInspector] [ReadOnly] private RobotState m_robotState = RobotState.None;
    public RobotState State
    {
        get { return m_robotState; }
        set
        {
            // The new state is stored before the swap, as SwapAnimation plays the stored state.
            if(m_robotState == value) return;
            
            m_robotState = value;
            SwapAnimation();
        }
    }

    [SerializeField] private global::Spine.Unity.SkeletonAnimation m_skeletonAnimation;

    [global::Spine.Unity.SpineAnimation] [SerializeField]
    private string m_idleAnimation;

    [global::Spine.Unity.SpineAnimation] [SerializeField]
    private string m_walkAnimation;

    [global::Spine.Unity.SpineAnimation] [SerializeField]
    private string m_effectAnimation = "";

    [global::Spine.Unity.SpineEvent] [SerializeField]
    private string m_eventName;

    [global::Spine.Unity.SpineSkin] [SerializeField]
    private string m_friendlySkin;
    
    #endregion

    #region Monobehaviour

    private void Start()
    {
        State = RobotState.Idle;

        // Subscribes after the first state is set, so the handler hears events from the animations
        // played from here on.
        m_skeletonAnimation.AnimationState.Event += HandleEvent;
    }

    private void Update()
    {
        // Friendly robots not under control keep their last animation; hostile ones animate from
        // their own movement, and controlled ones also react to Fire1.
        if(m_baseRobotController.Friendly && !m_baseRobotController.CurrentlyControlling) return;
        
        
        UpdateRobotState();
        
        if(m_baseRobotController.CurrentlyControlling)
            TriggerEffect();
    }

    #endregion
    
    #region StateMachine
    
    private void UpdateRobotState()
    {
        if (m_baseRobotController.Direction == Vector2.zero)
            State = RobotState.Idle;

        else
            State = RobotState.Moving;

        // ScaleX is set to minus the x direction, so moving right (x = 1) gives -1 and moving left
        // gives 1; a zero x keeps the last facing.
        if (m_baseRobotController.Direction.x != 0)
            m_skeletonAnimation.skeleton.ScaleX = m_baseRobotController.Direction.x * -1;
    }
    
    private void TriggerEffect()
    {
        // Runs after UpdateRobotState in the same frame, so Effect overrides the Idle or Moving
        // set just before.
        if (Input.GetButtonDown("Fire1") && m_baseRobotController.HasEffect)
            State = RobotState.Effect;
    }
    
    private void SwapAnimation()
    {
        switch (m_robotState)
                {
                    case RobotState.Idle:
                        
                        // While the effect animation is still on track 0, idle is queued after it
                        // with AddAnimation so the effect finishes; otherwise idle replaces the
                        // current animation at once.
                        if (m_baseRobotController.HasEffect && m_skeletonAnimation.AnimationState.GetCurrent(0).Animation.Name.Equals(m_effectAnimation))
                        {
                            Debug.Log("Current Animation Is Effect Adding Animation To Queue");

                            m_skeletonAnimation.AnimationState.AddAnimation(0, m_idleAnimation, true, 0);
                        }
                            
                        else
                        {
                            Debug.Log("Current Animation Is Effect Adding Animation To Queue");

                            m_skeletonAnimation.AnimationState.SetAnimation(0, m_idleAnimation, true);
                            
                        }
                        break;
                    case RobotState.Moving:
                        
                        if (m_baseRobotController.HasEffect && m_skeletonAnimation.AnimationState.GetCurrent(0).Animation.Name.Equals(m_effectAnimation))
                            m_skeletonAnimation.AnimationState.AddAnimation(0, m_walkAnimation, true, 0);
                        else
                            m_skeletonAnimation.AnimationState.SetAnimation(0, m_walkAnimation, true);

                        break;
                    // Effect always cuts in and plays once, without looping.
                    case RobotState.Effect:
                        // PLAY EFFECT ANIMATION
                        m_skeletonAnimation.AnimationState.SetAnimation(0, m_effectAnimation, false);
                        break;

                    // None plays nothing, but being a different value it lets the next Idle or
                    // Moving assignment pass the change check in State.
                    case RobotState.None:
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
    }
    
    #endregion

    #region Spine_Listener

    private void HandleEvent(TrackEntry trackEntry, global::Spine.Event e)
    {
        // Only the configured event name resets the state; other Spine events are ignored.
        if(e.Data.Name == m_eventName)
        {
            Debug.LogWarning("Event Fired");
            State = RobotState.None;
        }
        
    }
    

    #endregion
    
    #region Skin_Swap

    public void SwapToFriendly()
    {
        // Switches the skeleton to the skin named in m_friendlySkin.
        m_skeletonAnimation.Skeleton.SetSkin(m_friendlySkin);
        
    }

    #endregion

}
}
