// Stands in for the prefab AudioSource: the game's two audio sources are made from it (AudioSource, AudioListener, AudioManager).
using UnityEngine;

public static class AudioPrefab
{
    public static void Register()
    {
        EngineLoop.RegisterPrefab("AudioSource", Build);
    }

    static GameObject Build()
    {
        GameObject go = new GameObject("AudioSource");
        go.AddComponent<AudioSource>().clip = Resources.Load<AudioClip>("music_menu");
        go.AddComponent<AudioListener>().enabled = false;
        go.AddComponent<AudioManager>();
        return go;
    }
}
