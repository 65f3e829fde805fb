/*
 * Five fishing states, from Waiting (0) to SlackingOff (4).
 */
namespace Framework
{
    public enum FishingState
    {
        Waiting,
        Throwing,
        Lifting,
        Successing,
        SlackingOff
    }
}
