/*
 * Records at Start whether the app runs on Android or iOS. IsMobileDevice returns false before
 * that Start runs and on other platforms.
 */
using UnityEngine;
using RSG;

public class DeviceUtil : MonoBehaviour 
{
    static bool _isMobileDevice;
    void Start()
    {
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            _isMobileDevice = true;
        }
    }
    
    public static bool IsMobileDevice() => _isMobileDevice;

    // Update is called once per frame
    void Update()
    {
        
    }
}
