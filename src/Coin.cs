/*
 * A collectible coin that, one second after it appears, parents itself to the grid, picks a random
 * free cell, records its Coin-tagged child in the grid matrix and fades in. Ten seconds later it
 * removes itself unless a falling group reaches it first. When a group moves onto it, Group calls
 * UpdateScoreAndDestroy, which plays the sound, adds 50 points and destroys the coin at once.
 */
using UnityEngine;

public class Coin : MonoBehaviour 
{
	public AudioClip coinSound;

	private TetrisGrid grid;

	void Start()
	{
		// Create runs at 1 s and DestroySelf at 11 s, so a placed coin stays about 10 s.
		Invoke("Create", 1.0f);
		Invoke("DestroySelf", 11.0f);
	}

	private void Create()
	{
		grid = GameObject.FindWithTag("TetrisGrid").GetComponent<TetrisGrid>();
		transform.SetParent(grid.transform, false);

		Vector2 posInGrid;
		do{
			// Integer Random.Range excludes the maximum, so x spans 0 to w-1 and y spans 0 to h-6,
			// which keeps the coin out of the top five rows; the loop retries until IsValidGridPos
			// accepts a cell.
			int x = Random.Range(0, grid.w);
			int y = Random.Range(0, grid.h - 5);
			posInGrid = new Vector2(x * grid.blockSize, y * grid.blockSize);
		}while(!IsValidGridPos(posInGrid));
		
		RectTransform rectTransform = GetComponent<RectTransform>();
		rectTransform.anchoredPosition = posInGrid;

		UpdateGrid();

		iTween.ValueTo(GetComponentInChildren<SpriteAlphaValueUpdater>().gameObject, iTween.Hash("from", 0f, "to", 1f, "time", 0.2f, "easetype", iTween.EaseType.easeOutQuad, "onupdate", "UpdateValue"));
	}

	private bool IsValidGridPos(Vector2 groupPos)
	{
		RectTransform[] children = GetComponentsInChildren<RectTransform>();
		foreach (RectTransform child in children)
		{
			// Only Coin-tagged children count; the root and any other children are skipped.
			if(child.tag != "Coin")
				continue;

			Vector2 blockPos = grid.RoundVec2(child.anchoredPosition);
			
			if(!grid.InsideBorder(groupPos, blockPos, 0))
				return false;
			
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
			if(child.tag != "Coin")
				continue;
			
			Vector2 blockPos = grid.RoundVec2(child.anchoredPosition);
			Vector2 matrixPos = grid.GetMatrixPosition(pos, blockPos, 0);
			
			if ( matrixPos.x >= 0 && 
				 matrixPos.x < grid.w && 
				 matrixPos.y >= 0 && 
				 matrixPos.y < grid.h)
			{
				// Group reads the Coin component from this child's parent, so the Coin-tagged
				// child must sit directly under the coin root.
				grid.GetMatrix()[(int)matrixPos.x, (int)matrixPos.y] = child;
			}
		}
	}

	public void UpdateScoreAndDestroy()
	{
		AudioSource.PlayClipAtPoint(coinSound, transform.position);

		ScoreManager scoreMng = FindObjectOfType<ScoreManager>();
		scoreMng.UpdateScore(50);

		CancelInvoke("DestroySelf");
		DestroySelf();
	}
	
	private void DestroySelf()
	{
		Destroy(gameObject);
	}
}
