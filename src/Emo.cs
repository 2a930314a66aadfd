/*
 * Attaches an emote sprite to a target and tweens it according to its type. While it is alive it
 * is in the block field's wait list; OnFinish removes it from that list, runs the callback once
 * and destroys it.
 */
using UnityEngine;

public class Emo : MonoBehaviour 
{
	public EMO_TYPE id;
	public System.Action onFinishCallback = null;

	static float offset = 0.2f;
	public static Emo Create(EMO_TYPE id, GameObject target, EMO_ALIGN align = EMO_ALIGN.LEFT)
	{
	    GameObject gobj = (GameObject)Instantiate(Resources.Load("Emo"));
	    gobj.transform.parent = target.transform;
	    // Each align step adds 0.2 to x from a base of 0.5, so an align value of 2 gives x = 0.9.
	    gobj.transform.localPosition = new Vector3((int)align*offset + 0.5f, -0.5f, -0.006f);
	    gobj.GetComponent<Emo>().id = id;
	    return gobj.GetComponent<Emo>();
	}

	Spritemap spritemap;

	void Awake()
	{
		spritemap = GetComponent<Spritemap>();
		spritemap.Initialize(ATLAS_ID.EMOS);
	}

	void Start()
	{
		spritemap.SetFrameNum((int)id);
        BlockField.I.objectsToWait.Add(gameObject);

        if (id == EMO_TYPE.SWEATDROP)
		{
			iTween.MoveBy(gameObject, iTween.Hash("y", -0.7f, "time", 2, "easetype", "easeInOutQuart", "oncomplete", "OnFinish", "oncompletetarget", gameObject));
		} else if (id == EMO_TYPE.HEART)
		{
			iTween.ScaleBy(gameObject, iTween.Hash("x", 3.0f, "y", 3, "time", 1, "easetype", "easeOutQuart", "oncomplete", "OnFinish", "oncompletetarget", gameObject));
		}
	}

	public void OnFinish()
	{
        BlockField.I.objectsToWait.Remove(gameObject);
        if (onFinishCallback != null){
			// The callback is cleared before the call, so a repeated OnFinish, even one made from
			// inside the callback, cannot run it twice.
			var cb = onFinishCallback;
			onFinishCallback = null;
			cb();
		}
		Destroy(gameObject);
	}
}
