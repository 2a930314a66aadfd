/*
 * Helpers for block objects: one tints every vertex of a mesh a single color, the other picks a
 * random empty grid cell next to a position.
 */
using UnityEngine;

public class BlockUtils : MonoBehaviour {

	public static void Colorize(GameObject go, Color c) {
		// Reading MeshFilter.mesh gives this object its own mesh instance, so the tint applies to
		// this object only.
		Mesh mesh = go.GetComponent<MeshFilter>().mesh;
        Vector3[] vertices = mesh.vertices;
        Color[] colors = new Color[vertices.Length];
		for(int i=0; i<vertices.Length; i++) {
			colors[i] = c;	
		}
		mesh.colors = colors;	
	}
	
	
	public static Vector2 GetFreeRandomPos(Vector2 startPos) {
		bool searching = true;
		int[,] steps = new int[,] { {0, -1}, {0, 1}, {-1, 0}, {1, 0}};
		
		// There are four neighbour offsets, and a random one is drawn on each pass, so the same
		// neighbour can be tried more than once.
		int idx = Random.Range(0, steps.GetLength(0));
		
		Vector2 target = new Vector2(startPos.x+steps[idx, 0], startPos.y+steps[idx, 1]);
		int tries = 20;
		
		while(searching) {
			if(BlockField.IsInViewXY((int) target.x, (int) target.y) && BlockLevel.GetCell((int) target.x, (int) target.y).type == BLOCK_TYPE.EMPTY)
				return target;
			
			idx = Random.Range(0, steps.GetLength(0));
			
			target = new Vector2(startPos.x+steps[idx, 0], startPos.y+steps[idx, 1]);
			
			// At most 20 candidates are checked before the search gives up and returns
			// Vector2.zero.
			if((--tries) <= 0)
				searching = false;
		}
		
		//No possibility found
		return Vector2.zero;
	}
}
