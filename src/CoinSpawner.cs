/*
 * Spawns a coin prefab after a random 5 to 14 second wait, repeating forever.
 */
using UnityEngine;

public class CoinSpawner : MonoBehaviour 
{
	public GameObject coin;

	void Start()
	{
		Invoke("SpawnCoin", Random.Range(5, 15));
	}

	private void SpawnCoin()
	{
		Instantiate(coin);

		Invoke("SpawnCoin", Random.Range(5, 15));
	}
}
