/*
 * Controls one falling block group on the grid. Moves come from arrow keys or from flags set by
 * GoLeft, GoRight, Rotate and GoDownFast. Each move shifts the transform and tests IsValidGridPos,
 * then either writes the new cells with UpdateGrid or undoes the move. When a step down fails, the
 * group settles, scores, checks rows, asks the Spawner for the next group and disables itself.
 * IsValidGridPos also collects coins the group overlaps, so a validity test can change the score.
 */
using System.Collections.Generic;
using UnityEngine;

public class Group : MonoBehaviour 
{
	public AudioClip stopEffect;
	public int width;
	public int height;

	private Sprite normalSprite;
	
	private TetrisGrid grid;

	private bool goLeft;
	private bool goRight;
	private bool goDown;
	private bool rotate;
	private float lastFall = 0;
	private int actualRot = 0;
	private bool canUpdate = true;

	void Start()
	{
		grid = GameObject.FindWithTag("TetrisGrid").GetComponent<TetrisGrid>();
		
		// Probing one row below the spawn point decides game over: if that position is rejected,
		// the game ends as a loss and this group is removed.
		StepDown();
		
		if (IsValidGridPos())
			StepUp();
		else
		{
			FindObjectOfType<ScoreManager>().FinishGame(false);
			Destroy(gameObject);
		}
	}

	void Update () 
	{
		if(!canUpdate)
			return;
		
		// Only one action runs per frame, in the order left, right, rotate, fall, fast drop.
		if (goLeft || Input.GetKeyDown (KeyCode.LeftArrow)) 
		{
			goLeft = false;
			
			StepLeft();
			if (IsValidGridPos()) 
			{
				UpdateGrid();
			} 
			else 
			{
				StepRight();
			}
		} 
		else if (goRight || Input.GetKeyDown (KeyCode.RightArrow)) 
		{
			goRight = false;
			
			StepRight();
			if (IsValidGridPos()) 
			{
				UpdateGrid();
			} 
			else 
			{
				StepLeft();
			}
		}
		else if (rotate || Input.GetKeyDown (KeyCode.UpArrow)) 
		{
			rotate = false;
			
			RotateLeft();
			if (IsValidGridPos()) 
			{
				UpdateGrid();
			} 
			else 
			{
				RotateRight();
			}
		}
		else if ( goDown || 
		         (Time.time - lastFall) >= (0.5 - grid.velocityIncrement)) 
		{
			StepDown();
			if (IsValidGridPos()) 
			{
				UpdateGrid();
			} 
			else 
			{
				// The failed step is undone first so scoring, row checks and the final grid cells
				// use the resting position.
				StepUp();
				
				ScoreManager scoreMng = FindObjectOfType<ScoreManager>();
				scoreMng.UpdateScore(25);

				AudioSource.PlayClipAtPoint(stopEffect, transform.position);

				CheckIfRowCompleted();
				
				FindObjectOfType<Spawner>().SpawnNext();
				
				this.enabled = false;
			}
			
			lastFall = Time.time;
		}
		else if (Input.GetKeyDown (KeyCode.DownArrow))
		{
			GoDownFast();
		}
	}

	public void GoLeft()
	{
		goLeft = true;
	}

	public void GoRight()
	{
		goRight = true;
	}

	public void GoDownFast()
	{
		goDown = true;
	}
	
	public void Rotate()
	{
		rotate = true;
	}

	public void Pause(bool pause)
	{
		canUpdate = !pause;
	}

	private bool IsValidGridPos()
	{
		Vector2 pos = grid.RoundVec2(GetComponent<RectTransform>().anchoredPosition);
		RectTransform[] children = GetComponentsInChildren<RectTransform>();
		List<Coin> coins = new List<Coin>();
		
		foreach (RectTransform child in children) 
		{
			if(child.tag != "Block")
				continue;
			
			Vector2 blockPos = grid.RoundVec2(child.anchoredPosition);
			
			if(!grid.InsideBorder(pos, blockPos, actualRot))
				return false;
			
			Vector2 matrixPos = grid.GetMatrixPosition(pos, blockPos, actualRot);

			if( matrixPos.x >= 0 && 
			   matrixPos.x < grid.w && 
			   matrixPos.y >= 0 && 
			   matrixPos.y < grid.h)
			{		
				// Occupied cells owned by this group are ignored. A Coin-tagged cell is collected
				// rather than blocking, and any other occupant rejects the move.
				if(grid.GetMatrix()[(int)matrixPos.x, (int)matrixPos.y] != null)
				{
					if(grid.GetMatrix()[(int)matrixPos.x, (int)matrixPos.y].parent != transform)
					{
						if(grid.GetMatrix()[(int)matrixPos.x, (int)matrixPos.y].tag == "Coin")
						{
							Coin coin = grid.GetMatrix()[(int)matrixPos.x, (int)matrixPos.y].parent.GetComponent<Coin>();
							coins.Add(coin);
						}
						else
							return false;
					}
				}
			}		
		}
		
		// Coins are collected only after every block has passed, so a rejected move never removes
		// a coin.
		foreach (Coin coin in coins)
		{
			coin.UpdateScoreAndDestroy();
		}
		
		return true;
	}

