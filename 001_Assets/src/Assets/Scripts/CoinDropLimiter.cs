/*
 * Rations a pool of six indicators: each remove_indicator call uses one and records when it
 * expires, one plow cycle later, and Update frees every indicator whose time has passed. The
 * expiry list is the only state, and the used and available counts are read from its size. Turning
 * instant regen on empties the list and stops new entries, so the full pool stays available.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;

public class CoinDropLimiter : MonoBehaviourSingleton<CoinDropLimiter>
{
    [SerializeField]
    private PlatformFloat m_indicator_regeneration_time;

    private List<float> m_indicator_expire_times = new List<float>();
    private bool m_is_instant_regen_on;

    private const int DEFAULT_INDICATOR_LIMIT = 6;
    private int m_total_indicator_count = DEFAULT_INDICATOR_LIMIT;

    public bool IsInstantRegenOn
    {
        get { return m_is_instant_regen_on; }
        // Enabling clears every pending expiry, so all indicators are free at once; disabling
        // leaves the list as it is.
        set
        {
            m_is_instant_regen_on = value;
            if (m_is_instant_regen_on)
            {
                m_indicator_expire_times.Clear();
            }
        }
    }

    public int TotalIndicators
    {
        get { return m_total_indicator_count; }
    }


    public int NumAvailableIndicators
    {
        // Max keeps the result from going below zero, e.g. 6 total with 6 used gives 0.
        get { return Mathf.Max(m_total_indicator_count - NumUsedIndicators, 0); }
    }


    public int NumUsedIndicators
    {
        get
        {
            if (m_indicator_expire_times != null)
            {
                return m_indicator_expire_times.Count;
            }
            return 0;
        }
    }


    public float NextFullIndicatorsTime
    {
        get { return m_indicator_expire_times.last(); }
    }


    void Awake()
    {
        Instance = this;
    }


    void Start()
    {
    }


    [Conditional("UNITY_EDITOR")]
    private void validity_checks()
    {
        if (!m_indicator_regeneration_time.IsValid)
        {
            Debug.LogError("m_indicator_regeneration_time failed validation", this);
        }
    }


    public void remove_indicator()
    {
        // Nothing is recorded without a current machine, with no free indicator, or while instant
        // regen is on.
        if (!MachineProxy.HasCurrentMachine)
        {
            return;
        }

        if (NumAvailableIndicators <= 0)
        {
            return;
        }

        if (m_is_instant_regen_on)
        {
            return;
        }

        // Example: at Time.time 10 with a 4 second plow cycle the entry is 14, so the indicator
        // returns on the first Update at or after 14.
        m_indicator_expire_times.Add(Time.time + MachineProxy.CurrentMachine.Plow.CycleTime);
    }


    void Update()
    {
        // Walks backwards so RemoveAt doesn't shift entries not yet visited.
        for (int i = m_indicator_expire_times.Count - 1; i >= 0; i--)
        {
            if (Time.time >= m_indicator_expire_times[i])
            {
                m_indicator_expire_times.RemoveAt(i);
            }
        }
    }


    [Conditional("DEBUG")]
    public void toggle_instant_regen()
    {
        IsInstantRegenOn = !IsInstantRegenOn;
    }
}
