/*
 * An interface that declares no members.
 */
namespace Framework
{
    public interface IModel
    {
    }
}
