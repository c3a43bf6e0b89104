using CyveTor;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sets up the views that are always there (the two HUD bars, the toaster and, in a debug build,
/// the debug widget), shows the first screens, owns the faded background behind popups and
/// passes the back button to the view on top.
/// </summary>
public class UIManager : MonoBehaviourSingleton<UIManager>
{
	[SerializeField] private Transform m_cache_root;
	[SerializeField] private GameObject m_faded_background;

	private List<MonoBehaviour> m_faded_background_requests = new List<MonoBehaviour>();
	private HUDTop m_hud_top;
	private HUDBottom m_hud_bottom;

	/// <summary>
	/// Where views keep objects they may use again (the kingdom maps) while not showing them.
	/// </summary>
	public static Transform CacheRoot { get; private set; }

	public HUDTop HUDTop
	{
		get { return m_hud_top; }
	}

	public void setup()
	{
		MonoBehaviourSingleton<UIPrefabReferences>.Instance.setup();

		// Touches are read from the start, for whoever listens (the ads' idle time among them).
		_ = MonoBehaviourSingleton<InputManager>.Instance;

		m_hud_top = UIPrefabReferences.instantiate<HUDTop>();
		m_hud_bottom = UIPrefabReferences.instantiate<HUDBottom>();
		Toaster toaster = UIPrefabReferences.instantiate<Toaster>();

		add_child(m_hud_top);
		add_child(m_hud_bottom);
		add_child(toaster);

		if (Debug.isDebugBuild)
		{
			WidgetDebug widget_debug = UIPrefabReferences.instantiate<WidgetDebug>();

			if (widget_debug != null)
			{
				add_child(widget_debug);
				widget_debug.init();
			}
		}
	}

	/// <summary>
	/// Shows the HUD bars, then the map with the login screen over it: playing from the login
	/// screen dismisses it and leaves the map.
	/// </summary>
	public void show()
	{
		if (m_hud_top != null)
		{
			m_hud_top.show();
		}

		if (m_hud_bottom != null)
		{
			m_hud_bottom.show();
		}

		MonoBehaviourSingleton<ScreenManager>.Instance.get<ScreenMap>().show();
		MonoBehaviourSingleton<ScreenManager>.Instance.get<ScreenLogin>().show();
	}

	/// <summary>
	/// True when a view of type T under root is active.
	/// </summary>
	public bool is_active<T>(Transform root) where T : UIBase
	{
		T[] views = root != null ? root.GetComponentsInChildren<T>(false) : FindObjectsOfType<T>();

		foreach (T view in views)
		{
			if (view.gameObject.activeInHierarchy)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// The back button goes to the top popup, else the top screen, else the bottom HUD bar.
	/// </summary>
	public void navigate_backwards()
	{
		if (MonoBehaviourSingleton<TutorialManager>.Instance.is_any_active())
		{
			return;
		}

		if (MonoBehaviourSingleton<PopupManager>.Instance.is_any_active())
		{
			MonoBehaviourSingleton<PopupManager>.Instance.navigate_backwards();
		}
		else if (MonoBehaviourSingleton<ScreenManager>.Instance.is_any_active())
		{
			MonoBehaviourSingleton<ScreenManager>.Instance.navigate_backwards();
		}
		else if (m_hud_bottom != null)
		{
			m_hud_bottom.navigate_backwards();
		}
	}

	/// <summary>
	/// The background stays on while any requester wants it.
	/// </summary>
	public void enable_faded_background(MonoBehaviour requester)
	{
		if (requester != null && !m_faded_background_requests.Contains(requester))
		{
			m_faded_background_requests.Add(requester);
		}

		refresh_faded_background();
	}

	public void disable_faded_background(MonoBehaviour requester)
	{
		m_faded_background_requests.Remove(requester);
		refresh_faded_background();
	}

	/// <summary>
	/// Opens the address outside the game; without a connection the no-internet popup shows
	/// instead.
	/// </summary>
	public void open_url(string url)
	{
		if (string.IsNullOrEmpty(url))
		{
			return;
		}

		if (!NetworkStateManager.isConnected)
		{
			MonoBehaviourSingleton<PopupManager>.Instance.get<PopupNoInternet>().show();
			return;
		}

		Application.OpenURL(url);
	}

	private void refresh_faded_background()
	{
		m_faded_background_requests.RemoveAll(x => x == null);
		NGUITools.SetActive(m_faded_background, m_faded_background_requests.Count > 0);
	}

	private void add_child(Component child)
	{
		if (child != null)
		{
			GameHelper.add_child_to_parent(child.transform, transform, false);
		}
	}

	private void Awake()
	{
		MonoBehaviourSingleton<UIManager>.Instance = this;

		if (m_cache_root == null)
		{
			m_cache_root = GameHelper.add_child<Transform>(this, "CacheRoot");
			NGUITools.SetActive(m_cache_root, false);
		}

		CacheRoot = m_cache_root;
		NGUITools.SetActive(m_faded_background, false);
	}
}