	private void UpdateGrid() 
	{
		for (int y = 0; y < grid.h; ++y) 
		{
			for (int x = 0; x < grid.w; ++x) 
			{
				// Clearing every cell held by this group's children removes its previous position
				// before the new one is written.
				if(grid.GetMatrix()[x, y] != null && 
				   grid.GetMatrix()[x, y].parent == transform)
				{
					grid.GetMatrix()[x, y] = null;
				}
			}
		}
		
		Vector2 pos = grid.RoundVec2(GetComponent<RectTransform>().anchoredPosition);
		RectTransform[] children = GetComponentsInChildren<RectTransform>();
		foreach (RectTransform child in children) 
		{
			if(child.tag != "Block")
				continue;
			
			Vector2 blockPos = grid.RoundVec2(child.anchoredPosition);
			Vector2 matrixPos = grid.GetMatrixPosition(pos, blockPos, actualRot);
			
			if ( matrixPos.x >= 0 && 
			    matrixPos.x < grid.w && 
			    matrixPos.y >= 0 && 
			    matrixPos.y < grid.h)
			{
				grid.GetMatrix()[(int)matrixPos.x, (int)matrixPos.y] = child;
			}
		}
	}

	private void StepLeft()
	{
		int res = grid.blockSize;

		RectTransform rectTransform = GetComponent<RectTransform>();
		rectTransform.anchoredPosition += new Vector2(-res, 0);
	}
	
	private void StepRight()
	{
		int res = grid.blockSize;
		
		RectTransform rectTransform = GetComponent<RectTransform>();
		rectTransform.anchoredPosition += new Vector2(res, 0);
	}
	
	private void StepDown()
	{
		int res = grid.blockSize;
		
		RectTransform rectTransform = GetComponent<RectTransform>();
		rectTransform.anchoredPosition += new Vector2(0, -res);
	}

	private void StepUp()
	{
		int res = grid.blockSize;
		
		RectTransform rectTransform = GetComponent<RectTransform>();
		rectTransform.anchoredPosition += new Vector2(0, res);
	}

	private void RotateLeft()
	{
		// actualRot stays at 0, 90, 180 or 270. After the transform turns, the group shifts one
		// block according to the new angle, so going from 0 to 90 steps right.
		actualRot += 90;
		actualRot = actualRot % 360;

		transform.Rotate(0,0,90);
		
		if(actualRot == 90){
			StepRight();
		} else if (actualRot == 180) {
			StepUp();
		} else if (actualRot == 270) {
			StepLeft();
		} else {
			StepDown();
		}
	}

	private void RotateRight()
	{
		actualRot -= 90;
		// Adding 360 before the modulo turns 0 minus 90 into 270. Each shift here reverses the one
		// RotateLeft made for the same angle, so a rejected rotation returns to the exact prior
		// position.
		actualRot = (actualRot + 360) % 360;
		
		transform.Rotate(0,0,-90);

		if(actualRot == 0){
			StepLeft();
		} else if (actualRot == 90) {
			StepDown();
		} else if (actualRot == 180) {
			StepRight();
		} else {
			StepUp();
		}
	}

	private void UpdateScore()
	{
		// Ten points per Block child, so a four-block group gives 40.
		int score = 0;
		RectTransform[] children = GetComponentsInChildren<RectTransform>();
		foreach (RectTransform child in children) 
		{
			if(child.tag == "Block")
				score++;
		}

		ScoreManager scoreMng = FindObjectOfType<ScoreManager>();
		scoreMng.UpdateScore(score * 10);
	}

	private void CheckIfRowCompleted()
	{
		List<int> completedRows = new List<int>();
		
		Vector2 pos = grid.RoundVec2(GetComponent<RectTransform>().anchoredPosition);
		RectTransform[] children = GetComponentsInChildren<RectTransform>();
		foreach (RectTransform child in children) 
		{
			if(child.tag != "Block")
				continue;
			
			Vector2 blockPos = grid.RoundVec2(child.anchoredPosition);
			Vector2 matrixPos = grid.GetMatrixPosition(pos, blockPos, actualRot);
			
			int blockPosY = (int)grid.RoundVec2(matrixPos).y;
			// Each full row is counted and flashed once even when several blocks share it; only
			// rows this group touches are checked.
			if(grid.IsRowFull(blockPosY) && !completedRows.Contains(blockPosY))
			{
				completedRows.Add(blockPosY);
				grid.FlashRow(blockPosY);
			}
			
		}
		
		if(completedRows.Count > 0)
		{
			GameObject overlay;
			int rewardMultiplier;
			// One row gives the good overlay and 100 points. Two or more rows give the excellent
			// overlay and a doubled reward, so 3 rows give 3 × 100 × 2 = 600.
			if(completedRows.Count == 1){
				overlay = Instantiate(grid.goodOverlay);
				rewardMultiplier = 1;
			}
			else{
				overlay = Instantiate(grid.excellentOverlay);
				rewardMultiplier = 2;
			}
			
			overlay.transform.SetParent(grid.canvasUI.transform, false);
			
			ScoreManager scoreMng = FindObjectOfType<ScoreManager>();
			scoreMng.UpdateScore((completedRows.Count * 100) * rewardMultiplier);
		}
	}
}
