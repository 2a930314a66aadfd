/*
 * Grows a plant as a random walk of plant cells on the block grid. GrowPlant stamps the first cell
 * and attaches a Growgine whose plantInfo holds the current cell in x and y and the remaining
 * steps in z. On Start the component adds its object to BlockField.I.objectsToWait and runs a
 * coroutine. Every 0.15 seconds the coroutine tries to place one more plant cell next to the last
 * one, and it takes the object off the wait list once z reaches zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// wachsende Pflanzen
// bruteforce random
// implementiert WAIT

public class Growgine : MonoBehaviour
{
    public Vector3 plantInfo;

    public static void GrowPlant(int gx, int gy)
    {        
        // Int Range excludes the upper bound, so a plant gets 9 to 12 further growth steps.
        int length = UnityEngine.Random.Range(9, 13);

        // Each plant keeps its own position and length; the coroutine continues growth from this
        // cell.
        var block = GrowNextPlant(gx, gy);
        block.gameObject.AddComponent<Growgine>().plantInfo = new Vector3(gx, gy, length);
    }

    public static Block GrowNextPlant(int gx, int gy)
    {
        var cell = BlockLevel.GetCell(gx, gy);
        cell.type = BlockLevel.GetTypeInfo((int)FRAME.PLANT).type; // so werden auch die Flags gesetzt, die StampCell brauch
        cell.tileID = (int)FRAME.PLANT;
        // The block is parented under the block field, and cell.block is then pointed at it.
        var block = TerrainBlock.Create(cell.type, cell.tileID, gx, gy, BlockField.BF.gameObject);
        cell.block = block.gameObject;
        return block;
    }

    void Start()
    {
        BlockField.I.objectsToWait.Add(this.gameObject);
        StartCoroutine("GrowNextPlantUpdate");
    }

    public void StartPlantGrow()
    {
    }

    public IEnumerator GrowNextPlantUpdate()
    {
        while (plantInfo.z > 0)
        {
            plantInfo.z--;
            bool search = true;
            // The four entries are the orthogonal neighbours in grid steps, and r picks one of
            // them at random.
            int[,] dirs = new int[,] { { 0, -1 }, { 0, 1 }, { -1, 0 }, { 1, 0 } };
            int r = UnityEngine.Random.Range(0, dirs.GetLength(0));
            Vector2 pos = new Vector2(plantInfo.x + dirs[r, 0], plantInfo.y + dirs[r, 1]);
            // The walk allows 20 retries with new random directions; if none hits an in-view empty
            // cell, this step grows nothing but still counted against z.
            int max = 20;

            while (search)
            {
                if (BlockField.IsInViewXY((int)pos.x, (int)pos.y) && BlockLevel.GetCell((int)pos.x, (int)pos.y).type == BLOCK_TYPE.EMPTY)
                {
                    GrowNextPlant((int)pos.x, (int)pos.y);
                    plantInfo.x = pos.x;
                    plantInfo.y = pos.y;
                    search = false;
                }
                else
                {
                    r = UnityEngine.Random.Range(0, dirs.GetLength(0));
                    pos = new Vector2(plantInfo.x + dirs[r, 0], plantInfo.y + dirs[r, 1]);

                    if (--max <= 0)
                    {
                        search = false;
                    }
                }
            }

            // When the last step is used, the object leaves objectsToWait in the same pass that
            // grew the final cell.
            if (plantInfo.z == 0)
            {
                BlockField.I.objectsToWait.Remove(this.gameObject);
                StopCoroutine("GrowNextPlantUpdate");
            }
            yield return new WaitForSeconds(0.15f);
        }
    }
}
