/*
 * Lists the three robot kinds the level builds: Jammer, Drone, Robot.
 */
namespace Player.Robots
{
    public enum RobotType
    {
        Jammer,
        Drone,
        Robot
    }
}
