/*
 * Maps player count to teams: 2 up to six, 3 up to ten, else 4.
 */
namespace CubeRacer2Server.Games
{
	public class TeamDistributions
	{
		public static int GetAmountOfTeams(int playersAmount)
		{
			if (playersAmount <= 6)
				return 2;

			if (playersAmount > 6 && playersAmount <= 10)
				return 3;

			return 4; // Max Teams = 4
		}
	}
}
