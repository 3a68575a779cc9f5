using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Button style popup custom behaviour
/// </summary>
public class PopupBehaviour : MonoBehaviour {

    /// <summary>
    /// Custom title
    /// </summary>
    public Text title;

    /// <summary>
    /// Custom description
    /// </summary>
    public Text description;

    /// <summary>
    /// Price text that has to be set when the popup is shown
    /// </summary>
    public Text priceText;


    /// <summary>
    /// Show a popup
    /// </summary>
    public void Show()
    {
        // If a parent is inactive, the popup stays hidden even though this object is active.
        this.gameObject.SetActive(true);
    }

    /// <summary>
    /// Hide a popup
    /// </summary>
    public void Hide()
    {
        // Deactivating also stops this object's Update calls and coroutines.
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Set a price text for the IAP button
    /// </summary>
    /// <param name="IAPName">Name of the InApp to parse the data</param>
    public void SetPriceText(string IAPName)
    {
        // if there is no price text for the popup, return
        if (priceText == null)
        {
            // The price text is optional, so the purchaser is only queried when a price label
            // exists.
            return;
        }

        // Set the price text using the Localized price receiver
        priceText.text = Singleton<Toolbox>.Instance.purchaser.GetLocalizedPrice(IAPName);
    }
}
