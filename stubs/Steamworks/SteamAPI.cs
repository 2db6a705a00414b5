// Stand-in for Steam (Steamworks.NET): no Steam client runs here, so it never starts; only a
// test's own call may start one (owning the DLCs it names).
namespace Steamworks
{
    public static class SteamAPI
    {
        /// <summary>Set by a test only: a Steam client that owns these DLC app ids.</summary>
        public static uint[] testClientDlcs;

        public static bool Init() => testClientDlcs != null;
    }
}
