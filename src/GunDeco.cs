/*
 * Spawns a decoration sprite as a child of a body object; callers use Create, then Init to pick
 * its atlas and frame.
 */
using UnityEngine;

public class GunDeco : MonoBehaviour
{
	public Spritemap s;
	
	public static GunDeco Create(GameObject body)
	{
		GameObject gunDecoObj = (GameObject)Instantiate(Resources.Load("GunDeco"));
		gunDecoObj.transform.parent = body.transform;
		// A small local z offset keeps its depth apart from the body's own sprite.
		gunDecoObj.transform.localPosition = new Vector3(0, 0, -0.0002f);
		
		return gunDecoObj.GetComponent<GunDeco>();
	}
	
	void Awake()
	{
		s = GetComponent<Spritemap>();
	}
	
	void Start()
	{
	}
	
	/// <summary>
	/// Relies on s, which Awake sets.
	/// </summary>
	public void Init(Atlas a, int frame)
	{
		s.Initialize(a);
		s.SetFrameNum(frame);
	}
}
