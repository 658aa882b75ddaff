using UnityEngine;

/// <summary>
/// One shared T: made on first use on a GameObject of its own, which is kept through scene loads.
/// </summary>
public class UnitySingleton<T> where T : Component, new()
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject obj = new GameObject(typeof(T).Name);
                instance = obj.AddComponent<T>();
                Object.DontDestroyOnLoad(obj);
            }
            return instance;
        }
    }
}
