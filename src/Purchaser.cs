using UnityEngine;

/// <summary>
/// The in-app purchase switch and the restore of earlier purchases. Buying itself goes through
/// the HMS billing calls of ShopPanel and HardCurrencyStoreItem.
/// </summary>
public class Purchaser : SingletonMonoBehaviour<Purchaser>
{
    // Off hides the shop button and the ad boost's in-app button.
    public bool UseIAPs = true;

    /// <summary>
    /// A plain stand-in for the store's restore: billing here is unpaid and never answers, and
    /// every product in IAPs is consumable, so there is nothing to restore.
    /// </summary>
    public void RestorePurchases()
    {
        Debug.Log("Purchaser: no purchases to restore");
    }
}
