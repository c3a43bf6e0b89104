/*
 * Checks that SessionManager's resume event reports a new session after a pause longer than
 * NEW_SESSION_SECONDS and the same session after a shorter one, by pausing the engine, stepping
 * the clock and resuming.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class FrameworkSessionTests : EngineTest {
	/// <summary>Sends the app away for the given seconds and returns what the resume event said.</summary>
	static List<bool> away_for(float seconds) {
		var returns = new List<bool>();
		Action<bool> on_resume = is_new_session => returns.Add(is_new_session);
		SessionManager.OnApplicationResumeEvent += on_resume;
		try {
			Engine.pause(true);
			Engine.step(seconds);
			Engine.pause(false);
		}
		finally { SessionManager.OnApplicationResumeEvent -= on_resume; }
		return returns;
	}

	[Fact]
	public void a_long_absence_returns_as_a_new_session() {
		// Sixty seconds past the threshold keeps the case clear of the boundary.
		Assert.Equal(new[] { true }, away_for(SessionManager.NEW_SESSION_SECONDS + 60f));
	}

	[Fact]
	public void a_short_absence_returns_to_the_same_session() {
		Assert.Equal(new[] { false }, away_for(SessionManager.NEW_SESSION_SECONDS - 60f));
	}
}
