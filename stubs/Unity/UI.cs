// Stand-in for Unity's UI (UnityEngine.UI) and events (UnityEngine.Events): the members the game's
// scripts and scenes use. Nothing is drawn; a Button is pressed by the player's click command.
using System.Collections.Generic;

namespace UnityEngine.UI {

	public class Graphic : MonoBehaviour {
		public Color color = new Color(1, 1, 1, 1);
	}

	public class Text : Graphic {
		public string text = "";
	}

	public class Image : Graphic {
		public Sprite sprite;
	}

	public class Button : MonoBehaviour {
		public bool interactable = true;
		public Events.UnityEvent onClick = new Events.UnityEvent();
	}
}

namespace UnityEngine.Events {

	public delegate void UnityAction();

	public class UnityEvent {
		private readonly List<UnityAction> listeners = new List<UnityAction>();

		public void AddListener(UnityAction call) {
			listeners.Add(call);
		}

		public void Invoke() {
			foreach (UnityAction call in listeners.ToArray()) {
				call();
			}
		}
	}
}
