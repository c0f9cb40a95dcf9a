/*
 * Maps each save slot to a pair of storage keys, slot*2 and slot*2+1. It switches a player between
 * those keys on every save and sends the player's stats to Kongregate when the saved profile
 * matches the connected username.
 */
using System;

public static class SaveSlotExtensions
{

  public static void SavePlayer(this PlayerState player)
  {
	if (player == null) throw new ArgumentNullException("player");

	// Switching before saving writes to the key the previous save didn't use, so the earlier copy
	// stays under the other key.
	player.FlipOdd();
	player.Save(player.SaveIndex.ToString());
		StatsToKong(player);
  }

	static void StatsToKong(PlayerState player)
	{
		// The stored best score is reported once it exceeds 1000; below that, the current
		// GameScore is sent.
		var bestscore = player.BestGameScore > 1000 ? player.BestGameScore : player.GameScore; 
		if (Kongregate.IsConnected && Kongregate.Username == player.Nickname) {
			var stats = new[] {
			                  	Tuple.Create("Best Score", (int) bestscore),
			                  	Tuple.Create("Gamemaster", player.Achievement01),
			                  	Tuple.Create("Visionary I", player.Achievement02 ? 1 : 0),
			                  	Tuple.Create("Visionary II", player.Achievement03 ? 1 : 0),
			                  	Tuple.Create("Bullseye", player.Achievement04 ? 1 : 0),
			                  	Tuple.Create("Bookworm", player.Achievement05 ? 1 : 0)
			                  };
			stats.Run((kv) => Kongregate.SubmitStat(kv.Item1, kv.Item2));
		}
	}

	public static int SlotToFirstIndex(this int slot)
	{
		return slot*2;
	}

	public static string EvenKey(this int slot)
	{
		return slot.SlotToFirstIndex().ToString();
	}

	public static string OddKey(this int slot)
	{
		return slot.SlotToFirstIndex().FlipOdd().ToString();
	}

	// only this one returns a int
	public static int FlipOdd(this int n)
	{
		// Pairs 2k with 2k+1: 6 gives 7 and 7 gives 6.
		var isOdd = n%2 == 1;
		return n + (isOdd ? -1 : 1);
	}

	public static void FlipOdd(this PlayerState player)
	{
		if (player == null) throw new ArgumentNullException("player");

		player.SaveIndex = player.SaveIndex.FlipOdd();
	}
   
}
