/*
 * Holds one tile type's settings as a struct, so assigning it copies every field and changing a
 * copy leaves the source unchanged.
 */
using UnityEngine;

/* Datenstruktur zum Speichern der wichtigsten Tile-Informationen */
public struct TileInfo
{
  public string name;
  public int hp;
  public BLOCK_TYPE type;
  public int deco;
  public bool topping;
  public bool allowBottomTopping;
  public int shade;
  public int variations;

  public Color colVar1;
  public Color colVar2;
  public Color colVar3;
  public RENDER_MODE trans;
}
