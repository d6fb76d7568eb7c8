/*
 * Turns race outcomes into points through fixed lookup tables: finish position, the Deadlies and
 * Helpfulls awards (which depend on player count), and height in the goal. Each method is a static
 * switch, so any value outside its listed cases falls to the default.
 */
namespace CubeRacer2Server.Games
{
    public class RaceResults
    {

        /// <summary>
        /// Positions 1 to 8 score 18 down to 1, so 3rd place gives 10; 9, 10, zero, negatives and
        /// anything higher score 0.
        /// </summary>
        public static int PointsForFinishPosition(int position)
        {
            switch (position)
            {
                case 1: return 18;
                case 2: return 14;
                case 3: return 10;
                case 4: return 7;
                case 5: return 5;
                case 6: return 3;
                case 7: return 2;
                case 8: return 1;

                // Noch nicht eingeführt:
                case 9: return 0;
                case 10: return 0;

                default : return 0; 
            }
        }


        /// <summary>
        /// Grows with player count, so 4 players give 10, and caps at 16 from nine players on; zero
        /// or negative counts also hit the default of 16.
        /// </summary>
        public static int PointsForDeadlies(int totalPlayersAmount)
        {
            switch (totalPlayersAmount)
            {
                case 1: return 3;
                case 2: return 6;
                case 3: return 8;
                case 4: return 10;
                case 5: return 12;
                case 6: return 13;
                case 7: return 14;
                case 8: return 15;
                case 9: return 16;
                case 10: return 16;
                default: return 16;
            }
        }
        /// <summary>
        /// Same table as PointsForDeadlies, kept as a separate copy, so a change to one does not
        /// reach the other.
        /// </summary>
        public static int PointsForHelpfulls(int totalPlayersAmount)
        {
            switch (totalPlayersAmount)
            {
                case 1: return 3;
                case 2: return 6;
                case 3: return 8;
                case 4: return 10;
                case 5: return 12;
                case 6: return 13;
                case 7: return 14;
                case 8: return 15;
                case 9: return 16;
                case 10: return 16;
                default: return 16;
            }
        }

        public static int PointsForHeightsInGoal(int positionHeightInGoal)
        {
            switch (positionHeightInGoal)
            {
                case 1: return 5;
                case 2: return 3;
                case 3: return 1;
                default: return 0;
            }
        }
    }
}
