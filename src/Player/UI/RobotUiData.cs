/*
 * Pairs a display name with a robot for a selection button. The copy constructor takes the other
 * instance's name and robot reference, and the update methods rename or repoint an entry in place.
 */
using Player.Robots;

namespace Player.UI
{
    public class RobotUiData
    {
        private string m_name;
        private BaseRobot m_baseRobot;

        public RobotUiData(string p_name, BaseRobot p_baseRobot)
        {
            m_name = p_name;
            m_baseRobot = p_baseRobot;
        }
        
        public RobotUiData(RobotUiData p_data)
        {
            m_name = p_data.Name;
            m_baseRobot = p_data.BaseRobot;
        }

        public void UpdateName(string p_name)
        {
            m_name = p_name;
        }

        public void UpdateBaseRobot(BaseRobot p_baseRobot)
        {
            m_baseRobot = p_baseRobot;
        }

        public string Name => m_name;

        public BaseRobot BaseRobot => m_baseRobot;
    }
}
