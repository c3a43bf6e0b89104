/*
 * Loads the configured scene in the background with activation held back, then lets it activate
 * once the ABTestManager has finished its downloads, has failed to start, or has timed out, or
 * once no advertiser id has arrived in time. Start, or in the editor a key press, calls init, and
 * a static guard makes init run at most once per process. The advertiser id event leads into
 * init_leanplum, which starts the ABTestManager and a timeout coroutine. Any of these paths can
 * call activate_scene. Meanwhile Update rotates the hint label on a countdown, and timing metrics
 * are measured from LeanplumTimeStart.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class LoadingSceneLogic : MonoBehaviour
{
    private const float PLUGIN_ARBITRARY_PROGRESS = 0.3f;

    [SerializeField] private string m_scene_name;
    [SerializeField] private UILabel m_label_hints;
    [SerializeField] private float m_change_delay;
    /// <summary>
    /// Seconds advertiser_id_timout_coroutine waits before activating the scene anyway when no
    /// advertiser id was obtained.
    /// </summary>
    [SerializeField] private int m_advertiser_id_timeout;
    [SerializeField] private int m_leanplum_download_timeout;
    [SerializeField] private int m_leanplum_start_timeout;
    [SerializeField] private bool m_editor_leanplum_disabled;
    [SerializeField] private bool m_editor_wait_for_key;
    [SerializeField] private bool m_auto_toggle_debug_menu;

    private AsyncOperation m_async;
    private float m_time_until_string_change;
    private bool m_is_ab_test_manager_download_finished;

    /// <summary>
    /// Real-time stamp taken when ABTestManager setup begins; every metric sent by
    /// track_leanplum_metrics is measured from it.
    /// </summary>
    public static float LeanplumTimeStart { get; private set; }
    /// <summary>
    /// Static, so it survives scene loads; once true, later init calls return at once.
    /// </summary>
    public static bool LoadingSceneShown { get; private set; }
    public static bool AutoToggleDebugMenu { get; private set; }

    /// <summary>
    /// Removes itself before reporting, so the download time is sent once; OnDestroy does not
    /// remove this static listener, so it can still fire after this object is gone.
    /// </summary>
    private static void on_static_downloads_finished_listener()
    {
        ABTestManager.OnDownloadsFinished -= on_static_downloads_finished_listener;
        track_leanplum_metrics("DownloadTime");
    }

    /// <summary>
    /// Sends the seconds elapsed since LeanplumTimeStart under the given key, e.g. a start at 2.0 s
    /// and a call at 5.5 s sends "3.5"; the catch in init_leanplum passes exception text as the
    /// key.
    /// </summary>
    private static void track_leanplum_metrics(string key)
    {
        float leanplum_time_spent = Time.realtimeSinceStartup - LeanplumTimeStart;
        Dictionary<string, string> leanplum_params = new Dictionary<string, string>();
        leanplum_params[key] = leanplum_time_spent.ToString();
        GameMetrics.track_event(new MetricEventData("Leanplum", "Plugins", leanplum_params), MetricsLevel.Debug);
    }

    private void change_text()
    {
        m_label_hints.text = StringDefinitions.get_loading_screen_string();
        m_time_until_string_change = m_change_delay;
    }

    /// <summary>
    /// m_async stays null until init has run; repeated calls from the several completion paths just
    /// set the flag again.
    /// </summary>
    private void activate_scene()
    {
        if (m_async != null)
            m_async.allowSceneActivation = true;
    }

    /// <summary>
    /// If the id did arrive, the id listener path is responsible for activation, so this only
    /// covers the missing-id case.
    /// </summary>
    private System.Collections.IEnumerator advertiser_id_timout_coroutine()
    {
        yield return new WaitForSeconds(m_advertiser_id_timeout);

        if (DeviceUtilities.IsAdvertiserIDObtained)
            yield break;

        activate_scene();
    }

    /// <summary>
    /// With m_editor_leanplum_disabled in the editor, ABTestManager setup is skipped and the scene
    /// activates directly.
    /// </summary>
    private void on_advertiser_id_obtained_listener(string id)
    {
        if (Application.isEditor)
        {
            if (m_editor_leanplum_disabled)
            {
                activate_scene();
                return;
            }

            id = SystemInfo.deviceUniqueIdentifier; // advertiser id might not be obtained on first attempt in editor, use what's guaranteed instead.
        }

        init_leanplum(id);
    }

    /// <summary>
    /// The timer and both listeners are set before initialize, so a finish raised during that call
    /// is still seen.
    /// </summary>
    private void init_leanplum(string id)
    {
        LeanplumTimeStart = Time.realtimeSinceStartup;
        Singleton<ABTestManager>.Instance.set_network_timeout(m_leanplum_start_timeout, m_leanplum_download_timeout);
        ABTestManager.OnDownloadsFinished += on_downloads_finished_listener;
        ABTestManager.OnDownloadsFinished += on_static_downloads_finished_listener;

        try
        {
            Singleton<ABTestManager>.Instance.initialize(id);
            StartCoroutine(leanplum_time_out_coroutine());
        }
        catch (Exception e)
        {
            track_leanplum_metrics(e.ToString());
            activate_scene(); // something wrong with leanplum, make sure we move on.
        }
    }

    /// <summary>
    /// Waits the larger of the two timeouts, e.g. 5 and 10 gives 10 seconds, and activates only if
    /// downloads have not finished by then.
    /// </summary>
    private System.Collections.IEnumerator leanplum_time_out_coroutine()
    {
        float time_out = Mathf.Max(m_leanplum_start_timeout, m_leanplum_download_timeout);
        yield return new WaitForSeconds(time_out);

        if (m_is_ab_test_manager_download_finished)
            yield break;

        track_leanplum_metrics("TimeOut");
        activate_scene();
    }

    private void on_downloads_finished_listener()
    {
        // Setting this flag tells leanplum_time_out_coroutine not to report a timeout.
        m_is_ab_test_manager_download_finished = true;
        ABTestManager.OnDownloadsFinished -= on_downloads_finished_listener;
        activate_scene();
    }

    private void init()
    {
        if (LoadingSceneShown)
            return;

        LoadingSceneShown = true;
        change_text();
        // With allowSceneActivation false, Unity keeps loading but holds the switch until
        // activate_scene sets it true.
        m_async = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(m_scene_name);
        m_async.allowSceneActivation = false;

        NetworkTime.initialize();
        NetworkTime.update_network_date();
        CoreTech.TimerManager.init();

        // Any exception from subscribing is swallowed; the timeout coroutine started below still
        // ensures the scene activates.
        try
        {
            DeviceUtilities.OnAdvertiserIDObtained += on_advertiser_id_obtained_listener;
        }
        catch (Exception) {}
        StartCoroutine(advertiser_id_timout_coroutine());
    }

    private void set_auto_toggle_debug_menu()
    {
        // Only debug builds in the editor copy the inspector value; otherwise AutoToggleDebugMenu
        // keeps its default false.
        if (Debug.isDebugBuild && Application.isEditor)
            AutoToggleDebugMenu = m_auto_toggle_debug_menu;
    }

    private void Update()
    {
        // Runs in the editor whether or not m_editor_wait_for_key is set; extra presses do nothing
        // because of the LoadingSceneShown guard.
        if (Application.isEditor && Input.anyKeyDown) // wait for key to proceed so we can inspect early items.
            init();

        m_time_until_string_change -= Time.deltaTime;
        if (m_time_until_string_change <= 0f)
            change_text();
    }

    private void Start()
    {
        if (Debug.isDebugBuild)
            DebugManager.LogLevel = LogLevel.ConsoleOnly;

        set_auto_toggle_debug_menu();

        // When waiting for a key, init is left to Update.
        if (Application.isEditor && m_editor_wait_for_key)
            return;

        GameHelper.wait_to_call(this, init);
    }

    private void OnDestroy()
    {
        // Only the instance listeners are removed here.
        ABTestManager.OnDownloadsFinished -= on_downloads_finished_listener;
        DeviceUtilities.OnAdvertiserIDObtained -= on_advertiser_id_obtained_listener;
    }
}
