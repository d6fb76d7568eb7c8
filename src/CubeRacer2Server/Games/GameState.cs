/*
 * Server game phases, numbered implicitly from BUILDING = 0 through MAP_VOTE = 8.
 */
namespace CubeRacer2Server.Games
{
    public enum GameState {
        BUILDING,
        ALL_READY,
        TRANSITION_TO_START,
        PRE_GAME,
        GAME,
        POST_GAME,
        POINTS_SCREEN,
        PODEST,
        MAP_VOTE,
    }
}
