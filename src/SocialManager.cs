/*
 * Connects the game to Facebook and other social services. setup subscribes this class's listeners
 * to Facebook, leaderboard, level and session events, and starts the Facebook, Game Center and
 * Google Play Games managers. Daily invite and request quotas live in SaveSystem counters that
 * drop to zero once a network timer, restarted by each completed send, has run out. Each friend
 * can receive a given request type only once per day. When Facebook user and friend data arrive,
 * cloud data is loaded and the leaderboard is parsed into friend ids grouped by levels completed.
 * Up to three friends can be stored as unlockers, and feed posts pause the world until Facebook
 * reports a result.
 */
using UnityEngine;
using System.Collections.Generic;
using DalraTec.Facebook;
using DalraTec.ABTest;

/// <summary>
/// Awake registers this component as the singleton. setup must run before quotas, leaderboards or
/// rewards update, since no listener is subscribed until then.
/// </summary>
public class SocialManager : MonoBehaviourSingleton<SocialManager>
{
    /// <summary>
    /// Prefix for feed-post pictures. post_to_feed appends the picture name, so "hero.png" becomes
    /// FACEBOOK_URL_BASE + "hero.png".
    /// </summary>
    public const string FACEBOOK_URL_BASE = "https://media.example/facebook/";
    
    // serialized
    [SerializeField]
    private PlayerResourceChangeData m_facebook_login_reward = null;

    // non serialized
    static readonly System.Uri FEED_POST_APP_URI = new System.Uri("https://go.onelink.me/ONELINK_APP_ID?pid=Social_Facebook&c=Wall_Posts&af_web_dp=https%3A%2F%2Ffb.me%2FFACEBOOK_APP_LINK_ID");

    /// <summary>
    /// Persisted flag marking that the one-time Facebook login reward has been paid.
    /// </summary>
    private const string FACEBOOK_LOGIN_REWARD_SAVE_KEY = "Social::LoginReward";
    /// <summary>
    /// Name of a network timer that is restarted for a full day on each completed app invite. Its
    /// expiry lets can_send_invites zero the invite count.
    /// </summary>
    private const string FACEBOOK_INVITE_DATE_TIMER_KEY = "Social::InviteDate";
    private const string FACEBOOK_INVITE_COUNT_SAVE_KEY = "Social::InviteCount";
    /// <summary>
    /// Formatted with request type and friend id, so type "Lives" and friend "42" give
    /// "Social::RequestLivesFriendId42". It stores the date that friend was last sent that type.
    /// </summary>
    private const string FACEBOOK_REQUEST_SAVE_KEY = "Social::Request{0}FriendId{1}";
    private const string FACEBOOK_REQUEST_DATE_TIMER_KEY = "Social::RequestDate";
    private const string FACEBOOK_REQUEST_COUNT_SAVE_KEY = "Social::RequestCount";
    /// <summary>
    /// Formatted with a slot index from 0 to 2. Each slot holds one unlock friend's id, or an empty
    /// string when free.
    /// </summary>
    private const string FACEBOOK_UNLOCK_FRIEND_SAVE_KEY = "Social::UnlockFriend{0}";
    /// <summary>
    /// Indexed by the number of levels a friend has completed, each entry holding the ids at that
    /// progress. It stays null until the first leaderboard parse, and an inner entry stays null
    /// until some friend lands at that index.
    /// </summary>
    private List<List<string>> m_friends_at_progression_index = null;
    private const string GAME_NAME = "Brick Breaker Hero!";
    /// <summary>
    /// Attribute name under which the current Facebook id is passed to the A/B test manager.
    /// </summary>
    private const string FACEBOOK_ID_ATTRIBUTE_KEY = "facebook_id";

    // public properties
    public static event System.Action on_leaderboard_parse_complete_event = null;
    /// <summary>
    /// Reset to Invalid when an app invite fails; this class never sets any other value.
    /// </summary>
    public static InviteSource LastPlaceInviteWasClicked { get; set; }
    public bool IsLeaderboardLoaded { get; private set; }
    /// <summary>
    /// Captured from the current level definition each time LevelManager reports that level setup
    /// is complete.
    /// </summary>
    public float ScoreAtLevelStart { get; private set; }

