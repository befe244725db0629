// Stand-in for ProCamera2D (namespace Com.LuisPedroFonseca.ProCamera2D). It is not ProCamera2D:
// the camera keeps its targets and moves nothing; the pointer influence is a behaviour that can be
// turned off and on.
using System.Collections.Generic;
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
    public class CameraTarget
    {
        public Transform TargetTransform;
    }

    public class ProCamera2D : MonoBehaviour
    {
        public List<CameraTarget> CameraTargets = new List<CameraTarget>();
    }

    public class ProCamera2DPointerInfluence : MonoBehaviour
    {
    }
}
