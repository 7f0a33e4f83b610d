// Small working replacement for iTween (a tweening library), written from the game's calls:
// ValueTo sends each frame's value to the target's onupdate method, MoveTo moves position.x, and
// oncomplete follows the last value. Each tween is a component of its target.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour {

	public enum EaseType { linear, easeInQuad, easeOutQuad, easeInOutQuad, easeInCubic, easeInOutCubic }

	private Hashtable args;
	private bool move;
	private float startTime;
	private float from;
	private float to;

	public static Hashtable Hash(params object[] args) {
		Hashtable hash = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) {
			hash[args[i]] = args[i + 1];
		}
		return hash;
	}

	public static void ValueTo(GameObject target, Hashtable args) {
		Add(target, args, false);
	}

	public static void MoveTo(GameObject target, Hashtable args) {
		Add(target, args, true);
	}

	private static void Add(GameObject target, Hashtable args, bool move) {
		iTween tween = target.AddComponent<iTween>();
		tween.args = args;
		tween.move = move;
		tween.startTime = Time.time + Number(args, "delay", 0f);
		// MoveTo starts from where the object is once its delay has run.
		tween.from = move ? float.NaN : Number(args, "from", 0f);
		tween.to = Number(args, move ? "x" : "to", 0f);
	}

	private static float Number(Hashtable args, string key, float fallback) {
		return args.ContainsKey(key) ? Convert.ToSingle(args[key]) : fallback;
	}

	void Update() {
		if (Time.time < startTime) {
			return;
		}
		if (float.IsNaN(from)) {
			from = transform.position.x;
		}
		float time = Number(args, "time", 1f);
		float t = time <= 0 ? 1 : Math.Min(1, (Time.time - startTime) / time);
		float value = from + (to - from) * Ease(args.ContainsKey("easetype") ? (EaseType)args["easetype"] : EaseType.linear, t);
		if (move) {
			transform.position = new Vector3(value, transform.position.y, transform.position.z);
		} else if (args.ContainsKey("onupdate")) {
			gameObject.SendMessage((string)args["onupdate"], value);
		}
		if (t >= 1) {
			Destroy(this);
			if (args.ContainsKey("oncomplete")) {
				(args["oncompletetarget"] as GameObject ?? gameObject).SendMessage((string)args["oncomplete"]);
			}
		}
	}

	private static float Ease(EaseType ease, float t) {
		switch (ease) {
		case EaseType.easeInQuad:
			return t * t;
		case EaseType.easeOutQuad:
			return t * (2 - t);
		case EaseType.easeInOutQuad:
			return t < 0.5f ? 2 * t * t : 1 - 2 * (1 - t) * (1 - t);
		case EaseType.easeInCubic:
			return t * t * t;
		case EaseType.easeInOutCubic:
			return t < 0.5f ? 4 * t * t * t : 1 - 4 * (1 - t) * (1 - t) * (1 - t);
		default:
			return t;
		}
	}
}
