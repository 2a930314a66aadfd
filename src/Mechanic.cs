/*
 * Adds tools and gripper decorations to the character's body at fixed offsets and plays a gripper
 * animation. At 0.3 s per step, its 20 steps hold frame 42 for ten steps, then cycle through 43 to
 * 45 and back, taking 6 s per pass. PlayAniGripper replays it on demand.
 */
using UnityEngine;

public class Mechanic:MonoBehaviour
{
	public Block b;
	public Gunchar g;

	int GRIPPER_FRAME=42;
	
	GunDeco tools;
	GunDeco gripper;
	
	int ANI_GRIPPER;

	public void PlayAniGripper()
	{
		gripper.s.Play(ANI_GRIPPER);
	}

	void Awake()
	{
		b=GetComponent<Block>();
		g=GetComponent<Gunchar>();
	}
	
	void Start()
	{
		tools=GunDeco.Create(g.body.gameObject);
		tools.Init(g.GetAtlas(ATLAS_ID.MECHANIC),41);
		tools.transform.localPosition=new Vector3(-0.3153534f,0.3761902f,0.001f);
		
		gripper=GunDeco.Create(g.body.gameObject);
		gripper.Init(g.GetAtlas(ATLAS_ID.MECHANIC),GRIPPER_FRAME);
		gripper.transform.localPosition=new Vector3(0.1972828f,0.3761902f,0.001f);
		
		int id=GRIPPER_FRAME;
		ANI_GRIPPER=gripper.s.AddAnim(new int[] {id,id,id,id,id,id,id,id,id,id,id+1,id+2,id+2,id+3,id+2,id+3,id+2,id+2,id+1,id},0.3f,true);
		gripper.s.Play(ANI_GRIPPER);
	}
}
