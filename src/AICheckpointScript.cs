using UnityEngine;

/// <summary>
/// On a rival's car: takes the race's checkpoints in the mission's direction, starting at child 0,
/// and counts a lap each time it passes the finish checkpoint.
/// </summary>
public class AICheckpointScript : MonoBehaviour
{
	public int checkpointsPassed;
	/// <summary>
	/// Laps completed; GameManager stops the rival once it equals lapsTotal.
	/// </summary>
	public int currentLap;

	int nextCheckpointID;
	GameManager gameManager;

	void Start()
	{
		gameManager = FindObjectOfType<GameManager>();
	}

	/// <summary>
	/// Checkpoints taken out of order are ignored.
	/// </summary>
	void OnTriggerEnter(Collider other)
	{
		if (gameManager == null || other.transform != gameManager.checkpoints.GetChild(nextCheckpointID))
			return;

		checkpointsPassed++;
		int count = gameManager.checkpoints.childCount;
		nextCheckpointID = (nextCheckpointID + (gameManager.direction == 1 ? 1 : count - 1)) % count;

		if (other.transform == gameManager.finishCheckpoint)
		{
			currentLap++;
			gameManager.DisableFinishedBots();
		}
	}
}
