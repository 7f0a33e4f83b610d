/*
 * Places a fixed obstacle as soon as it starts. It parents itself to the grid and retries random
 * cells until all its Block-tagged children fit inside the border on free cells, then records
 * those children in the grid matrix. Because those cells hold Block-tagged children of another
 * parent, a falling group treats them as blocking.
 */
using UnityEngine;

public class Obstacle : MonoBehaviour 
{
	private TetrisGrid grid;
	
	void Start()
	{
		grid = GameObject.FindWithTag("TetrisGrid").GetComponent<TetrisGrid>();
		transform.SetParent(grid.transform, false);
		
		Vector2 posInGrid;
		do{
			// Integer Random.Range excludes the maximum, so x runs 1 to w-2 and y runs 1 to h-6,
			// keeping clear of the side columns, the bottom row and the top five rows.
			int x = Random.Range(1, grid.w - 1);
			int y = Random.Range(1, grid.h - 5);
			posInGrid = new Vector2(x * grid.blockSize, y * grid.blockSize);
		}while(!IsValidGridPos(posInGrid));
		
		RectTransform rectTransform = GetComponent<RectTransform>();
		rectTransform.anchoredPosition = posInGrid;
		
		UpdateGrid();
	}

	private bool IsValidGridPos(Vector2 groupPos)
	{
		RectTransform[] children = GetComponentsInChildren<RectTransform>();
		foreach (RectTransform child in children) 
		{
			if(child.tag != "Block")
				continue;
			
			Vector2 blockPos = grid.RoundVec2(child.anchoredPosition);
			
			if(!grid.InsideBorder(groupPos, blockPos, 0))
				return false;
			
			// Rotation 0 is always passed, as obstacles never turn.
			Vector2 matrixPos = grid.GetMatrixPosition(groupPos, blockPos, 0);
			
			if( matrixPos.x >= 0 && 
			   matrixPos.x < grid.w && 
			   matrixPos.y >= 0 && 
			   matrixPos.y < grid.h)
			{
				if(grid.GetMatrix()[(int)matrixPos.x, (int)matrixPos.y] != null)
				{
					if(grid.GetMatrix()[(int)matrixPos.x, (int)matrixPos.y].parent != transform)
						return false;
				}
			}		
		}
		
		return true;
	}
	
	private void UpdateGrid() 
	{
		Vector2 pos = grid.RoundVec2(GetComponent<RectTransform>().anchoredPosition);
		RectTransform[] children = GetComponentsInChildren<RectTransform>();
		foreach (RectTransform child in children) 
		{
			if(child.tag != "Block")
				continue;
			
			Vector2 blockPos = grid.RoundVec2(child.anchoredPosition);
			Vector2 matrixPos = grid.GetMatrixPosition(pos, blockPos, 0);
			
			if ( matrixPos.x >= 0 && 
			    matrixPos.x < grid.w && 
			    matrixPos.y >= 0 && 
			    matrixPos.y < grid.h)
			{
				grid.GetMatrix()[(int)matrixPos.x, (int)matrixPos.y] = child;
			}
		}
	}
}