    public PlayerResourceChangeData FacebookLoginReward
    {
        get
        {
            return m_facebook_login_reward;
        }
    }
    
    /// <summary>
    /// Invites sent in the current day window. The value is persisted so the quota survives
    /// restarts, and only this class writes it.
    /// </summary>
    public int NumInviteSent
    {
        get
        {
            return SaveSystem.get_int(FACEBOOK_INVITE_COUNT_SAVE_KEY, 0);
        }
        private set
        {
            SaveSystem.set_int(FACEBOOK_INVITE_COUNT_SAVE_KEY, value);
        }
    }

    public int NumRequestSent
    {
        get
        {
            return SaveSystem.get_int(FACEBOOK_REQUEST_COUNT_SAVE_KEY, 0);
        }
        private set
        {
            SaveSystem.set_int(FACEBOOK_REQUEST_COUNT_SAVE_KEY, value);
        }
    }

    /// <summary>
    /// Clamped at zero, so an A/B limit below the count already sent gives 0 rather than a negative
    /// value. For example, a limit of 5 with 7 sent yields 0.
    /// </summary>
    public int NumRemainingInvites
    {
        get
        {
            return Mathf.Max(0, ABVariables.FACEBOOK_INVITE_LIMIT_PER_DAY.Value - NumInviteSent);
        }
    }

    /// <summary>
    /// Time left on the invite timer; can_send_invites treats zero or less as an expired window.
    /// </summary>
    public System.TimeSpan TimeToInviteCountReset
    {
        get
        {
            return CoreTech.TimerManager.get_time_remaining(FACEBOOK_INVITE_DATE_TIMER_KEY);
        }
    }

    public int NumRemainingRequests
    {
        get
        {
            return Mathf.Max(0, ABVariables.FACEBOOK_REQUEST_LIMIT_PER_DAY.Value - NumRequestSent);
        }
    }

    public System.TimeSpan TimeToRequestCountReset
    {
        get
        {
            return CoreTech.TimerManager.get_time_remaining(FACEBOOK_REQUEST_DATE_TIMER_KEY);
        }
    }

    /// <summary>
    /// Persisted, so the login reward is paid once per save rather than once per login.
    /// </summary>
    public bool HasCollectedFacebookLoginReward
    {
        get
        {
            return SaveSystem.get_bool(FACEBOOK_LOGIN_REWARD_SAVE_KEY, false);
        }
        private set
        {
            SaveSystem.set_bool(FACEBOOK_LOGIN_REWARD_SAVE_KEY, value);
        }
    }

    // debug
    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    [System.Diagnostics.Conditional("DEBUG")]
    public void debug_delete_save_data()
    {
        // Removes every key with the Social:: prefix: quotas, per-friend request dates, unlock
        // slots and the reward flag.
        SaveSystem.delete_matching_keys("Social::");
    }

    // debug
    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    [System.Diagnostics.Conditional("DEBUG")]
    public void debug_send_app_request(List<string> friend_ids, string app_request_type)
    {
        // Runs the request-completed path directly, updating the quota, the timer and per-friend
        // dates without contacting Facebook.
        on_app_request_completed_listener(friend_ids, app_request_type);
    }

