/*
 * Shows a friend's name, score and picture, and hides itself when there is no friend. Once bound
 * to a level, it repopulates with the friend that SocialManager returns for that level's index.
 * This happens whenever refresh_leaderboard runs or LeaderboardsManager reports data from
 * "GCLeaderboardsAdapter". A click opens the send-gifts popup for the bound level and friend, then
 * raises on_widget_clicked.
 */
using UnityEngine;

public class WidgetFacebookFriend : MonoBehaviour
{
#region System Members
	public static event System.Action<LevelDefinition, GCFacebookFriend> on_widget_clicked;

	[SerializeField] private UILabel m_label_name;
	[SerializeField] private UILabel m_label_score;
	[SerializeField] private UITexture m_texture_picture;
	
	private LevelDefinition m_level_definition;
	private GCFacebookFriend m_friend;
	
#endregion

#region Public Methods
	
	public void populate(GCFacebookFriend friend, int score)
	{
		populate(friend);
	
		if (m_label_score != null)
			m_label_score.text = score.ToString("N0");
	}
	
	public void populate(GCFacebookFriend friend)
	{
		m_friend = friend;
		
		if (m_friend == null)
		{
			NGUITools.SetActive(gameObject, false);
			return;
		}
		
		NGUITools.SetActive(gameObject, true);
		
		if (m_label_name != null)
			m_label_name.text = m_friend.FullName;

		if (m_texture_picture != null)
		{
			m_texture_picture.mainTexture = m_friend.Picture;
			
			// When the picture has not loaded yet, a load is requested and a coroutine polls each
			// physics step until it arrives, then swaps it in; the coroutine starts only while the
			// object is active, since an inactive object cannot run one.
			if (!m_friend.PictureLoaded)
			{
				GCFacebookManager.Instance.load_friend_picture(m_friend);
				
				if (gameObject.activeInHierarchy)
					StartCoroutine(picture_coroutine());
			}
		}
	}
	
	public void display_highest_leaderboard(LevelDefinition level_definition)
	{
		m_level_definition = level_definition;
		refresh_leaderboard();
	}
	
	public void refresh_leaderboard()
	{
		// With no level bound, the widget keeps whatever it last showed.
		if (m_level_definition == null)
			return;
		
		populate(SocialManager.Instance.get_friend_for_progression_index(m_level_definition.Index));
	}

	private System.Collections.IEnumerator picture_coroutine()
	{
		while (!m_friend.PictureLoaded)
			yield return new WaitForFixedUpdate();
		
		m_texture_picture.mainTexture = m_friend.Picture;
	}
	
	private void on_leaderboard_data_loaded_listener(string adapter_name)
	{
		if (adapter_name != "GCLeaderboardsAdapter")
			return;
		
		refresh_leaderboard();
	}
	
	public void on_click()
	{
		PopupManager.Instance.get<PopupFacebookPortraitSendGifts>().show(m_level_definition, m_friend);
		
		if (on_widget_clicked != null)
			on_widget_clicked(m_level_definition, m_friend);
	}
#endregion

#region Engine Methods

	private void OnDestroy()
	{
		// Pairs with the subscription in Awake, so the static event does not keep calling a
		// destroyed widget.
		LeaderboardsManager.s_data_loaded_event -= on_leaderboard_data_loaded_listener;
	}

	private void Awake()
	{
		LeaderboardsManager.s_data_loaded_event += on_leaderboard_data_loaded_listener;
	}
#endregion
}
