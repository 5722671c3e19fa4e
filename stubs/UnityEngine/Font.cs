// Stand-in for UnityEngine's Font (renderer not available here: a blank placeholder with a name).
namespace UnityEngine
{
	public class Font : Object
	{
	}
}
