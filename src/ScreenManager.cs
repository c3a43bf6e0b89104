/*
 * Creates each screen from its prefab under a root the first time it is asked for, then reuses it.
 * A stack of shown screens is built from ScreenBase's static events, which are subscribed in
 * Awake. Showing a new screen tombstones the old top screen, or turns off the main camera if the
 * stack was empty. A dismissed screen leaves the stack, and the new top shows, or the camera turns
 * back on.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ScreenManager : MonoBehaviourSingleton<ScreenManager>
{
	[SerializeField] private Transform m_screens_root = null;
	
	private Dictionary<Type, ScreenBase> m_screens = new Dictionary<Type, ScreenBase>();
	private List<ScreenBase> m_screen_stack = new List<ScreenBase>();
	
	public T get<T>() where T : ScreenBase
	{
		ScreenBase screen = null;
		
		// A missing screen is created here, so get never returns a screen that was not cached.
		if (!m_screens.TryGetValue(typeof(T), out screen))
		{
			screen = instantiate_screen<T>();
		}
		
		return screen as T;
	}
	
	public bool is_instantiated<T>() where T : ScreenBase
	{
		return m_screens.ContainsKey(typeof(T));
	}
	
	public bool is_active<T>() where T : ScreenBase
	{
		if (MonoBehaviourSingleton<UIManager>.Instance.is_active<T>(m_screens_root))
		{
			// When T is ScreenBase itself, UIManager's answer stands. For a subclass, the cached
			// screen's own active flag must also be set.
			return typeof(T).IsSubclassOf(typeof(ScreenBase)) ? get<T>().gameObject.activeSelf : true;
		}
		
		return false;
	}
	
	public bool is_any_active()
	{
		foreach (ScreenBase screen in m_screen_stack)
		{
			if (screen.IsShowing)
			{
				return true;
			}
		}

		return is_active<ScreenBase>();
	}

	public void navigate_backwards()
	{
		if (m_screen_stack.Count > 0)
		{
			m_screen_stack[m_screen_stack.Count - 1].navigate_backwards();
		}
	}

	public bool toggle_input_top_screen(MonoBehaviour requester, bool enable)
	{
		if (m_screen_stack.Count > 0)
		{
			ScreenBase top_screen = m_screen_stack[m_screen_stack.Count - 1];

			if (enable)
			{
				top_screen.enable_input(requester);
			}
			else
			{
				top_screen.disable_input(requester);
			}

			return true;
		}

		return false;
	}

	public bool dismiss_top_screen()
	{
        // A lone login screen is never dismissed.
        if (m_screen_stack.Count == 1 && m_screen_stack[0] == get<ScreenLogin>())
        {
            return false;
        }

		if (m_screen_stack.Count > 0)
		{
			m_screen_stack[m_screen_stack.Count - 1].dismiss();
			return true;
		}

		return false;
	}
	
	public ScreenBase debug_get_top_screen()
	{
		if (!Debug.isDebugBuild || m_screen_stack.Count == 0)
		{ 
			return null; 
		}
		
		return m_screen_stack[m_screen_stack.Count - 1];
	}
	
	private void on_screen_show_listener(ScreenBase screen)
	{
		// A screen already on the stack is not pushed again.
		if (screen != null && !m_screen_stack.Contains(screen))
		{
			if (m_screen_stack.Count > 0) // This covers instandtiation period
			{
				m_screen_stack[m_screen_stack.Count - 1].tombstone(this);
			}
			else
			{
				Main.Camera.enabled = false;
			}
			
			m_screen_stack.Add(screen);
		}
	}

	private void on_screen_dismiss_listener(ScreenBase screen)
	{
		if (screen != null && m_screen_stack.Contains(screen))
		{
			m_screen_stack.Remove(screen);
			
			if (m_screen_stack.Count > 0)
			{
				m_screen_stack[m_screen_stack.Count - 1].show();
			}
			else
			{
				Main.Camera.enabled = true;
			}
		}
		
		// A collection runs on every dismiss event, even for a screen that is not on the stack.
		System.GC.Collect();
	}

	private T instantiate_screen<T>() where T : ScreenBase
	{
		ScreenBase screen = UIPrefabReferences.instantiate<T>(true);
		GameHelper.add_child_to_parent(screen.transform, m_screens_root);
		m_screens[typeof(T)] = screen;
		return screen as T;
	}

	private void Awake()
	{
		MonoBehaviourSingleton<ScreenManager>.Instance = this;
		ScreenBase.on_screen_show_event += on_screen_show_listener;
		ScreenBase.on_screen_dismiss_event += on_screen_dismiss_listener;
	}
}
