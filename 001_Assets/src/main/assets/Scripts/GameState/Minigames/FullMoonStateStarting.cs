/*
 * Opening phase, and the counterpart of Ending. It refreshes the items to convert, marks the mode
 * active, clears both near-miss flags for the new session, starts the coin and prize conversion
 * coroutines, and switches to full-moon lighting with the transition-in sound.
 */
using UnityEngine;

public class FullMoonStateStarting : FullMoonState
{
    #region Public Interface

    public override void begin_state ()
    {
        MonoBehaviourSingleton< FullMoonMode >.Instance.get_items_to_convert();

        MonoBehaviourSingleton< FullMoonMode >.Instance.m_full_moon_mode_is_active.Value = true;

        MonoBehaviourSingleton< FullMoonMode >.Instance.NearMissTriggeredThisSession = false;
        MonoBehaviourSingleton< FullMoonMode >.Instance.NearMissSpawnedSomething = false;
        
        CoroutineManager.Instance.start_coroutine( this, "full_moon_coin_transform", MonoBehaviourSingleton< FullMoonMode >.Instance.full_moon_coin_transform_coroutine() );
        CoroutineManager.Instance.start_coroutine( this, "full_moon_prize_transform", MonoBehaviourSingleton< FullMoonMode >.Instance.full_moon_prize_transform_coroutine() );

        MonoBehaviourSingleton<Sound>.Instance.play_sfx(Sound.SoundFX.HauntedFullMoonTransitionIn);
        MonoBehaviourSingleton<HauntedMachineAnimation>.Instance.play_effects(HauntedMachineEffectsType.FullMoonLighting);
    }
    
    public override void update (float delta_time)
    {
        // The base countdown already runs here, so time spent on the opening conversion comes out
        // of the full-moon timer.
        base.update(delta_time);

        // Moves to Active only after both conversion coroutines have let IsConversionInProgress go
        // false.
        if(false == MonoBehaviourSingleton< FullMoonMode >.Instance.IsConversionInProgress)
        {
            MonoBehaviourSingleton< FullMoonMode >.Instance.transition_to_state(FullMoonStateIDs.Active);
        }
    }

    public override FullMoonStateIDs get_state_name()
    {
        return FullMoonStateIDs.Starting;
    }
    
    #endregion Public Interface
}
