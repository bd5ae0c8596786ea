/*
 * Builds a terrain row of nine enemy-type block slots at one z position, linked to an
 * EnemieGenerator. InitializeRow creates and initializes a block object for every slot through
 * TerrainGenerator.instance, then tells the controller. OnRemoveRow tells the controller first,
 * then tears down and clears each block. Removal dereferences every mBlock, so InitializeRow must
 * run before it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class EnemieRow : BasicRow
{
    public EnemieGenerator controller;

    public EnemieRow(int z, EnemieGenerator gen, int m)
    {
        this.type = TerrainRowType.ENEMIE;
        this.controller = gen;
        this.zPosition = z;
        this.mountainID = m;
        int num = 0;
        this.blocks = new List<BlockInfo>();
        // num always equals i, so slot 3 sits at (3, 0, zPosition).
        for (int i = 0; i < 9; i++)
        {
            Vector3 b = new Vector3((float)num, 0f, (float)this.zPosition);
            this.blocks.Add(new BlockInfo(TerrainBlockType.ENEMIE, i, b, 0));
            num++;
        }
    }

    public override void OnRemoveRow()
    {
        this.controller.OnRemoveGenerator();
        for (int i = this.blocks.Count - 1; i >= 0; i--)
        {
            this.blocks[i].mBlock.OnRemoveBlock();
            // The null leaves the slot empty until InitializeRow creates a new block.
            this.blocks[i].mBlock = null;
        }
        base.OnRemoveRow();
    }

    public override void InitializeRow()
    {
        foreach (BlockInfo blockInfo in this.blocks)
        {
            blockInfo.mBlock = TerrainGenerator.instance.CreateNewBlock(blockInfo);
            blockInfo.mBlock.Initialize(blockInfo, blockInfo.x, this.zPosition, false);
        }
        // The controller is notified only after all nine blocks exist.
        this.controller.OnInitialize();
        base.InitializeRow();
    }
}
