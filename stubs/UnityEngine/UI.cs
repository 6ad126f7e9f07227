// Stand-in for Unity's UI package and its ads service: not Unity, only the members the game's
// scripts call. The ad service shows nothing; it says that an ad was shown.
namespace UnityEngine.UI {
	public class Text : Component {
		public string text = "";
	}

	public class Image : Component {
		public Color color = Color.white;
	}

	public class Button : Component {
		public Image image => GetComponent<Image>();
	}
}

namespace UnityEngine.Advertisements {
	public static class Advertisement {
		public static void Show() {
			Debug.Log("(ad stand-in) an ad was shown");
		}
	}
}
