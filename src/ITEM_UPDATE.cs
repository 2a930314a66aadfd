/* zum Aktualisieren des ItemCounts */
public enum ITEM_UPDATE : int
{
	UP		= 1,
	DOWN 	= 2,
	ALL 	= 0,
	BOTH	= ALL
}
