using UnityEngine;
using System.Collections.Generic;

public class Clock
{
    private const string TIME_SAVE_KEY_SUFFIX = "_TIME";
    private const string MIN_CLAMP_SAVE_KEY_SUFFIX = "_MIN";
    private const string MAX_CLAMP_SAVE_KEY_SUFFIX = "_MAX";
    private const string TIME_SCALE_SAVE_KEY_SUFFIX = "_SCALE";
    private const string PAUSED_SAVE_KEY_SUFFIX = "_PAUSED";

    private Clock m_parent;
    private List<Clock> m_children;
    private string m_save_key_base = string.Empty;
    private bool m_initialized;

    public uint Ticks { get; private set; }
    public float TimeInSeconds { get; private set; }
    public float DeltaTime { get; private set; }
    public float DeltaTimeMinClamp { get; set; }
    public float DeltaTimeMaxClamp { get; set; }
    public float TimeScale { get; set; }
    public bool IsPaused { private get; set; }
   
    /// <summary> This class represents a simulation clock. It can be paused, scaled, clamped, saved and loaded.</summary>
    /// <remarks> Instances of this class can be parented to each other (think scene graph), a parent's tics will be passed along to children. </remarks>
    /// <note> For the clock to operate, it's tic function must be called. </note>
    /// <note> A save_key_base must be passed to the constructor if you want to save/restore state. Make this unique to the clock and the program. </note>
    /// <param name="save_key_base"> The string to start save keys with when saving/loading data. Must be unique for clock and program, if used. </param>
    /// <param name="parent"> A Clock this clock should be tethered to. This can be null, but if it is set, this clock will process each of the parent's tics. </param>

    public void init(string save_key_base, Clock parent_clock = null)
    {
        // init resets all state. Both clamps start at 0, so clamping stays off until
        // DeltaTimeMaxClamp is set above DeltaTimeMinClamp.
        Ticks = 0;
        TimeInSeconds = 0.0f;
        DeltaTime = 0.0f;
        DeltaTimeMinClamp = 0.0f;
        DeltaTimeMaxClamp = 0.0f;
        TimeScale = 1.0f;
        IsPaused = false;
        m_save_key_base = save_key_base;
        m_initialized = true;
        // The child list is created here, so init must run before add_child or advance_time is
        // called on this clock.
        m_children = new List<Clock>(0);

        if (parent_clock != null)
        {
            // The parent keeps the reference and drives this clock's ticks from then on.
            parent_clock.add_child(this);
        }
    }

    // NOTE - Ideally shutdown would be the destructor, but since this isn't a MonoBehaviour, and we instantiate at global scope, the destructor is never called... 
    // This is gross computer science talk for - you need to call me when you're done! We'll either put some magic here or figure out how to know when the program is quitting!
    public void shutdown()
    {
        // A clock without a parent returns here and keeps its children attached.
        if (m_parent == null)
        {
            return;
        }

        // This loop runs backwards because add_child detaches each child from this clock, which
        // removes it from m_children during the loop. Children are handed up before this clock
        // detaches, so they keep receiving ticks.
        for (int i = m_children.Count - 1; i >= 0; --i)
        {
            m_parent.add_child(m_children[i]);
        }

        m_parent.remove_child(this);
        m_children.Clear();
    }

    // Clock will store time and time scale in player prefs. This is a one way operation, so something else (like UnitySounds for the audio clock) must call our load function after the fact, to overwrite our autosaved data
    public void save()
    {
        // With no key base nothing is written. Keys are the base plus a suffix, so two clocks
        // sharing a base overwrite each other.
        if(string.IsNullOrEmpty(m_save_key_base))
        {
            return;
        }
        PlayerPrefs.SetFloat(m_save_key_base + TIME_SAVE_KEY_SUFFIX, TimeInSeconds);
        PlayerPrefs.SetFloat(m_save_key_base + MIN_CLAMP_SAVE_KEY_SUFFIX, DeltaTimeMinClamp);
        PlayerPrefs.SetFloat(m_save_key_base + MAX_CLAMP_SAVE_KEY_SUFFIX, DeltaTimeMaxClamp);
        PlayerPrefs.SetFloat(m_save_key_base + TIME_SCALE_SAVE_KEY_SUFFIX, TimeScale);    
        PlayerPrefs.SetInt(m_save_key_base + PAUSED_SAVE_KEY_SUFFIX, IsPaused ? 1 : 0);
    }

    public void load()
    {
        if(string.IsNullOrEmpty(m_save_key_base))
        {
            return;
        }

        // Keys that were never saved fall back to time 0, min clamp 0, max clamp 1, scale 1 and
        // unpaused.
        TimeInSeconds = PlayerPrefs.GetFloat(m_save_key_base + TIME_SAVE_KEY_SUFFIX, 0.0f);
        DeltaTimeMinClamp = PlayerPrefs.GetFloat(m_save_key_base + MIN_CLAMP_SAVE_KEY_SUFFIX, 0.0f);
        // The max defaults to 1 while the min defaults to 0, so clamping is on after loading with
        // no saved data. For example, a 2.5 s delta becomes 1.0 s.
        DeltaTimeMaxClamp = PlayerPrefs.GetFloat(m_save_key_base + MAX_CLAMP_SAVE_KEY_SUFFIX, 1.0f);
        TimeScale = PlayerPrefs.GetFloat(m_save_key_base + TIME_SCALE_SAVE_KEY_SUFFIX, 1.0f);
        IsPaused = PlayerPrefs.GetInt(m_save_key_base + PAUSED_SAVE_KEY_SUFFIX, 0) == 1;
    }

    // *NOTE* this is now an INCREMENT, not a SET. No one should be trying to SET the clock anymore....
    public void advance_time(float delta_seconds)
    {
        // A paused clock counts no tick and passes nothing to its children, so the whole subtree
        // freezes.
        if(IsPaused)
        {
            return;
        }
        
        ++Ticks;

        // Scaling happens before clamping, so the clamp limits the scaled delta. For example, 0.05
        // s at scale 2 with clamps [0, 0.066] gives 0.066.
        delta_seconds *= TimeScale;

        // Clamping applies only when max exceeds min. Equal clamps, such as the 0/0 set by init,
        // disable it.
        if (DeltaTimeMaxClamp > DeltaTimeMinClamp)
        {
            delta_seconds = Mathf.Clamp(delta_seconds, DeltaTimeMinClamp, DeltaTimeMaxClamp);
        }
  
        TimeInSeconds += delta_seconds;
        DeltaTime = delta_seconds;

        // Children receive the scaled, clamped delta, so scales compound. A parent at scale 2 with
        // a child at scale 0.5 gives the child the raw delta.
        for(int i = 0; i < m_children.Count; ++i)
        {
            m_children[i].advance_time(delta_seconds);
        }
    }

    public void add_child(Clock child_clock)
    {
        if(child_clock == null)
        {
            return;
        }

        if(child_clock == this)
        {
            return;
        }

        // Adding an existing child again does nothing, so a child never appears twice in the list.
        if(child_clock.m_parent == this)
        {
            return;
        }

        // A clock has at most one parent, so it is detached from the old parent first.
        if(child_clock.m_parent != null)
        {
            child_clock.m_parent.remove_child(child_clock);
        }

        child_clock.m_parent = this;

        m_children.Add(child_clock);
    }

    public void remove_child(Clock child_clock)
    {
        if(child_clock == null)
        {
            return;
        }

        // m_parent is cleared even when the clock was not in this list.
        m_children.Remove(child_clock);

        child_clock.m_parent = null;
    }
}
