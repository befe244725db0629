// Stand-in for the Spine runtime's Unity component (namespace Spine.Unity). It is not Spine: the
// component holds the scene's placeholder skeleton data and starting animation, and advances its
// animation state each frame.
using System;
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonAnimation : MonoBehaviour
    {
        public SkeletonData skeletonData;

        public string AnimationName;

        public AnimationState AnimationState { get; private set; }

        public Skeleton skeleton { get; private set; }

        public Skeleton Skeleton => skeleton;

        private void Awake()
        {
            skeleton = new Skeleton(skeletonData);
            AnimationState = new AnimationState(skeletonData);
            AnimationState.SetAnimation(0, AnimationName, true);
        }

        private void Update()
        {
            AnimationState.Update(Time.deltaTime);
        }
    }

    public sealed class SpineAnimation : Attribute
    {
    }

    public sealed class SpineEvent : Attribute
    {
    }

    public sealed class SpineSkin : Attribute
    {
    }
}
