// Stand-in for Steam (Steamworks.NET): app and DLC ownership; with no Steam client no DLC is owned
// (a test's own client owns the DLCs it names, see SteamAPI).
namespace Steamworks
{
    public struct AppId_t
    {
        public uint m_AppId;

        public AppId_t(uint value) { m_AppId = value; }
    }

    public static class SteamApps
    {
        public static bool BIsDlcInstalled(AppId_t appID) => System.Array.IndexOf(SteamAPI.testClientDlcs ?? new uint[0], appID.m_AppId) >= 0;
    }
}
