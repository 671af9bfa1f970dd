/*
 * Stand-in for the Unity engine's scene manager.
 */
using System;

namespace UnityEngine.SceneManagement;

public static class SceneManager
{
    public static event Action<object, object> sceneLoaded;

    public static void LoadScene(string name)
    {
        BoxCollider.scene.Clear();
        sceneLoaded?.Invoke(name, null);
    }
}