    // public methods
    public void setup()
    {
        // Events
        GCFacebookManager.on_app_invite_completed_event += on_app_invite_completed_listener;
        GCFacebookManager.on_app_invite_failed_event += on_app_invite_failed_listener;
        GCFacebookManager.on_app_request_completed_event += on_app_request_completed_listener;
        GCFacebookManager.on_current_user_updated_event += on_current_user_updated_listener;
        GCFacebookManager.on_friends_loaded_event += on_friends_loaded_listener;
        GCFacebookManager.on_login_complete_event += on_login_complete_listener;
        GCFacebookManager.on_logout_complete_event += on_logout_complete_listener;
        // Leaderboard data triggers the friends-by-progress parse, which is the only place
        // IsLeaderboardLoaded becomes true.
        LeaderboardsManager.s_data_loaded_event += on_leaderboard_data_loaded_listener;
        LeaderboardsManager.s_post_fail_event += on_post_score_failed_listener;
        LeaderboardsManager.s_post_success_event += on_post_score_success_listener;
        LevelManager.on_level_setup_complete_event += on_level_setup_complete_listener;
        SessionManager.OnApplicationResumeEvent += on_application_resume_listener;

        // user id set-up
        UserIDs.default_id_waterfall = new UserIDType[] { UserIDType.Facebook };

        // gc social managers
        GCFacebookManager.Instance.initialize(false);
        // Game Center and Google Play Games log in automatically only once the player's
        // progression index reaches the A/B-tested level for each; before that they initialize
        // without auto-login.
        GCGameCenterManager.initialize(MonoBehaviourSingleton<LevelManager>.Instance.CurrentProgressionIndex >= ABVariables.GC_AUTO_LOGIN_LEVEL.Value);
        GCGooglePlayGamesManager.Instance.initialize(MonoBehaviourSingleton<LevelManager>.Instance.CurrentProgressionIndex >= ABVariables.GPG_AUTO_LOGIN_LEVEL.Value, false, Debug.isDebugBuild);
        Achievements.on_setup();
    }

    /// <summary>
    /// Deletes pending Facebook requests whose type, after "Agreement" is removed, names no player
    /// resource. For example, "CoinsAgreement" is checked as "Coins". Types containing MysteryGift
    /// are kept without the check, and all collected requests are deleted in one call.
    /// </summary>
    public void clean_up_requests()
    {
        List<GCFacebookRequest> requests = new List<GCFacebookRequest>(GCFacebookManager.Instance.Requests.Count);
        for (int i = 0; i < GCFacebookManager.Instance.Requests.Count; ++i)
        {
            GCFacebookRequest request = GCFacebookManager.Instance.Requests[i];
            string resource_id = request.RequestType.Replace("Agreement", string.Empty);

            if(resource_id.Contains("MysteryGift"))
            {
                continue;
            }

            PlayerResourceType resource_type = MonoBehaviourSingleton<PlayerResourceManager>.Instance.get_player_resource_type(resource_id);
            if (resource_type == PlayerResourceType.Invalid)
            {
                requests.Add(request);
            }
        }

        GCFacebookManager.Instance.delete_app_request(requests, false);
    }

    /// <summary>
    /// Requires a Facebook login. If the day window has passed, the count is set back to zero
    /// before the remaining quota is checked. The reset happens only here, so NumInviteSent can
    /// hold the old count until this method runs.
    /// </summary>
    public bool can_send_invites()
    {
        if(GCFacebookManager.Instance.IsLoggedIn == false)
        {
            return false;
        }

        if(TimeToInviteCountReset.TotalSeconds <= 0)
        {
            NumInviteSent = 0;
        }

        return NumRemainingInvites > 0;
    }

    /// <summary>
    /// Works like can_send_invites but skips the login check. The reset to zero likewise happens
    /// only when this method is called.
    /// </summary>
    public bool can_send_requests()
    {
        if(TimeToRequestCountReset.TotalSeconds <= 0)
        {
            NumRequestSent = 0;
        }

        return NumRemainingRequests > 0;
    }

    /// <summary>
    /// Keeps friends whose last request of this type is at least Main.MINUTES_IN_DAY minutes older
    /// than NetworkTime.LastConfirmedDate. A friend never sent this type reads the default
    /// DateTime, the earliest possible date, so the gap is huge and they qualify.
    /// </summary>
    public List<GCFacebookFriend> get_available_friends(string app_request_type)
    {
        List<GCFacebookFriend> result = new List<GCFacebookFriend>(GCFacebookManager.Instance.Friends.Count);

        for (int i = 0; i < GCFacebookManager.Instance.Friends.Count; ++i)
        {
            string save_key = string.Format(FACEBOOK_REQUEST_SAVE_KEY, app_request_type, GCFacebookManager.Instance.Friends[i].Id);
            System.DateTime modifiedDate = SaveSystem.get_date(save_key, new System.DateTime());
            double minutesDelta = (NetworkTime.LastConfirmedDate - modifiedDate).TotalMinutes;

            if (minutesDelta >= Main.MINUTES_IN_DAY)
            {
                result.Add(GCFacebookManager.Instance.Friends[i]);
            }
        }

        return result;
    }

