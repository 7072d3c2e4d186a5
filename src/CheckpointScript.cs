using UnityEngine;

/// <summary>
/// On the player's car: counts the checkpoints it reaches in race order and points its arrow at the
/// next one. MenuScript disables it on the display cars, so it never starts in the menu.
/// </summary>
public class CheckpointScript : MonoBehaviour
{
	public Transform myDirectionArrow;
	public int checkpointsPassed;

	GameManager gameManager;

	void Start()
	{
		gameManager = FindObjectOfType<GameManager>();
	}

	void Update()
	{
		myDirectionArrow.LookAt(gameManager.playerNextCheckpoint);
	}

	/// <summary>
	/// Only the checkpoint that GameManager expects next counts; any other trigger does nothing.
	/// </summary>
	void OnTriggerEnter(Collider other)
	{
		if (gameManager != null && other.transform == gameManager.playerNextCheckpoint)
		{
			checkpointsPassed++;
			gameManager.PlayerReachedCheckpoint();
		}
	}
}
