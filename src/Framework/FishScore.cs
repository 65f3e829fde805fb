/*
 * Five fish score grades, declared from Rainbow down to Plain.
 */
namespace Framework
{
    public enum FishScore
    {
        Rainbow,
        Gold,
        Silver,
        Bronze,
        Plain
    }
}