    /// <summary>
    /// Returns the first friend recorded at exactly this many completed levels. It returns null
    /// when the leaderboard isn't parsed, the user is logged out, the index is out of range or
    /// nobody is at that progress.
    /// </summary>
    public GCFacebookFriend get_friend_for_progression_index(int index)
    {
        if(IsLeaderboardLoaded == false || GCFacebookManager.Instance.IsLoggedIn == false)
        {
            return null;
        }

        if(GameHelper.is_index_valid(m_friends_at_progression_index, index) == false)
        {
            return null;
        }

        if(m_friends_at_progression_index[index] == null || m_friends_at_progression_index[index].Count == 0)
        {
            return null;
        }

        return GCFacebookManager.Instance.get_friend(m_friends_at_progression_index[index][0]);
    }

    /// <summary>
    /// Stores the friend in the first empty of three slots and grants one UnlockLevel from
    /// Facebook. Slots fill in order, so finding the friend before any empty slot means they are
    /// already stored and nothing is granted. With slots "a","","" and friend "b", slot 1 gets "b".
    /// When all three slots hold other friends, nothing happens.
    /// </summary>
    public void add_unlock_friend(GCFacebookFriend friend)
    {
        for (int i = 0; i < 3; ++i)
        {
            string key = string.Format(FACEBOOK_UNLOCK_FRIEND_SAVE_KEY, i);
            string save_id = SaveSystem.get_string(key, string.Empty);

            // already have
            if (save_id == friend.Id)
            {
                break;
            }

            if (string.IsNullOrEmpty(save_id))
            {
                MonoBehaviourSingleton<PlayerResourceManager>.Instance.add_amount(PlayerResourceType.UnlockLevel, 1, PlayerResourceSource.Facebook);
                SaveSystem.set_string(key, friend.Id);

                break;
            }
        }
    }

    /// <summary>
    /// Takes back every UnlockLevel granted from Facebook and empties all three slots, so
    /// add_unlock_friend can grant again.
    /// </summary>
    public void clear_unlock_friends()
    {
        MonoBehaviourSingleton<PlayerResourceManager>.Instance.remove_all(PlayerResourceType.UnlockLevel, PlayerResourceSource.Facebook);

        for (int i = 0; i < 3; ++i)
        {
            string key = string.Format(FACEBOOK_UNLOCK_FRIEND_SAVE_KEY, i);
            SaveSystem.set_string(key, string.Empty);
        }
    }

    /// <summary>
    /// Always holds three entries, each being whatever get_friend returns for the stored id,
    /// including for an empty slot.
    /// </summary>
    public GCFacebookFriend[] get_unlock_friends()
    {
        GCFacebookFriend[] result = new GCFacebookFriend[3];

        for(int i = 0; i < 3; ++i)
        {
            result[i] = get_unlock_friend(i);
        }

        return result;
    }	

    public GCFacebookFriend get_unlock_friend(int index)
    {
        string key = string.Format(FACEBOOK_UNLOCK_FRIEND_SAVE_KEY, index);
        string save_id = SaveSystem.get_string(key, string.Empty);

        return GCFacebookManager.Instance.get_friend(save_id);
    }

    // event callbacks
    private void on_app_invite_completed_listener(List<string> friend_ids, string request_id)
    {
        // Only completions with the "AppInvite" id count against the invite quota. The timer is
        // cleared and restarted so the day window runs from the latest send, and the count rises
        // by the number of friends invited.
        if(request_id == "AppInvite")
        {
            CoreTech.TimerManager.clear_timer(FACEBOOK_INVITE_DATE_TIMER_KEY);
            CoreTech.TimerManager.add_network_timer(FACEBOOK_INVITE_DATE_TIMER_KEY, System.TimeSpan.FromMinutes(Main.MINUTES_IN_DAY));
            NumInviteSent += friend_ids.Count;
        }
    }

    private void on_app_invite_failed_listener(string reason)
    {
        LastPlaceInviteWasClicked = InviteSource.Invalid;
    }

