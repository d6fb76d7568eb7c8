using System.Collections.Generic;

namespace CubeRacer2Server.Games
{
    /// <summary>
    /// Server-side state of one connected player, read and written by Game.
    /// </summary>
    public class Player
    {
        public byte ID;
        /// <summary>
        /// The bytes the client sent with its connect request.
        /// </summary>
        public byte[] AdditionalBytes = new byte[0];
        /// <summary>
        /// Seconds since the last message from this player.
        /// </summary>
        public float NoMessageFor;
        public byte Team;
        public byte Skill;
        public byte CurrentCPIndex;

        public float[] Position = new float[3];
        public float[] Rotation = new float[3];
        public float[] Velocity = new float[3];
        public float[] AngularVelocity = new float[3];
        public float[] BuildingCameraPosition = new float[3];
        public float[] BuildingCameraRotation = new float[3];

        public bool IsReady;
        public bool GotObstacles;
        public bool HasReceivedAllObstacles;
        public bool HasStartedRace;
        public bool IsInGoal;
        public bool HasSurrendered;
        public float RaceTime;
        public float HeightInGoal;

        public int BuildingCredits;
        public int DeadlyInstances;
        public int HelpfullInstances;
        public int RacePoints;
        public List<int> NewPoints = new List<int>();
        public List<int> TotalPoints = new List<int>();
        /// <summary>
        /// Index of the voted map option, -1 for no vote.
        /// </summary>
        public int MapVoteIndex = -1;

        public Player(byte id)
        {
            ID = id;
        }
    }
}
