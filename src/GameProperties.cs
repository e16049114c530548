using System.Collections.Generic;

public static class GameProperties {
	public static int Level = 1; //The level being played, 1 to 8, set by the menu
	public static List<int> UsedParts = new List<int>(); //The terrain parts used so far in this run
}
