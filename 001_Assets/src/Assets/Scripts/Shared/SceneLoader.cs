/*
 * Drives a loading screen. A progress bar first fills at a fixed speed up to a target, and then
 * the named scene loads asynchronously with activation held back. Update keeps the bar at the
 * higher of its own value and the real load progress. Once loading reaches 0.9, a continue button
 * appears after a delay, and pressing it lets the scene activate.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneLoader : MonoBehaviour
{
    [SerializeField] string m_scene_name;
    [SerializeField] UISlider m_loading_progress_bar;
    [SerializeField] GameObject m_loading_progress_object;
    [SerializeField]
    UIButtonAction m_progress_button;
    /// <summary>
    /// The bar value that the timed fill must reach before the real load starts.
    /// </summary>
    [SerializeField]
    [Range(0.1f,1f)]
    float m_fake_target;
    [Range(0.1f,10f)]
    [SerializeField]
    float m_fake_speed;
    [SerializeField]
    [Range(0.1f,2f)]
    float m_continue_button_delay;

    AsyncOperation m_async;

    IEnumerator load_level_coroutine()
    {
        m_loading_progress_bar.value = 0;
        // Each fixed update adds delta time times speed; a speed of 2 with a target of 0.5 takes
        // about a quarter of a second.
        while (m_loading_progress_bar.value < m_fake_target)
        {
            m_loading_progress_bar.value += Time.deltaTime*m_fake_speed;
            yield return new WaitForFixedUpdate();
        }

        m_async = SceneManager.LoadSceneAsync(m_scene_name);
        m_async.allowSceneActivation = false;

        // While activation is held back, Unity's load progress stops at 0.9, so reaching 0.9 means
        // the scene is loaded and waiting.
        while (m_async.progress < 0.9f)
        {
            yield return new WaitForEndOfFrame();
        }

        loading_mostly_finished();
    }

	// Use this for initialization
	void Start ()
    {
        if (Debug.isDebugBuild)
        { DebugManager.LogLevel = LogLevel.HIGH; }

        StartCoroutine(load_level_coroutine());

        // The button stays hidden until loading is mostly finished; its press handler lets the
        // scene activate.
        if (m_progress_button != null)
        {
            m_progress_button.gameObject.SetActive(false);
            m_progress_button.m_button_action += on_button_press;
        }
	}

    // Update is called once per frame
    void Update()
    {
        if (m_async != null)
        {
            // Max keeps the bar from jumping back, since the real progress can start below the
            // value the timed fill reached.
            m_loading_progress_bar.value = Mathf.Max(m_loading_progress_bar.value, m_async.progress);
        }
    }

    void loading_mostly_finished()
    {
        StartCoroutine(delay_showing_continue_button_coroutine());
    }

    IEnumerator delay_showing_continue_button_coroutine()
    {
        yield return new WaitForSeconds(m_continue_button_delay);
        m_loading_progress_object.SetActive(false);
        m_progress_button.gameObject.SetActive(true);
    }

    void on_button_press()
    {
        StartCoroutine(finish_loading_coroutine());
    }

    IEnumerator finish_loading_coroutine()
    {
        // Releasing activation lets the already loaded scene replace the current one.
        m_async.allowSceneActivation = true;
        yield return m_async;
    }
}
