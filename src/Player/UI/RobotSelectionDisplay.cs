using System;
using TMPro;
using UnityEngine;

namespace Player.UI
{
    /// <summary>
    /// One phone button showing a robot's name with id and its rounded distance, coloured by range.
    /// </summary>
    public class RobotSelectionDisplay : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI name;
        [SerializeField] private TextMeshProUGUI distance;

        private RobotUiData m_robotData;

        public void UpdateName(string p_name)
        {
            name.text = p_name;
        }

        public void UpdateDistance(float p_distance)
        {
            distance.text = p_distance.ToString();
        }
        
        // Start is called before the first frame update
        void Start()
        {
            
        }

        // Update is called once per frame
        void Update()
        {
            UpdateColor();
        }

        public void UpdateButton(RobotUiData p_data)
        {
            if (p_data == null)
            {
                // Hidden buttons keep their previous data; Update does not run on inactive
                // objects, so UpdateColor is not reached.
                gameObject.SetActive(false);
                return;
            }

            m_robotData = p_data;
            name.text = $"{p_data.Name} {p_data.BaseRobot.Id}";
            // Rounded to whole units; e.g. 12.6 shows as 13.
            distance.text = Math.Round(p_data.BaseRobot.TrueDistanceToPlayer,0).ToString();

            gameObject.SetActive(true);
        }

        void UpdateColor()
        {
            // Blue at the robot, red at MaximumDistance; e.g. 5 of 10 gives the midpoint colour,
            // and values past 1 are clamped by Color.Lerp. A button with no data keeps its colour.
            if (m_robotData == null) return;
            float t = m_robotData.BaseRobot.TrueDistanceToPlayer / m_robotData.BaseRobot.MaximumDistance;
            distance.color = Color.Lerp(Color.blue, Color.red, t);
        }

        public void UpdateCurrentRobot()
        {
            if (m_robotData == null) return;
            Managers.PlayerManager.UpdateControlledEntity(m_robotData.BaseRobot);
            Managers.UiManager.PlayConnectSound();
        }
    }
}
