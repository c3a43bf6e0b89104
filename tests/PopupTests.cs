using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The popup stack of PopupManager: the top popup shows, the ones below wait tombstoned and come
/// back as those above are dismissed; dismiss_all closes them down to one busy with its input off.
/// </summary>
public class PopupTests : EngineTest, IDisposable {
	readonly List<PopupBase> m_shown = new List<PopupBase>();
	readonly List<PopupBase> m_dismissed = new List<PopupBase>();

	PopupManager make_manager() {
		PopupManager manager = PopupManager.Instance;
		PopupBase.on_popup_show_event += m_shown.Add;
		PopupBase.on_popup_dismiss_event += m_dismissed.Add;
		Engine.step(0.02f); // Start subscribes the manager to the popups' events
		return manager;
	}

	static T make_popup<T>() where T : PopupBase {
		return new GameObject(typeof(T).Name).AddComponent<T>();
	}

	void IDisposable.Dispose() {
		PopupBase.on_popup_show_event -= m_shown.Add;
		PopupBase.on_popup_dismiss_event -= m_dismissed.Add;
		Dispose();
	}

	[Fact]
	public void popup_shown_over_another_covers_it_until_dismissed() {
		PopupManager manager = make_manager();
		PopupNoInternet first = make_popup<PopupNoInternet>();
		PopupPurchasesRestored second = make_popup<PopupPurchasesRestored>();
		Assert.False(first.gameObject.activeSelf); // made hidden

		first.show();
		second.show();

		Assert.Same(second, manager.debug_get_top_popup());
		Assert.True(second.IsShowing);
		Assert.False(first.IsShowing);
		Assert.False(first.gameObject.activeSelf);
		Assert.Equal(new PopupBase[] { first, second }, m_shown);

		second.dismiss();

		Assert.Same(first, manager.debug_get_top_popup());
		Assert.True(first.IsShowing && first.gameObject.activeSelf);
		Assert.False(second.gameObject.activeSelf);
		Assert.Equal(new PopupBase[] { second }, m_dismissed);

		first.dismiss();

		Assert.Null(manager.debug_get_top_popup());
		Assert.False(manager.is_any_active());
	}

	[Fact]
	public void popup_that_closes_itself_while_showing_never_joins_the_stack() {
		PopupManager manager = make_manager();
		PopupNoInternet below = make_popup<PopupNoInternet>();
		below.show();

		// Without a power-up to offer, the offer closes itself as it starts.
		PopupPowerUpIncent offer = make_popup<PopupPowerUpIncent>();
		offer.show();

		Assert.DoesNotContain(offer, m_shown);
		Assert.Equal(new PopupBase[] { offer }, m_dismissed);
		Assert.Same(below, manager.debug_get_top_popup());
		Assert.True(below.IsShowing);

		// Showing the top popup again neither stacks it twice nor hides it.
		below.show();
		Assert.True(below.IsShowing);
		below.dismiss();
		Assert.Null(manager.debug_get_top_popup());
	}

	[Fact]
	public void dismiss_all_closes_the_open_popups_and_stops_at_one_whose_input_is_off() {
		PopupManager manager = make_manager();
		PopupNoInternet first = make_popup<PopupNoInternet>();
		PopupPurchasesRestored second = make_popup<PopupPurchasesRestored>();
		first.show();
		second.show();

		bool completed = false;
		manager.dismiss_all(() => { completed = true; });
		Engine.run(0.5f);

		Assert.False(first.IsShowing || second.IsShowing);
		Assert.Null(manager.debug_get_top_popup());
		Assert.True(completed);

		// A popup busy with its input off is left open, with those below it.
		first.show();
		second.show();
		second.disable_input(manager);
		completed = false;
		manager.dismiss_all(() => { completed = true; });
		Engine.run(0.5f);

		Assert.True(second.IsShowing);
		Assert.Same(second, manager.debug_get_top_popup());
		Assert.False(completed);
	}
}