    private void on_app_request_completed_listener(List<string> friend_ids, string app_request_type)
    {
        // Every completed request, whatever its type, restarts the request window and adds one to
        // the count per recipient.
        CoreTech.TimerManager.clear_timer(FACEBOOK_REQUEST_DATE_TIMER_KEY);
        CoreTech.TimerManager.add_network_timer(FACEBOOK_REQUEST_DATE_TIMER_KEY, System.TimeSpan.FromMinutes(Main.MINUTES_IN_DAY));        
        NumRequestSent += friend_ids.Count;

        // Stamps each recipient with the current network date for this type; get_available_friends
        // reads this stamp to hide them for a day.
        for(int i = 0; i < friend_ids.Count; ++i)
        {
            string save_key = string.Format(FACEBOOK_REQUEST_SAVE_KEY, app_request_type, friend_ids[i]);
            SaveSystem.set_date(save_key, NetworkTime.LastConfirmedDate);
        }
    }

    private void on_current_user_updated_listener(GCFacebookFriend current_user)
    {
        // The Facebook id is shared with A/B testing and metrics on every user update, even after
        // the leaderboard is loaded.
        Dictionary<string, object> user_attributes = new Dictionary<string, object>()
        {
            { FACEBOOK_ID_ATTRIBUTE_KEY, current_user.Id }
        };
        Singleton<ABTestManager>.Instance.update_user_attributes(user_attributes);

        Metrics.user_id = current_user.Id;

        if (IsLeaderboardLoaded)
        {
            return;
        }

        // Cloud data needs both the user and the friend list. If friends aren't loaded yet,
        // on_friends_loaded_listener starts the load when they arrive.
        if (GCFacebookManager.Instance.FriendIds == null || GCFacebookManager.Instance.FriendIds.Count == 0)
        {
            return;
        }

        GCCloudDataHandler.load_data(GCFacebookManager.Instance.CurrentUser.Id, GCFacebookManager.Instance.CurrentUser.SecondaryIds, GCFacebookManager.Instance.FriendIds);
    }

    private void on_friends_loaded_listener()
    {
        if (IsLeaderboardLoaded)
        {
            return;
        }

        // Mirror of the check in on_current_user_updated_listener: without a current user, the
        // load waits for that listener.
        if(GCFacebookManager.Instance.CurrentUser == null)
        {
            return;
        }

        GCCloudDataHandler.load_data(GCFacebookManager.Instance.CurrentUser.Id, GCFacebookManager.Instance.CurrentUser.SecondaryIds, GCFacebookManager.Instance.FriendIds);
    }

    private void on_login_complete_listener()
    {
        // A zero-amount reward leaves the flag unset, so a later nonzero reward can still be paid
        // once. The flag is saved before the resources are granted.
        if(HasCollectedFacebookLoginReward || m_facebook_login_reward.ChangeAmount == 0)
        {
            return;
        }

        HasCollectedFacebookLoginReward = true;
        MonoBehaviourSingleton<PlayerResourceManager>.Instance.add_amount(m_facebook_login_reward, PlayerResourceSource.Facebook);
    }

    private void on_logout_complete_listener()
    {
        // Clearing the flag lets the next user or friends update trigger a fresh cloud load and
        // parse.
        IsLeaderboardLoaded = false;
    }

