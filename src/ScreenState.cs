/*
 * Lists the stages a screen moves through: transitioning on, active, transitioning off, hidden.
 */
namespace Goblin_Stomp
{
    public enum ScreenState
    {
        TransitionOn,
        Active,
        TransitionOff,
        Hidden,
    }
}
