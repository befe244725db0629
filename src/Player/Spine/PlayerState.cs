/*
 * Lists the player's six states, from Idle to Hacking, plus None.
 */
namespace Player.Spine
{
    public enum PlayerState
    {
        Idle,
        Walking,
        Jumping,
        Falling,
        Hacking,
        None
    }
}
