using UnityEngine;
using System.Collections;

public class Countdown : MonoBehaviour {

	public static Countdown I;
	
	private int START_TIME = 60;
	private float TRANS = 0.5f;
	public bool hold = false;
	
	private int time;
	private bool active;
	private GUIText textfield;
	
	
	public void Show () {
		time = START_TIME;
		textfield.text = time.ToString();
		SetAlpha(1.0f);
		// The coroutine's first pass runs right away, so the text goes from 60 straight to 59 and
		// then drops by one each second down to 0.
		StartCoroutine("UpdateTime");
	}
	
	public void Hide() {
		SetAlpha(0.0f);
		StopCoroutine("UpdateTime");
		Stop();
	}
	
	public void StopCountdown() {
		Stop();
	}
	
	private void Stop() {
		active = false;
		time = 0;
	}
	
	private void Awake () {
		I = this;
	}
	
	private void Start () {
		textfield = GetComponent<GUIText>();
		textfield.text = "00";
		SetAlpha(0.0f);
	}
	
	private IEnumerator UpdateTime() {
		active = true;
		while (true) {
			if (--time >= 0) {
				textfield.text = time.ToString();
			} else {
				// The pass after 0 takes time to -1. Deactivating the object stops every coroutine
				// on it, including this one.
				Hide();
				gameObject.SetActive(false);
				gameObject.SetActive(true);
			}
			yield return new WaitForSeconds (1);
		}
	}
	
	private void SetAlpha(float a) {
		Color color = textfield.material.color;
		color.a = a;
		textfield.material.color = color;
	}
}
