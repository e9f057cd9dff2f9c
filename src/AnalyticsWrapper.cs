/*
 * Static entry points for analytics calls: purchases, resource spending and gains, level start,
 * failure and completion, design events and errors. Callers such as DinoAnalytics send game events
 * through these methods.
 */
using UnityEngine;

public static class AnalyticsWrapper
{
	//Settings
	public static string androidSignature;

	static AnalyticsWrapper()
	{
	}

    public static void BussinessEvent(string currency, int amount, string itemType, string itemId, string cartType, string receipt)
	{
    }

	public static void SpendResourceEvent(string currency, float amount, string itemType, string itemId) {
    }

	public static void GainResourceEvent(string currency, float amount, string itemType, string itemId) {
    }

    public static void LevelStarted(string level)
    {
	}

	public static void LevelFailed(string level)
    {
	}

	public static void LevelCompleted(string level)
	{
	}

	/// <summary>
	/// The overload below sends a design event name without a value.
	/// </summary>
	public static void DesignEvent(string eventName, float eventValue) {
    }

	public static void DesignEvent(string eventName) {
    }

    public static void ErrorEvent(int severity, string error) {
    }
}
