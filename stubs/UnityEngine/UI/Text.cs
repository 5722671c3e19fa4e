// Stand-in for UnityEngine.UI's Text (UI renderer not available here: it only holds its text and font).
namespace UnityEngine.UI
{
	public class Text : MonoBehaviour
	{
		[SerializeField] private string _text = "";
		[SerializeField] private Font _font;

		public string text
		{
			get => _text;
			set => _text = value ?? "";
		}

		public Font font
		{
			get => _font;
			set => _font = value;
		}
	}
}
