/*
 * Holds levelNumber and numbersCount, both starting at 1.
 */
using UnityEngine;

public class GameplayInfo {

	public int levelNumber = 1;
	public int numbersCount = 1;
}
