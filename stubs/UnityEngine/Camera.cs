// Stand-in for UnityEngine's Camera (renderer not available here: nothing is drawn, screen equals world).
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		private static Camera _current;

		public static Camera current
		{
			get
			{
				if (_current == null)
				{
					_current = new GameObject("Camera").AddComponent<Camera>();
				}
				return _current;
			}
		}

		public RenderTexture targetTexture { get; set; }

		public void Render()
		{
			// Nothing to draw: the target keeps its blank content.
		}

		public Vector3 WorldToScreenPoint(Vector3 position) => position;
	}
}
