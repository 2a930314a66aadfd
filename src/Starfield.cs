/*
 * Makes the material's _Color white but keeps its alpha; setAlpha then changes only that alpha.
 */
using UnityEngine;

public class Starfield : MonoBehaviour {
	
	public static Starfield INSTANCE;
	private Color color;
	
	void Awake(){
		INSTANCE = this;
	}
	
	// Use this for initialization
	void Start () {
		color = renderer.material.GetColor( "_Color" );
		float a = color.a;
		color = SpriteUtils.HexToColor("ffffff",1.0f);
		color.a = a;
		renderer.material.SetColor( "_Color", color );
	}
	
	public void setAlpha( float a ){
		color.a = a;
		renderer.material.SetColor( "_Color", color );
	}
	
}
