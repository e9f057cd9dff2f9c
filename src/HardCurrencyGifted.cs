/*
 * A panel type that behaves exactly like HardCurrencyPurchased.
 */
using UnityEngine.UI;

public class HardCurrencyGifted : HardCurrencyPurchased
{
}
