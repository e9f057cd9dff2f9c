// The ironSource ad SDK is not part of this build, so this provider is a plain stand-in: it has
// no video to show and grants no reward (everything comes from AdProvider).

/// <summary>
/// The ironSource back-end AdManager switches to at Start.
/// </summary>
public class IronSourceProvider : AdProvider
{
}
