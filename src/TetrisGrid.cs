/*
 * Holds the playfield as a w by h matrix of placed block transforms and turns a group's child
 * offsets into pixel and cell positions. It also checks and flashes rows, and forwards input to
 * the first enabled child Group, with held arrows repeating from Update.
 */
using UnityEngine;
using UnityEngine.UI;

public class TetrisGrid : MonoBehaviour {

	public GameObject canvasUI;

	public GameObject flash;

	public GameObject goodOverlay;

	public GameObject excellentOverlay;

	public int w = 10;

	public int h = 20;

	public int blockSize = 78;

	public float velocityIncrement;

	public AudioClip moveSound;

	/// <summary>
	/// Indexed [column, row], and a null cell is empty; GetMatrix hands out this same array.
	/// </summary>
	private RectTransform[,] gridMatrix;

	private bool leftArrowDown;

	private bool rightArrowDown;

	/// <summary>
	/// -1 marks a fresh press, so the first move happens on the next frame without waiting.
	/// </summary>
	private float lastActionTime;

	// Use this for initialization
	void Start () {
		gridMatrix = new RectTransform[w, h];
	}
	
	// Update is called once per frame
	void Update () {

		// Right wins if both are held, and each move repeats every 0.15s while held.
		if (rightArrowDown) {
			if(lastActionTime == -1 || Time.time - lastActionTime > 0.15f){
				lastActionTime = Time.time;
				Group group = GetCurrentGroup ();
				if (group != null) {
					group.GoRight ();
					AudioSource.PlayClipAtPoint(moveSound, transform.position);
				}
			}
		} else if (leftArrowDown) {
			if(lastActionTime == -1 || Time.time - lastActionTime >= 0.15f){
				lastActionTime = Time.time;
				Group group = GetCurrentGroup ();
				if (group != null) {
					group.GoLeft ();
					AudioSource.PlayClipAtPoint(moveSound, transform.position);
				}
			}
		}
	}

	public void ArrowLeftDown(){
		lastActionTime = -1;
		leftArrowDown = true;
	}

	public void ArrowLeftUp(){
		leftArrowDown = false;
	}

	public void ArrowRighDown(){
		lastActionTime = -1;
		rightArrowDown = true;
	}

	public void ArrowRightUp(){
		rightArrowDown = false;
	}

	public void RotateTapped(){
		Group group = GetCurrentGroup ();
		if (group != null) {
			group.Rotate ();
		}
	}

	public void GoDownFast(){
		Group group = GetCurrentGroup ();
		if (group != null) {
			group.GoDownFast ();
		}
	}

	public Group GetCurrentGroup(){
		Group[] groups = GetComponentsInChildren<Group> ();
		foreach (Group group in groups) {
			if(group.enabled){
				return group;
			}
		}

		return null;
	}

	public RectTransform[,] GetMatrix(){
		return gridMatrix;
	}

	public Vector2 RoundVec2(Vector2 v){
		return new Vector2 (Mathf.Round (v.x), Mathf.Round (v.y));
	}

	public Vector2 GetMatrixPosition(Vector2 groupPos, Vector2 childPos, int actualRot){
		Vector2 v = GetActualChildPos (groupPos, childPos, actualRot);
		v = RoundVec2 (v);

		// Example: with blockSize 78, the corner (468, 780) gives cell (6, 10).
		Vector2 r = new Vector2 (v.x/blockSize, v.y/blockSize);
		return r;
	}

	public bool InsideBorder(Vector2 groupPos, Vector2 childPos, int actualRot){
		Vector2 v = GetActualChildPos (groupPos, childPos, actualRot);
		v = RoundVec2 (v);

		// Only the left, right and bottom edges are checked, so any height counts as inside.
		return (int)v.x >= 0 && (int)v.x < w*blockSize && (int)v.y >= 0;
	}

	public bool IsRowFull(int y){
		// Rows at or above h count as not full before the matrix is indexed.
		if (y >= h) {
			return false;
		}

		for(int x=0; x<w; x++){
			if(gridMatrix[x,y] == null){
				return false;
			}
		}

		return true;
	}

	public void FlashRow(int y){
		GameObject flashCopy = Instantiate (flash);
		flashCopy.transform.SetParent (this.transform, false);
		RectTransform rect = flashCopy.GetComponent<RectTransform> ();
		// Centres the flash on the row: row 2 with blockSize 78 sits at 156 + 39 = 195.
		rect.anchoredPosition = RoundVec2(new Vector2(0f, y*blockSize + blockSize/2));
		iTween.ValueTo (flashCopy, iTween.Hash ("from", 0f, "to", 1f, "time", 0.3f, "delay", 0.1f, "easetype", iTween.EaseType.easeInQuad, "onupdate", "UpdateValue", "oncomplete", "ReverseFlash"));
	}

	private Vector2 GetActualChildPos(Vector2 groupPos, Vector2 childPos, int actualRot){
		Vector2 v;
		// Rotates the child offset by 0, 90 or 180 degrees, treats any other value as 270, then
		// subtracts half a block to get the lower-left corner. Example: group (429, 819) and child
		// (78, 0) give (468, 780) at 0 and (390, 858) at 90.
		if (actualRot == 0) {
			v = new Vector2(groupPos.x + childPos.x - blockSize/2, groupPos.y + childPos.y - blockSize/2);
		} else if (actualRot == 90) {
			v = new Vector2(groupPos.x - childPos.y - blockSize/2, groupPos.y + childPos.x - blockSize/2);
		} else if (actualRot == 180) {
			v = new Vector2(groupPos.x - childPos.x - blockSize/2, groupPos.y - childPos.y - blockSize/2);
		} else {
			v = new Vector2(groupPos.x + childPos.y - blockSize/2, groupPos.y - childPos.x - blockSize/2);
		}

		return v;
	}
}
