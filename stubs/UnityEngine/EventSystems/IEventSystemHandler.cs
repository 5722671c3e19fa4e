// Stand-in for UnityEngine.EventSystems (UI event system not available here; the game only imports the namespace).
namespace UnityEngine.EventSystems
{
	public interface IEventSystemHandler
	{
	}
}
