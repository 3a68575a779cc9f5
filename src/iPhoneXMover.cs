/*
 * At start, shifts the object's x and y by positionToMove when the device model matches either of
 * two listed identifiers. In debug builds the Toolbox flag can force the first identifier; other
 * builds always use the real model.
 */
using System;
using UnityEngine;

public class iPhoneXMover : MonoBehaviour {
    [SerializeField]
    private Vector3 positionToMove;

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
            transform.position = new Vector3( transform.position.x + positionToMove.x,
                                              transform.position.y + positionToMove.y,
                                              transform.position.z);
        }
	}
}
