/*
 * Insets a RectTransform by per-device margins, given as fractions of its width and height, so
 * content keeps clear of the screen edges. The device model comes from SystemInfo, or in debug
 * builds with Toolbox.useIPhoneXLayout set, from a fixed preview string. A model without a layout
 * leaves the rect unchanged.
 */
using UnityEngine;
using System.Collections.Generic;

public class SafeZoneRect : MonoBehaviour
{

    bool _forceDeviceModel = false;

    string _deviceModel = "iPhone10,3"; // For preview purposes.

    Dictionary<string, SafeZoneLayout> _safeZones = new Dictionary<string, SafeZoneLayout>();

    class SafeZoneLayout
    {
        public float LeftMargin { get; set; }

        public float RightMargin { get; set; }

        public float TopMargin { get; set; }

        public float BottomMargin { get; set; }
    }

    void Start()
    {
        _forceDeviceModel = Toolbox.Instance.useIPhoneXLayout;

        // The layout table must be filled before the lookup below.
        SetupDeviceValues();

        string deviceModel = _forceDeviceModel ? _deviceModel : SystemInfo.deviceModel;
        if (!Debug.isDebugBuild)
        {
            deviceModel = SystemInfo.deviceModel;
        }

        SafeZoneLayout layout;

        if (!_safeZones.TryGetValue(deviceModel, out layout))
        {
            return;
        }

        RectTransform rectTransform = GetComponent<RectTransform>();

        // Margins scale with the rect: a width of 1000 gives left and right insets of about 54.19.
        float left = layout.LeftMargin * rectTransform.rect.width;
        float right = layout.RightMargin * rectTransform.rect.width;

        float top = layout.TopMargin * rectTransform.rect.height;
        float bottom = layout.BottomMargin * rectTransform.rect.height;

        Debug.Log("Setup safe zones: " + left + ", " + right + ", " + top + ", " + bottom);
        rectTransform.offsetMin = new Vector2(left, bottom);
        // offsetMax is measured from the top-right anchor, so the right and top insets are negated
        // to move those edges inward.
        rectTransform.offsetMax = new Vector2(-right, -top);
    }

    void SetupDeviceValues()
    {
        var iPhoneXLayout = new SafeZoneLayout
        {
            LeftMargin = 0.054187194f,
            RightMargin = 0.054187194f,
            TopMargin = 0f,
            BottomMargin = 0.056f
        };

        // Both model strings share one layout object.
        _safeZones["iPhone10,3"] = iPhoneXLayout;
        _safeZones["iPhone10,6"] = iPhoneXLayout;
    }
}
