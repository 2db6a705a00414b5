// Stand-in for Steam (Steamworks.NET): achievements and stats; with no Steam client nothing is stored.
namespace Steamworks
{
    public static class SteamUserStats
    {
        public static bool SetAchievement(string pchName) => false;

        public static bool StoreStats() => false;
    }
}
