/*
 * Idle phase. Entering it zeroes the remaining time, so the inherited base update returns
 * immediately every frame. It also clears the active, badge and near-miss flags ready for the next
 * session.
 */
using System;
using UnityEngine;

public class FullMoonStateInactive : FullMoonState
{
    #region Public Interface
    
    public override void begin_state ()
    {
        MonoBehaviourSingleton< FullMoonMode >.Instance.FullMoonModeTimeRemaining = 0.0f;

        #region NearMiss Resets
        MonoBehaviourSingleton< FullMoonMode >.Instance.m_full_moon_mode_is_active.Value = false;
        MonoBehaviourSingleton< FullMoonMode >.Instance.NearMissTriggeredThisSession = false;
        MonoBehaviourSingleton< FullMoonMode >.Instance.NearMissSpawnedSomething = false;
        MonoBehaviourSingleton< FullMoonMode >.Instance.m_full_moon_mode_badge_is_active.Value = false;
        #endregion NearMiss Resets
        
        // Set true by Active's begin_state and cleared here, so the delayed tutorial is scheduled
        // at most once per full-moon cycle.
        if(MonoBehaviourSingleton< FullMoonMode >.Instance.ShouldAttemptMoreTimeTutorial)
        {
       		GameHelper.wait_to_call(MonoBehaviourSingleton<FullMoonMode>.Instance,
       			new Action(MonoBehaviourSingleton< HauntedTutorialManager >.Instance.try_show_full_moon_more_time_tutorial),
       			ABVariables.FULL_MOON_TIME_TUTORIAL_SECONDS.Value);
       		
       		MonoBehaviourSingleton< FullMoonMode >.Instance.ShouldAttemptMoreTimeTutorial = false;
        }
    }

    public override FullMoonStateIDs get_state_name()
    {
        return FullMoonStateIDs.Inactive;    
    }
    
    #endregion Public Interface
}
