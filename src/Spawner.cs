/*
 * Creates the falling pieces inside the grid and can show a preview of the next one. Start places
 * randomly chosen obstacles. Each SpawnNext call uses the piece that was previewed last time, or a
 * random piece on the first call. It then picks a different next piece, places the new one at the
 * grid's top centre, and may rotate it once. After StopSpawning, SpawnNext does nothing.
 */
using UnityEngine;

public class Spawner : MonoBehaviour {

	public GameObject[] groups;
	public GameObject[] obstacles;
	public int maxNumberOfObstacles = 2;
	public TetrisGrid grid;
	public RectTransform nextUIPanel;
	public bool canShowNextGroup;
	/// <summary>
	/// -1 means no next piece has been chosen yet.
	/// </summary>
	private int nextIndex = -1;
	private bool stopSpawning;

	void Start () {
	  for(int i = 0; i < maxNumberOfObstacles; i++)
	  {
		  int index = Random.Range(0,obstacles.Length);
		  Instantiate(obstacles[index]);
	  }
	}

	public void SpawnNext()
	{
		if(stopSpawning == true)
		{
			return;
		}

		int index;
		if(nextIndex != -1)
		{
			index = nextIndex;
		}
		else
		{
			index = Random.Range(0,groups.Length);
		}
		do
		{
		   nextIndex = Random.Range(0,groups.Length);
		}
		while(nextIndex == index);

		GameObject group = Instantiate(groups[index]);
		group.transform.SetParent(grid.transform,false);
		RectTransform rect = group.GetComponent<RectTransform>();
		// Example: w 10, h 20 and blockSize 30 give (150, 600) before rounding.
		rect.anchoredPosition = grid.RoundVec2(new Vector2((grid.w / 2) * grid.blockSize,grid.h * grid.blockSize));
		
		// Integer Range excludes 2, so this gives an even chance of one rotation.
		int randomRotation = Random.Range(0,2);
		if(randomRotation > 0)
		{
			group.GetComponent<Group>().Rotate();
		}

		if(canShowNextGroup)
		{
			GameObject nextGroup = GameObject.FindGameObjectWithTag("NextGroup");
			if(nextGroup != null)
			{
				// Only one preview is kept; the old one is replaced.
				Destroy(nextGroup);
			}
			nextGroup = Instantiate(groups[nextIndex]);
			nextGroup.GetComponent<Group>().enabled = false;
			nextGroup.transform.SetParent(nextUIPanel.transform,false);
			nextGroup.tag = "NextGroup";
			nextGroup.GetComponent<RectTransform>().Rotate(new Vector3(0,0,90));
			nextGroup.GetComponent<RectTransform>().localScale = new Vector3(0.6f,0.6f,1);
			// x grows with the piece's height at 0.6 scale, plus 205; y is 30 for one-wide pieces
			// and 10 otherwise.
			nextGroup.GetComponent<RectTransform>().anchoredPosition = new Vector2(0.6f * grid.blockSize * nextGroup.GetComponent<Group>().height / 2 + 205,
				nextGroup.GetComponent<Group>().width == 1 ? 30 : 10);			
		}
	}

	public void StopSpawning()
	{
		stopSpawning = true;
	}
}
