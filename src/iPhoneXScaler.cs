/*
 * At start, sets a uniform scale of scaleFactor when the device model matches either of two listed
 * identifiers; this replaces the current scale rather than multiplying it. Only debug builds honor
 * the Toolbox flag that forces a match.
 */
using System;
using UnityEngine;

public class iPhoneXScaler : MonoBehaviour {
    [SerializeField]
    private float scaleFactor;

    bool _forceDeviceModel = false;
    string _deviceModel = "iPhone10,3";

    // Use this for initialization
    void Start () {
        _forceDeviceModel = Toolbox.Instance.useIPhoneXLayout;
        String deviceModel = _forceDeviceModel ? _deviceModel : SystemInfo.deviceModel;
        if(!Debug.isDebugBuild)
        {
            deviceModel = SystemInfo.deviceModel;
        }

        if( deviceModel.Equals( "iPhone10,3" ) || 
            deviceModel.Equals( "iPhone10,6" ) )
        {
            transform.localScale = new Vector3( scaleFactor, scaleFactor, scaleFactor );
        }
    }
}
