// Stand-in for the Unity engine: the UI members the game's scripts call.
namespace UnityEngine.UI;

public class Slider : Component { public float value; }

public class Text : Behaviour { public string text; }

public class Image : Component {
	public Color color;
	public RectTransform rectTransform => (RectTransform)transform;
}
