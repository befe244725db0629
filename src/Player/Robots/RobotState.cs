/*
 * Lists the four robot states: Idle, Moving, Effect and None.
 */
namespace Player.Robots
{
    public enum RobotState
    {
        Idle,
        Moving,
        Effect,
        None
    }
}
