// Stand-in for the game's connection and Firebase start-up helpers (global namespace):
// ConnectionManager, GARBEDORNoDestroyGameObj and GARBEDORFireBase. Each call prints one line.
using System;
using UnityEngine;

public class ConnectionManager
{
    public static ConnectionManager Instance = new ConnectionManager();

    public void init(GARBEDORNoDestroyGameObj obj)
    {
        Console.WriteLine("connection: no network here");
    }
}

// Kept across scene loads.
public class GARBEDORNoDestroyGameObj : MonoBehaviour
{
    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }
}

public static class GARBEDORFireBase
{
    public static void Init()
    {
        Console.WriteLine("firebase: analytics started");
    }
}
