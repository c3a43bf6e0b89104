using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows the tutorials asked for, one at a time and never over a popup: each waits its turn in
/// order, and a tutorial already complete is dropped. Once none is left, the popups that waited
/// for the tutorials get their turn.
/// </summary>
public class TutorialManager : MonoBehaviourSingleton<TutorialManager>
{
	private class PendingTutorial
	{
		public Type TutorialType;
		public Func<TutorialBase> Create;
		public Transform Target;
		public Func<bool> CanShow;
	}

	private List<PendingTutorial> m_pending = new List<PendingTutorial>();
	private TutorialBase m_active;

	public bool is_any_active()
	{
		return m_active != null && m_active.IsShowing;
	}

	/// <summary>
	/// Queues a tutorial of type T, pointing at target, unless it is complete or already waiting.
	/// The queue is looked at on the next frame, once what asked for it has settled; a tutorial
	/// that can_show says can no longer show where the player is then is dropped.
	/// </summary>
	public void show<T>(Transform target = null, Func<bool> can_show = null) where T : TutorialBase
	{
		if (TutorialBase.is_complete(typeof(T)) || m_pending.Exists(x => x.TutorialType == typeof(T)) || (is_any_active() && m_active is T))
		{
			return;
		}

		m_pending.Add(new PendingTutorial
		{
			TutorialType = typeof(T),
			Create = () => UIPrefabReferences.instantiate<T>(transform),
			Target = target,
			CanShow = can_show
		});

		GameHelper.wait_to_call(this, show_next);
	}

	private void show_next()
	{
		while (m_pending.Count > 0 && !is_any_active() && !MonoBehaviourSingleton<PopupManager>.Instance.is_any_active())
		{
			PendingTutorial pending = m_pending[0];
			m_pending.RemoveAt(0);

			if (TutorialBase.is_complete(pending.TutorialType) || (pending.CanShow != null && !pending.CanShow()))
			{
				continue;
			}

			TutorialBase tutorial = pending.Create();

			if (tutorial != null)
			{
				m_active = tutorial;
				tutorial.show(pending.Target);
			}
		}
	}

	private void on_popup_dismiss_listener(PopupBase popup)
	{
		GameHelper.wait_to_call(this, show_next);
	}

	private void on_tutorial_dismiss_listener(TutorialBase tutorial)
	{
		if (tutorial == m_active)
		{
			m_active = null;
		}

		show_next();

		if (!is_any_active())
		{
			MonoBehaviourSingleton<PopupManager>.Instance.show_pending_popups();
		}
	}

	private void Awake()
	{
		MonoBehaviourSingleton<TutorialManager>.Instance = this;

		PopupBase.on_popup_dismiss_event += on_popup_dismiss_listener;
		TutorialBase.on_tutorial_dismiss_event += on_tutorial_dismiss_listener;
	}

	private void OnDestroy()
	{
		PopupBase.on_popup_dismiss_event -= on_popup_dismiss_listener;
		TutorialBase.on_tutorial_dismiss_event -= on_tutorial_dismiss_listener;
	}
}