    private void on_leaderboard_data_loaded_listener(string adapter_name)
    {
        // Only results from GCLeaderboardsAdapter are parsed; loads from other adapters are
        // ignored.
        if(adapter_name != "GCLeaderboardsAdapter")
        {
            return;
        }

        // Sized once to the number of level definitions, plus one for friends who completed them
        // all. Later parses reuse it and only clear the inner lists.
        if(m_friends_at_progression_index == null)
        {
            int num_levels = MonoBehaviourSingleton<LevelManager>.Instance.LevelDefinitions.Count;
            m_friends_at_progression_index = new List<List<string>>(num_levels + 1);
            for(int i = 0; i <= num_levels; ++i)
            {
                m_friends_at_progression_index.Add(null);
            }
        }

        // The inner lists are cleared rather than rebuilt, so entries from an earlier parse don't
        // carry into this one.
        for (int i = 0; i < m_friends_at_progression_index.Count; ++i)
        {
            if (m_friends_at_progression_index[i] != null)
            {
                m_friends_at_progression_index[i].Clear();
            }
        }

        string my_id = GCFacebookManager.Instance.CurrentUser.Id;
        List<string> level_ids = LeaderboardsManager.loaded_level_ids;
        for (int i = 0; i < level_ids.Count; ++i)
        {
            List<LevelUserScorePair> level_leaderboard = LeaderboardsManager.get_level_leaderboard(level_ids[i]);
            for (int j = 0; j < level_leaderboard.Count; ++j)
            {
                string friend_id = level_leaderboard[j].ID;
                // The player's own entries are skipped so only friends are grouped.
                if (friend_id == my_id)
                {
                    continue;
                }

                // The friend's completed-level count picks the bucket, so a friend with 3 levels
                // done goes into index 3.
                int num_levels_completed = LeaderboardsManager.get_user_num_levels_completed(friend_id);
                if (m_friends_at_progression_index[num_levels_completed] == null)
                {
                    m_friends_at_progression_index[num_levels_completed] = new List<string>(10);
                }

                m_friends_at_progression_index[num_levels_completed].Add(friend_id);
            }
        }

        // Set before the event fires, so listeners can call get_friend_for_progression_index at
        // once.
        IsLeaderboardLoaded = true;

        if(on_leaderboard_parse_complete_event != null)
        {
            on_leaderboard_parse_complete_event.Invoke();
        }
    }

    private void on_post_score_failed_listener(string adapter_name, string error)
    {

    }

    private void on_post_score_success_listener(string adapter_name)
    {
       
    }

    private void on_application_resume_listener(bool is_new_session_on_return)
    {
        // On resume, cloud data is reloaded only when the device is online and logged in with a
        // known user. Unlike the other loads, this one ignores IsLeaderboardLoaded.
        if(NetworkStateManager.isConnected && GCFacebookManager.Instance.IsInitialized && GCFacebookManager.Instance.IsLoggedIn && GCFacebookManager.Instance.CurrentUser != null)
        {
            GCCloudDataHandler.load_data(GCFacebookManager.Instance.CurrentUser.Id, GCFacebookManager.Instance.CurrentUser.SecondaryIds, GCFacebookManager.Instance.FriendIds);
        }
    }

    private void Awake()
    {
        // Registers this instance as the singleton when the component wakes.
        MonoBehaviourSingleton<SocialManager>.Instance = this;
    }

    public enum InviteSource
    {
        Invalid,
        WorldMapPopup,
        HUDButton
    }

    public void post_to_feed(string picture_name, string post_name, string description)
    {
        // Any empty argument cancels the post before anything is paused or subscribed.
        if (string.IsNullOrEmpty(picture_name) || string.IsNullOrEmpty(post_name) || string.IsNullOrEmpty(description))
        {
            return;
        }

        FacebookPostData feedPost = new FacebookPostData(post_name, GAME_NAME, description, FEED_POST_APP_URI, new System.Uri(FACEBOOK_URL_BASE + picture_name));
        GCFacebookManager.Instance.post_to_feed(feedPost);

        // The world stays paused until either feed-post handler calls on_post_complete.
        Main.pause_world(this);
        GCFacebookManager.on_feed_post_failed_event += on_post_to_feed_failed_listener;
        GCFacebookManager.on_feed_post_successful_event += on_post_to_feed_successful_listener;
    }

    private void on_post_to_feed_failed_listener(string error)
    {
        on_post_complete();
    }

    private void on_post_to_feed_successful_listener()
    {
        on_post_complete();
    }

    private void on_post_complete()
    {
        // Both handlers are removed whichever one fires, so each post's completion is handled
        // once, and the world paused for the post runs again.
        GCFacebookManager.on_feed_post_failed_event -= on_post_to_feed_failed_listener;
        GCFacebookManager.on_feed_post_successful_event -= on_post_to_feed_successful_listener;
        Main.unpause_world(this);
    }

    private void on_level_setup_complete_listener()
    {
        // Cached so the level's starting score stays available after setup.
        ScoreAtLevelStart = MonoBehaviourSingleton<LevelManager>.Instance.CurrentLevelDefinition.Score;
    }
}
