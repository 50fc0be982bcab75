/*
 * Base for milestone trackers that persist a start and stop time under BaseSaveKey plus ".Start"
 * or ".Stop". Each tracker raises on_tracking_stopped_event when it finishes or finds nothing left
 * to track, so its owner can destroy it.
 */
using System;
using UnityEngine;

public abstract class GameTimeTrackingData : MonoBehaviour
{
    #region Constants

    protected const string START_KEY_SUFFIX = ".Start";
    protected const string STOP_KEY_SUFFIX = ".Stop";

    #endregion

    #region Events

    public event Action<GameTimeTrackingData> on_tracking_stopped_event;

    #endregion

    #region Members

    /// <summary>
    /// Null means no saved value; subclasses set these only when the matching key exists.
    /// </summary>
    protected float? m_tracking_start_time = null;
    protected float? m_tracking_stop_time = null;

    #endregion

    #region Properties

    protected abstract string BaseSaveKey
    {
        get;
    }

    protected string StartSaveKey
    {
        get
        {
            return BaseSaveKey + START_KEY_SUFFIX;
        }
    }

    protected string StopSaveKey
    {
        get
        {
            return BaseSaveKey + STOP_KEY_SUFFIX;
        }
    }

    #endregion

    #region Private Methods

    protected virtual void on_tracking_stopped()
    {
        if(on_tracking_stopped_event != null)
        {
            on_tracking_stopped_event(this);
        }
    }

    #endregion
}
