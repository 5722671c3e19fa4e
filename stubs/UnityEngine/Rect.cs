// Stand-in for UnityEngine's Rect (engine not available here).
namespace UnityEngine
{
	public struct Rect
	{
		public float x { get; set; }
		public float y { get; set; }
		public float width { get; set; }
		public float height { get; set; }

		public Rect(float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}

		public Vector2 min
		{
			get => new Vector2(x, y);
			set
			{
				width += x - value.x;
				height += y - value.y;
				x = value.x;
				y = value.y;
			}
		}

		public Vector2 max
		{
			get => new Vector2(x + width, y + height);
			set
			{
				width = value.x - x;
				height = value.y - y;
			}
		}

		public override string ToString() => $"(x:{x:F2}, y:{y:F2}, width:{width:F2}, height:{height:F2})";
	}
}
