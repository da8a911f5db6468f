/*
 * Holds only a lane number, laneNo, set in the Inspector.
 */
using UnityEngine;

public class StopScript : MonoBehaviour {
	public int laneNo;										// 0-LaneIndex
}
