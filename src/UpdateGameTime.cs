/*
 * Adds one unit of play time to the player statistics every second, starting one second after
 * Start.
 */
using UnityEngine;
public class UpdateGameTime : MonoBehaviour
{
	private const long TIME = 1;

	private void Start()
	{
		InvokeRepeating("UpdateTimeRepeating", 1, 1);
	}

	private void UpdateTimeRepeating()
	{
		MyPlayer.instance.statistic.AddTime(TIME);
	}
}
