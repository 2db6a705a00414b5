// Stand-in for Steam (Steamworks.NET): app and DLC ownership; with no Steam client no DLC is owned.
namespace Steamworks
{
    public struct AppId_t
    {
        public uint m_AppId;

        public AppId_t(uint value) { m_AppId = value; }
    }

    public static class SteamApps
    {
        public static bool BIsDlcInstalled(AppId_t appID) => false;
    }
}
