// Stand-in for UnityEngine's Camera (renderer not available here: nothing is drawn, screen equals world).
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		private static Camera _main;

		public static Camera main
		{
			get
			{
				if (_main == null)
				{
					_main = new GameObject("Camera").AddComponent<Camera>();
				}
				return _main;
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
