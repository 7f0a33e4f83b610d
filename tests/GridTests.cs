/*
 * Checks how TetrisGrid maps a block's centre, given as an offset inside its group, to a matrix
 * cell under each rotation, which positions InsideBorder accepts, and when IsRowFull reports a
 * row. The expected cells fit 78-unit cells: (234 + 39) / 78 = 3.5 and (156 + 39) / 78 = 2.5 give
 * cell (3, 2).
 */
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GridTests {
	[Fact]
	public void CellsFollowBlockSizeAndBorders() {
		TetrisGrid grid = new GameObject("Grid").AddComponent<TetrisGrid>();
		// Runs one frame, so the new grid component has started before it is queried.
		Host.Step();

		// A block's centre (39, 39) in a group at (234, 156) lies in cell (3, 2); rotations turn it.
		Assert.Equal(new Vector2(3, 2), grid.GetMatrixPosition(new Vector2(234, 156), new Vector2(39, 39), 0));
		Assert.Equal(new Vector2(1, 2), grid.GetMatrixPosition(new Vector2(234, 156), new Vector2(39, 117), 90));
		Assert.Equal(new Vector2(2, 1), grid.GetMatrixPosition(new Vector2(234, 156), new Vector2(39, 39), 180));
		Assert.True(grid.InsideBorder(new Vector2(0, 0), new Vector2(39, 39), 0));
		Assert.False(grid.InsideBorder(new Vector2(-78, 0), new Vector2(39, 39), 0));
		Assert.False(grid.InsideBorder(new Vector2(780, 0), new Vector2(39, 39), 0));
		Assert.True(grid.InsideBorder(new Vector2(0, 1560), new Vector2(39, 39), 0));

		for (int x = 0; x < grid.w; x++) {
			// The check runs before each cell is filled, so the row counts as full only once its
			// last cell is set.
			Assert.False(grid.IsRowFull(0));
			grid.GetMatrix()[x, 0] = new GameObject("Block").GetComponent<RectTransform>();
		}
		Assert.True(grid.IsRowFull(0));
		Assert.False(grid.IsRowFull(1));
		// Row h, one above the top row, is reported as not full rather than failing.
		Assert.False(grid.IsRowFull(grid.h));
	}
}
