/*
 * Shows a naming panel for a robot and, on save, stores the typed name and hands control to that
 * robot. Activate records the robot and its type and shows the panel. SaveName writes the name to
 * NameManager under that type and sets that robot class's named flag. It then adds the robot to
 * PlayerManager's list and makes it the controlled entity. Pointer enter and exit set UiManager's
 * on-UI flag, which pauses entity input while the pointer is over the panel.
 */
using System;
using Player.Robots;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Player.UI
{
    public class NamingUiController : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        [SerializeField] private TMP_InputField m_input;
        [SerializeField] private RobotType m_type;
        
        BaseRobot m_baseRobot;
        
        // Start is called before the first frame update
        void Start()
        {
            
        }

        // Update is called once per frame
        void Update()
        {
            
        }

        public void Activate(RobotType p_type, BaseRobot p_baseRobot)
        {
            m_type = p_type;
            m_baseRobot = p_baseRobot;
            gameObject.SetActive(true);
        }

        public void SaveName()
        {
            // An unlisted type throws before anything is stored or changed.
            switch (m_type)
            {
                case RobotType.Jammer:
                    Managers.NameManager.SetJammerName(m_input.text);
                    JammerRobot.SetNamed(true);
                    break;
                case RobotType.Drone:
                    Managers.NameManager.SetDroneName(m_input.text);
                    MagneticDroneController.SetNamed(true);
                    break;
                case RobotType.Robot:
                    Managers.NameManager.SetRobotName(m_input.text);
                    Robots.Turret.SetNamed(true);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            Managers.PlayerManager.AddControlledEntityToList(m_baseRobot);
            Managers.PlayerManager.UpdateControlledEntity(m_baseRobot);
            // Clearing the field and the on-UI flag before hiding lets the next Activate start
            // empty and lets entity input resume.
            m_input.text = "";
            Managers.UiManager.UpdateOnUi(false);
            gameObject.SetActive(false);
        }

        public void OnPointerEnter(PointerEventData p_eventData)
        {
            Managers.UiManager.UpdateOnUi(true);
        }

        public void OnPointerExit(PointerEventData p_eventData)
        {
            Managers.UiManager.UpdateOnUi(false);
        }

        public void Cancel()
        {
            // Hides the panel without storing a name or changing the controlled entity.
            Managers.UiManager.UpdateOnUi(false);
            gameObject.SetActive(false);
        }
    }
}
