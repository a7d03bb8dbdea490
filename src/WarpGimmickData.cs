/*
 * A serializable pair of grid indexes, from and to, both starting at (0, 0).
 */
using System;

[Serializable]
public class WarpGimmickData
{
    public WarpGimmickData()
    {
        from = new BlockIndex(0, 0);
        to = new BlockIndex(0, 0);
    }

    public BlockIndex from;
    public BlockIndex to;
}
