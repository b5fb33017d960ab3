/*
 * Sends achievement progress to the active social platform, then logs the id together with the
 * success flag that the platform reports back.
 */
using UnityEngine;

public static class Achievements {
	public static void Unlock(string achievementId, double progress) {
		Social.ReportProgress (achievementId, progress,
			success => {
			Debug.Log("Unlocking achievement: " + achievementId + " (" + success + ")");
		});
	}
}
