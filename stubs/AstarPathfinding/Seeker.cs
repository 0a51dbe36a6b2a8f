// Stand-in for the A* Pathfinding Project's (2.x) Seeker: StartPath searches grid 'grid' of AstarPath.active
// at once and answers on the next frame, as the asynchronous original did, by sending its own GameObject
// "PathComplete" (Vector3[] cell centres, start first; empty when the end cannot be reached)
// or "PathError" (start or end off the grid, or no such grid).
using UnityEngine;

public class Seeker : MonoBehaviour
{
	public int grid;

	bool answerDue;
	Vector3[] answer;

	// A new request replaces one not yet answered.
	public void StartPath(Vector3 start, Vector3 end)
	{
		answer = AstarPath.active ? AstarPath.active.FindPath(start, end, grid) : null;
		answerDue = true;
	}

	// A request made while an answer is handled (the game chains its searches, one from the last one's answer) is
	// answered in the same frame, up to 1000, so a chain is done before the player's next press.
	void Update()
	{
		for (int n = 0; answerDue && n < 1000; n++)
		{
			answerDue = false;
			Vector3[] path = answer;
			answer = null;
			if (path == null)
				gameObject.SendMessage("PathError");
			else
				gameObject.SendMessage("PathComplete", path);
		}
	}
}
