// Stand-in for the Swrve SDK's SwrveComponent: the scene component holding the SDK; created on first use.
using UnityEngine;

public class SwrveComponent : MonoBehaviour
{
    static SwrveComponent instance;
    SwrveSDK sdk;

    public static SwrveComponent Instance
    {
        get
        {
            if (instance == null)
            {
                var go = new GameObject("SwrveComponent");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<SwrveComponent>();
            }
            return instance;
        }
    }

    public SwrveSDK SDK => sdk ?? (sdk = new SwrveSDK());
}
