/*
 * Slides a phone panel between its starting local y and an offset position, and fills its robot
 * buttons from a data list. Pointer enter and exit set the hover flag and UiManager.OnPhoneUi.
 * When m_ease is on, EaseUi moves the panel toward the offset position while hovered and back
 * otherwise. Disconnect returns control to the player and plays the disconnect cue through
 * UiManager.
 */
using System.Collections.Generic;
using Player.Robots;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Player.UI
{
    public class PhoneUiController : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        [SerializeField] private bool m_ease = false;
        [SerializeField] private List<RobotSelectionDisplay> m_buttonControllers;
        [ShowInInspector, ReadOnly] private float m_defaultY;
        [ShowInInspector, ReadOnly] private float m_destinationY;
        [SerializeField] private float m_easeSpeed;
        [SerializeField] private float m_destinationYOffset;
        [SerializeField] private float m_marginOfError;

        private bool m_startLerp = false;
        
        void Awake()
        {
            m_defaultY = transform.localPosition.y;
            // Both targets are fixed once from the Awake position; for example, a start y of 0 and
            // an offset of 200 give a destination of 200.
            m_destinationY = m_defaultY + m_destinationYOffset;
        }

        // Start is called before the first frame update
        void Start()
        {
            
        }

        // Update is called once per frame
        void Update()
        {
            if (m_ease) EaseUi();
        }
        public void OnPointerEnter(PointerEventData p_eventData)
        {
            m_startLerp = true;
            Managers.UiManager.OnPhoneUi = true;
        }

        public void OnPointerExit(PointerEventData p_eventData)
        {
            m_startLerp = false;
            Managers.UiManager.OnPhoneUi = false;
        }

        private void EaseUi()
        {   
            var distanceY = Mathf.Abs(transform.localPosition.y - m_destinationY);
            var distanceCurrent = Mathf.Abs(transform.localPosition.y - m_defaultY);
            // Lerp with t = deltaTime * m_easeSpeed closes a fraction of the remaining gap each
            // frame. At speed 10 and 0.016 s it covers 16%, so the panel slows as it nears the
            // target and stops once within m_marginOfError.
            if (m_startLerp && distanceY > m_marginOfError)
            {
                // The two-argument Vector3 sets local z to 0.
                transform.localPosition =
                    new Vector3(transform.localPosition.x,
                        Mathf.Lerp(transform.localPosition.y , m_destinationY, Time.deltaTime * m_easeSpeed));
            }
            else if (distanceCurrent > m_marginOfError)
            {
                transform.localPosition =
                    new Vector3(transform.localPosition.x,
                        Mathf.Lerp(transform.localPosition.y , m_defaultY, Time.deltaTime * m_easeSpeed));
                
            }
        }

        public void UpdateUi(List<RobotUiData> p_dataList)
        {
            // Buttons past the end of the list get null, which hides them. For example, four
            // buttons and two entries fill two and hide two, and entries beyond the button count
            // are not shown.
            for (int i = 0; i < m_buttonControllers.Count; i++)
            {
                if (i < p_dataList.Count)
                {
                    m_buttonControllers[i].UpdateButton(p_dataList[i]);
                }
                else
                {
                    m_buttonControllers[i].UpdateButton(null);
                }
            }
        }

        public void Disconnect()
        {
            Managers.PlayerManager.ResetToPlayerControl();
            Managers.UiManager.PlayDisconnect();
        }
    }
}
