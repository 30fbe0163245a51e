// Plain stand-in of the Unbiased Time plugin: the time comes from the system clock.
using System;
using UnityEngine;

public class UnbiasedTime : MonoBehaviour
{
    static UnbiasedTime s_Instance;

    public static UnbiasedTime Instance
    {
        get
        {
            if (s_Instance == null)
            {
                var go = new GameObject("UnbiasedTimeSingleton");
                s_Instance = go.AddComponent<UnbiasedTime>();
                DontDestroyOnLoad(go);
            }
            return s_Instance;
        }
    }

    void Awake()
    {
        s_Instance = this;
    }

    public DateTime Now()
    {
        return DateTime.Now;
    }
}
