using UnityEngine;

/// <summary>
/// Always shows the Android object and hides the iOS one, whatever platform the app runs on.
/// </summary>
public class AndroidIOSChooser : MonoBehaviour {
    public GameObject objectAndroid;
    public GameObject objectIOS;
    void Start()
    {
        objectAndroid.SetActive(true);
        objectIOS.SetActive(false);
    }
}
