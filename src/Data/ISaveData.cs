/*
 * Empty marker interface; implementing it adds no members or behavior.
 */
namespace Framework
{
    public interface ISaveData
    {
    }
}
