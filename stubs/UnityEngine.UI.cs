// Stand-in for the Unity engine's UI (namespace UnityEngine.UI): only the members that the scripts in src/ call.
namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text;
	}

	public class Image : Behaviour
	{
		public Color color;
	}
}
