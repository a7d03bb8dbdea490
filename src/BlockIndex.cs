using UnityEngine;
using System;

/// <summary>
/// Serializable so Unity can save the fields and show them in the Inspector.
/// </summary>
[System.Serializable]
public class BlockIndex
{
    /// <summary>
    /// (Row)-th index from the top of the grid
    /// </summary>
    public int row;
    
    /// <summary>
    /// (Column)-th index from the left of the grid
    /// </summary>
    public int column;

    public BlockIndex(int row, int column)
    {
        Set(row, column);
    }

	/// <summary>
	/// Gives a new offset that may be negative, e.g. (5,2) - (3,4) gives (2,-2).
	/// </summary>
	public static BlockIndex operator -(BlockIndex c1, BlockIndex c2) 
	{
		return new BlockIndex(c1.row - c2.row, c1.column - c2.column);
	}

    public void Set(int row, int column)
    {
        this.row = row;
        this.column = column;
    }
}
