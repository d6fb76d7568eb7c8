// Stand-in for Steamworks.SteamFriends of the Steam client library's C# binding: the user's name,
// friends list, avatars and game invites. The local user has no friends, so the list is empty,
// other users are unknown and invites reach nobody.
using System;

namespace Steamworks
{
    public static class SteamFriends
    {
        /// <summary>
        /// The local user's name: the name of the account running the program.
        /// </summary>
        public static string GetPersonaName()
        {
            return Environment.UserName;
        }

        public static int GetFriendCount(EFriendFlags iFriendFlags)
        {
            return 0;
        }

        /// <summary>
        /// There are no friends, so every index gives the empty id 0.
        /// </summary>
        public static CSteamID GetFriendByIndex(int iFriend, EFriendFlags iFriendFlags)
        {
            return new CSteamID(0);
        }

        /// <summary>
        /// The local user's own name for their id, "[unknown]" for anyone else.
        /// </summary>
        public static string GetFriendPersonaName(CSteamID steamIDFriend)
        {
            if (steamIDFriend == SteamUser.LocalUser)
            {
                return GetPersonaName();
            }
            return "[unknown]";
        }

        /// <summary>
        /// The local user is online; anyone else is offline.
        /// </summary>
        public static EPersonaState GetFriendPersonaState(CSteamID steamIDFriend)
        {
            if (steamIDFriend == SteamUser.LocalUser)
            {
                return EPersonaState.k_EPersonaStateOnline;
            }
            return EPersonaState.k_EPersonaStateOffline;
        }

        /// <summary>
        /// Image handle of a user's avatar; 0, no image, for everyone.
        /// </summary>
        public static int GetLargeFriendAvatar(CSteamID steamIDFriend)
        {
            return 0;
        }

        /// <summary>
        /// Only friends can be invited and there are none, so this fails.
        /// </summary>
        public static bool InviteUserToGame(CSteamID steamIDFriend, string pchConnectString)
        {
            return false;
        }
    }
}
