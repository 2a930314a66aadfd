using System;

// liefert x-Koordinate im Tilesheet
// y-Koordinate ist immer 0
// und Index für den Shader (..Terrain.shader[])
public enum DECO_TYPE : int
{
	/// <summary>
	/// Used as the tilesheet x coordinate and as the shader index, so values start at 1.
	/// </summary>
	NONE			= 0,
	WOODLAND		= 1,
	JUNGLE		= 2,
	SNOW			= 3,
	LAVA			= 4,
	CAVE			= 5
}
