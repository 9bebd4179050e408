/*
 * Keeps a stack of input-blocking overlays: Show instantiates a Resources prefab whose Awake
 * pushes it onto a static list, and Remove pops and destroys the newest, optionally after a delay,
 * doing nothing when the list is empty.
 */
using System.Collections.Generic;
using UnityEngine;

public class BlockLayer : MonoBehaviour
{
    static List<BlockLayer> blocks = new List<BlockLayer>();

    void Awake()
    {
        blocks.Add(this);
    }

    public static void Show(string name = "BlockLayer2")
    {
        Instantiate(Resources.Load<BlockLayer>(name)); 
    }

    public static void Remove(float delay = 0)
    {
        if (blocks.Count > 0)
        {
            BlockLayer temp = blocks[blocks.Count - 1];
            blocks.RemoveAt(blocks.Count - 1);
            if (delay > 0)
            {
                Destroy(temp.gameObject, delay); 
            }
            else
            {
                Destroy(temp.gameObject);
            }
        }
    }
}
