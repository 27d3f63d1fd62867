/*
 * Serializable wrapper holding one Block, set through its constructor.
 */
using System;
using UnityEngine;

[Serializable()]
public class MenuBlock
{
    public Block b;

    public MenuBlock(Block block)
    {
        this.b = block;
    }
};
