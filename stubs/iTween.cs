// A small replacement for the iTween tweening library, written from this game's calls.
// Each tween is an iTween component added to its target, so it runs in the frame loop, dies with the
// object and pauses while it is inactive. Over "time" seconds of game time after "delay" it eases the
// target's position, rotation or scale (or a value, ValueTo) with "easetype", then sends "oncomplete"
// once (with "oncompleteparams") to "oncompletetarget", else to the target. Keys ignore case.
using UnityEngine;
using System;
using System.Collections;

public class iTween : MonoBehaviour {
	
	public enum EaseType { linear, easeInQuad, easeOutQuad, easeInOutQuad, easeOutQuart, easeInOutQuart, easeOutBack }
	
	enum TYPE { MOVE_TO, MOVE_BY, ROTATE_TO, SCALE_TO, SCALE_BY, VALUE_TO }
	
	TYPE type;
	Hashtable args;
	float time, delay, elapsed;
	EaseType easeType;
	bool isLocal, started, finished;
	Vector3 from, to;
	
	public static Hashtable Hash (params object[] args) {
		Hashtable hash = new Hashtable();
		for (int i = 0; i < args.Length; i += 2) {
			hash[args[i]] = args[i + 1];
		}
		return hash;
	}
	
	public static void MoveTo (GameObject target, Hashtable args) { Launch(target, args, TYPE.MOVE_TO); }
	public static void MoveBy (GameObject target, Hashtable args) { Launch(target, args, TYPE.MOVE_BY); }
	public static void MoveBy (GameObject target, Vector3 amount, float time) { Launch(target, Hash("amount", amount, "time", time), TYPE.MOVE_BY); }
	public static void RotateTo (GameObject target, Hashtable args) { Launch(target, args, TYPE.ROTATE_TO); }
	public static void ScaleTo (GameObject target, Hashtable args) { Launch(target, args, TYPE.SCALE_TO); }
	public static void ScaleBy (GameObject target, Hashtable args) { Launch(target, args, TYPE.SCALE_BY); }
	public static void ValueTo (GameObject target, Hashtable args) { Launch(target, args, TYPE.VALUE_TO); }
	
	/// <summary>
	/// Ends the tweens running on target without their callbacks.
	/// </summary>
	public static void Stop (GameObject target) {
		foreach (iTween tween in target.GetComponents<iTween>()) {
			tween.finished = true;
			Destroy(tween);
		}
	}
	
	static void Launch (GameObject target, Hashtable args, TYPE type) {
		Hashtable a = new Hashtable();
		foreach (DictionaryEntry entry in args) {
			a[((string)entry.Key).ToLower()] = entry.Value;
		}
		iTween tween = target.AddComponent<iTween>();
		tween.type = type;
		tween.args = a;
		tween.time = ToFloat(a["time"]);
		tween.delay = ToFloat(a["delay"]);
		tween.isLocal = true.Equals(a["islocal"]);
		if (a["easetype"] is EaseType) {
			tween.easeType = (EaseType)a["easetype"];
		} else if (a["easetype"] != null) {
			tween.easeType = (EaseType)Enum.Parse(typeof(EaseType), (string)a["easetype"]);
		} else {
			tween.easeType = EaseType.easeOutQuad;
		}
	}
	
	void Update () {
		// A copy made by Instantiate carries no tween.
		if (finished || args == null) {
			return;
		}
		elapsed += Time.deltaTime;
		if (elapsed < delay) {
			return;
		}
		if (!started) {
			started = true;
			Begin();
		}
		float p = time > 0 ? Mathf.Min((elapsed - delay) / time, 1f) : 1f;
		Apply(p);
		if (p >= 1f) {
			finished = true;
			Destroy(this);
			if (args["oncomplete"] != null) {
				GameObject receiver = args["oncompletetarget"] != null ? (GameObject)args["oncompletetarget"] : gameObject;
				if (args.Contains("oncompleteparams")) {
					receiver.SendMessage((string)args["oncomplete"], args["oncompleteparams"], SendMessageOptions.DontRequireReceiver);
				} else {
					receiver.SendMessage((string)args["oncomplete"], SendMessageOptions.DontRequireReceiver);
				}
			}
		}
	}
	
