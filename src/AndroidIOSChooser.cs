using UnityEngine;

/// <summary>
/// Shows the iOS object on iOS and the Android object on any other platform, hiding the other.
/// </summary>
public class AndroidIOSChooser : MonoBehaviour {
    public GameObject objectAndroid;
    public GameObject objectIOS;
    void Start()
    {
        objectAndroid.SetActive(Application.platform != RuntimePlatform.IPhonePlayer);
        objectIOS.SetActive(Application.platform == RuntimePlatform.IPhonePlayer);
    }
}
