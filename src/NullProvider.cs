/// <summary>
/// An AdProvider subclass with an empty constructor and no overrides.
/// </summary>
public class NullProvider : AdProvider
{
    public NullProvider()
    {
    }
}
