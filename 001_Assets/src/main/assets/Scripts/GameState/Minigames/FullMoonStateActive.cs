/*
 * Main running phase. The base countdown runs every frame, the near-miss prize spawns once per
 * session when the remaining time drops to the randomly chosen trigger time, and the machine moves
 * to Ending at zero. begin_state marks the mode active, clears the near-miss spawn flag and arms
 * the more-time tutorial, which Inactive later consumes.
 */
using UnityEngine;

public class FullMoonStateActive : FullMoonState
{
    #region Public Interface
    
    public override void begin_state ()
    {
        MonoBehaviourSingleton< FullMoonMode >.Instance.m_full_moon_mode_is_active.Value = true;
        MonoBehaviourSingleton< FullMoonMode >.Instance.NearMissSpawnedSomething = false;

        MonoBehaviourSingleton< FullMoonMode >.Instance.ShouldAttemptMoreTimeTutorial = true;
        
        MonoBehaviourSingleton<HauntedMachineAnimation>.Instance.play_effects(HauntedMachineEffectsType.FullMoonLighting);
    }
    
    public override void update (float delta_time)
    {
        base.update(delta_time);
        
        if(false == MonoBehaviourSingleton< FullMoonMode >.Instance.NearMissTriggeredThisSession)
        {
            if(MonoBehaviourSingleton< FullMoonMode >.Instance.FullMoonModeTimeRemaining <= NearMissTriggerTime)
            {
                MonoBehaviourSingleton< FullMoonMode >.Instance.NearMissTriggeredThisSession = true;
            
                MonoBehaviourSingleton< FullMoonMode >.Instance.near_miss_prize_spawn();
            }
        }
        
        // base.update stops counting at zero, but this check still runs, so the transition is
        // requested on the crossing frame and on every later frame until the state changes.
        if(MonoBehaviourSingleton< FullMoonMode >.Instance.FullMoonModeTimeRemaining <= 0)
        {
            MonoBehaviourSingleton< FullMoonMode >.Instance.transition_to_state(FullMoonStateIDs.Ending);   
        }
    }
    
    public override FullMoonStateIDs get_state_name()
    {
        return FullMoonStateIDs.Active;    
    }
    
    #endregion Public Interface
}
