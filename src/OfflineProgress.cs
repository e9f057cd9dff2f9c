using System;
using System.Collections.Generic;

/// <summary>
/// What a stretch of simulated time earned: its length and, per currency, the change it made
/// (deltas, not totals, so the offline offer can grant them a second time).
/// </summary>
public class OfflineProgress {
	public TimeSpan TimeSpan { get; private set; }
	public List<IncrementalAmount> Diff { get; private set; }

	public OfflineProgress(TimeSpan timeSpan, List<IncrementalAmount> diff) {
		TimeSpan = timeSpan;
		Diff = diff;
	}
}
