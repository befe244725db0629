/*
 * Draws a two-point line from this object to the player's position plus PlayerManager.TrailOffset,
 * and refreshes both ends every frame. UpdateAlpha fades the line by changing the alpha of its
 * colours.
 */
using UnityEngine;

namespace Player
{
    public class RobotLink : MonoBehaviour
    {
        [SerializeField] private LineRenderer m_lineRenderer;

        private Vector3[] m_points;
        
        void Awake()
        {
            // The array is allocated once here and overwritten in every Update.
            m_points = new []{new Vector3(), new Vector3()};
            m_lineRenderer.material = new Material(Shader.Find("Sprites/Default"));
        }

        void Start()
        {
            
        }

        // Update is called once per frame
        void Update()
        {
            m_points[0] = gameObject.transform.position;
            m_points[1] = Managers.PlayerManager.GetPlayerPosition() + Managers.PlayerManager.TrailOffset;
            m_lineRenderer.SetPositions (m_points);
        }

        public void UpdateAlpha(float p_alpha)
        {
            // Both ends get the start colour's RGB with the new alpha, so a different end colour
            // is replaced.
            Color color = m_lineRenderer.startColor;
            color.a = p_alpha;
            m_lineRenderer.startColor = color;
            m_lineRenderer.endColor = color;
            Gradient gradient = m_lineRenderer.colorGradient;
            var alphaKeys = new []
            {
                new GradientAlphaKey(p_alpha, 0.0f), new GradientAlphaKey(p_alpha, 0.0f)
            };
            gradient.alphaKeys = alphaKeys;
            m_lineRenderer.colorGradient.alphaKeys = alphaKeys;
            

        }
    }
}
