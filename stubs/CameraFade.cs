// A small replacement for CameraFade, written from this game's calls: a full-screen colour fades in
// (the scene appears: alpha 1 to 0) or out (to the colour: alpha 0 to 1) over "time" seconds of game
// time after "delay", then onFinish is called once. Nothing is drawn; the colour is kept in a field.
// One fade runs at a time, on an object created on demand and kept across scene loads; a new fade
// replaces the running one.
using UnityEngine;
using System;

public class CameraFade : MonoBehaviour {
	
	static CameraFade instance;
	
	Color colour;
	float from, to, time, delay, elapsed;
	Action onFinish;
	bool running;
	
	public static void StartAlphaFade (Color colour, bool isFadeIn, float time, float delay = 0f, Action onFinish = null) {
		if (instance == null) {
			GameObject go = new GameObject("CameraFade");
			DontDestroyOnLoad(go);
			instance = go.AddComponent<CameraFade>();
		}
		instance.from = isFadeIn ? 1f : 0f;
		instance.to = isFadeIn ? 0f : 1f;
		instance.colour = colour;
		instance.colour.a = instance.from;
		instance.time = time;
		instance.delay = delay;
		instance.elapsed = 0f;
		instance.onFinish = onFinish;
		instance.running = true;
	}
	
	void Update () {
		if (!running) {
			return;
		}
		elapsed += Time.deltaTime;
		if (elapsed < delay) {
			return;
		}
		float p = time > 0 ? Mathf.Min((elapsed - delay) / time, 1f) : 1f;
		colour.a = p >= 1f ? to : from + (to - from) * p;
		if (p >= 1f) {
			running = false;
			Action done = onFinish;
			onFinish = null;
			if (done != null) {
				done();
			}
		}
	}
}
