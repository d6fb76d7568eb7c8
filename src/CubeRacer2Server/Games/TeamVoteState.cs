/*
 * Server team vote phases, implicitly numbered 0 to 2 in order.
 */
namespace CubeRacer2Server.Games
{
	public enum TeamVoteState
{
	NO_VOTE, VOTING_TEAM_MODE, VOTING_TEAM_DISTR
}
}
