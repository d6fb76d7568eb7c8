// Stand-in for Steamworks.SteamUser of the Steam client library's C# binding: the signed-in user.
// Here that is always the one local user, with a fixed id.
namespace Steamworks
{
    public static class SteamUser
    {
        /// <summary>
        /// Id of the local user; the same in every run.
        /// </summary>
        internal static readonly CSteamID LocalUser = new CSteamID(76561190000000001UL);

        public static CSteamID GetSteamID()
        {
            return LocalUser;
        }
    }
}
