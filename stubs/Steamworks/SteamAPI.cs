// Stand-in for Steam (Steamworks.NET): no Steam client runs here, so it never starts.
namespace Steamworks
{
    public static class SteamAPI
    {
        public static bool Init() => false;
    }
}
