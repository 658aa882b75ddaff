// Stand-in for the ad server, which does not run here: it answers yes to every network and slot,
// unless the environment variable ADS_REFUSE lists that "network:slot" (comma-separated), then no.
using System;
using UnityEngine;

public class HttpWork : MonoBehaviour
{
    public void GetCanShowAd(string network, string slot, Action<bool> callback)
    {
        string refused = Environment.GetEnvironmentVariable("ADS_REFUSE") ?? "";
        callback(Array.IndexOf(refused.Split(','), network + ":" + slot) < 0);
    }
}
