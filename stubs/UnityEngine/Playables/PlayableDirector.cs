// Stand-in for UnityEngine.Playables.PlayableDirector (Unity engine): the timeline player; the game only holds one in a field.
namespace UnityEngine.Playables
{
    public class PlayableDirector : Behaviour
    {
    }
}