	/// <summary>
	/// Takes the start from the target when the delay is over; the axes no key names keep their value.
	/// </summary>
	void Begin () {
		if (type == TYPE.VALUE_TO) {
			from.x = ToFloat(args["from"]);
			to.x = ToFloat(args["to"]);
			return;
		}
		from = Get();
		Vector3 v = type == TYPE.MOVE_BY ? Vector3.zero : type == TYPE.SCALE_BY ? Vector3.one : from;
		if (args["position"] != null) v = (Vector3)args["position"];
		if (args["amount"] != null) v = (Vector3)args["amount"];
		if (args["x"] != null) v.x = ToFloat(args["x"]);
		if (args["y"] != null) v.y = ToFloat(args["y"]);
		if (args["z"] != null) v.z = ToFloat(args["z"]);
		switch (type) {
		case TYPE.MOVE_BY:
			to = from + v;
			break;
		case TYPE.SCALE_BY:
			to = new Vector3(from.x * v.x, from.y * v.y, from.z * v.z);
			break;
		case TYPE.ROTATE_TO:
			// The shorter way round.
			to = new Vector3(from.x + Turn(from.x, v.x), from.y + Turn(from.y, v.y), from.z + Turn(from.z, v.z));
			break;
		default:
			to = v;
			break;
		}
	}
	
	/// <summary>
	/// Sets the eased value at p (0..1); at 1 the end value exactly. Only the axes that change are written,
	/// so tweens on other axes of the same object don't fight.
	/// </summary>
	void Apply (float p) {
		float e = Ease(easeType, p);
		if (type == TYPE.VALUE_TO) {
			float value = p >= 1f ? to.x : from.x + (to.x - from.x) * e;
			if (args["onupdate"] != null) {
				gameObject.SendMessage((string)args["onupdate"], value, SendMessageOptions.DontRequireReceiver);
			}
			return;
		}
		Vector3 v = Get();
		if (from.x != to.x) v.x = p >= 1f ? to.x : from.x + (to.x - from.x) * e;
		if (from.y != to.y) v.y = p >= 1f ? to.y : from.y + (to.y - from.y) * e;
		if (from.z != to.z) v.z = p >= 1f ? to.z : from.z + (to.z - from.z) * e;
		switch (type) {
		case TYPE.ROTATE_TO:
			if (isLocal) transform.localRotation = Quaternion.Euler(v); else transform.rotation = Quaternion.Euler(v);
			break;
		case TYPE.SCALE_TO:
		case TYPE.SCALE_BY:
			transform.localScale = v;
			break;
		default:
			if (isLocal) transform.localPosition = v; else transform.position = v;
			break;
		}
	}
	
	Vector3 Get () {
		switch (type) {
		case TYPE.ROTATE_TO:
			return (isLocal ? transform.localRotation : transform.rotation).eulerAngles;
		case TYPE.SCALE_TO:
		case TYPE.SCALE_BY:
			return transform.localScale;
		default:
			return isLocal ? transform.localPosition : transform.position;
		}
	}
	
	static float Turn (float a, float b) {
		float d = (b - a) % 360f;
		if (d > 180f) d -= 360f;
		if (d < -180f) d += 360f;
		return d;
	}
	
	static float Ease (EaseType easeType, float p) {
		float q = 1f - p;
		switch (easeType) {
		case EaseType.easeInQuad:
			return p * p;
		case EaseType.easeOutQuad:
			return 1f - q * q;
		case EaseType.easeInOutQuad:
			return p < 0.5f ? 2f * p * p : 1f - 2f * q * q;
		case EaseType.easeOutQuart:
			return 1f - q * q * q * q;
		case EaseType.easeInOutQuart:
			return p < 0.5f ? 8f * p * p * p * p : 1f - 8f * q * q * q * q;
		case EaseType.easeOutBack:
			// Overshoots by about a tenth before settling.
			return 1f + q * q * (1.70158f - 2.70158f * q);
		default:
			return p;
		}
	}
	
	static float ToFloat (object o) {
		return Convert.ToSingle(o);
	}
}
