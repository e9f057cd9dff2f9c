/// <summary>
/// An in-app product of the store, bought by its product id (see IAPs).
/// </summary>
public class IAP
{
    public string ProductId;
}
