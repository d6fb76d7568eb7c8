/*
 * Holds an obstacle's serialized bytes and two IDs, both starting at -1.
 */
namespace CubeRacer2Server.Games
{
    public class Obstacle
    {
        public byte[] serializedBytes;

        public int obstacleID = -1;
        public int uniqueInstanceID = -1;
    }
}
