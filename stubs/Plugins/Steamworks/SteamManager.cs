// Stand-in for Steamworks.NET's sample SteamManager component, not the library's file: written
// from its callers. Put on a scene object, it initialises the local Steam stand-in in Awake, keeps
// itself over scene loads and runs SteamAPI.RunCallbacks each frame. Without one in the scene,
// Initialized is false and no Steam results are delivered.
using Steamworks;
using UnityEngine;

public class SteamManager : MonoBehaviour
{
    private static SteamManager s_instance;
    private bool m_bInitialized;

    public static bool Initialized
    {
        get { return s_instance != null && s_instance.m_bInitialized; }
    }

    private void Awake()
    {
        if (s_instance != null)
        {
            Destroy(gameObject);
            return;
        }
        s_instance = this;
        DontDestroyOnLoad(gameObject);
        m_bInitialized = SteamAPI.Init();
    }

    private void OnDestroy()
    {
        if (s_instance != this) return;
        s_instance = null;
        if (m_bInitialized) SteamAPI.Shutdown();
    }

    private void Update()
    {
        if (m_bInitialized) SteamAPI.RunCallbacks();
    }
}
