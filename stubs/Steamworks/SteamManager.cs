// Stand-in for Steam (Steamworks.NET's SteamManager script): Initialized only if SteamAPI.Init() succeeds, which it never does here.
using Steamworks;
using UnityEngine;

public class SteamManager : MonoBehaviour
{
    public static bool Initialized { get; private set; }

    void Awake()
    {
        Initialized = SteamAPI.Init();
    }
}
