using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MultivariativeTest<T>
{
    public MultivariativeTest(T default_value, string metrics_event_name, string save_data_key, VariativeCase<T>[] variative_cases, bool start_test = true)
    {
        m_default_value = default_value;
        MetricsEventName = metrics_event_name;
        m_save_data_key = save_data_key;
        m_variative_cases = variative_cases;

        // debug methods do not execution outside UNITY_EDITOR
        validity_checks();

        if (!VariativeCase<T>.integrity_check(m_variative_cases))
        {
            Debug.LogError("MultivariativeTest[" + m_save_data_key + "]: m_variative_cases is null or empty");
            return;
        }

        m_selected_case_index = load_case_index(m_save_data_key, m_variative_cases);

        if (!HasCaseSelected && start_test)
        {
            select_case();
        }

        // register currently assigned test
        if (m_selected_case_index != null)
        {
            MultivariativeTestMetrics.register_test(MetricsEventName, m_variative_cases[m_selected_case_index.Value].Name);
        }
    }

    /// <summary>
    /// if a metric event is provideed it will be sent after selecting a case
    /// </summary>
    /// <value>The metrics event name.</value>
    public string MetricsEventName { get; private set; }

    /// <summary>
    /// Gets the value of the current selected case or default if no case selected yet
    /// </summary>
    /// <value>The value.</value>
    public T Value
    {
        get
        {
            if (HasCaseSelected && VariativeCase<T>.integrity_check(m_variative_cases, m_selected_case_index.Value))
            {
                return m_variative_cases[m_selected_case_index.Value].Value;
            }
            else
            {
                return m_default_value;
            }
        }
    }

    public bool HasCaseSelected { get { return m_selected_case_index != null; } }

    /// <summary>
    /// Selects a case randomly during the initialization of test
    /// </summary>
    private void select_case()
    {  
        m_selected_case_index = get_random_weighted_case(m_variative_cases);
        save_case_index();

        // send current assigned test to server
        if (m_selected_case_index != null)
        {
            MultivariativeTestMetrics.register_new_test_started(MetricsEventName, m_variative_cases[m_selected_case_index.Value].Name);
        }
    }

    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    private void validity_checks()
    {
    #if UNITY_EDITOR
        if (string.IsNullOrEmpty(m_save_data_key))
        {
            Debug.LogError("MultivariativeTest: m_save_data_key is null or empty");
        }

        List<int> id_list = new List<int>();
        int weighted_chance_count = 0;

        for (int i = 0; i < m_variative_cases.Length; ++i)
        {
            id_list.Add(m_variative_cases[i].ID);

            if (m_variative_cases[i].WeightedChance != null)
            {
                weighted_chance_count++;
            }
        }

        int total_id_count = id_list.Count;
        int unique_id_count = id_list.Distinct().Count();

        if (total_id_count != unique_id_count)
        {
            Debug.LogError("MultivariativeTest[" + m_save_data_key + "]: " + (total_id_count - unique_id_count).ToString() + " duplicate case ID found");
        }

        if (weighted_chance_count != 0 && weighted_chance_count != m_variative_cases.Length)
        {
            Debug.LogError("MultivariativeTest[" + m_save_data_key + "]: WeightedChance is not consistantly setup");
        }
    #endif
    }

    private static int? load_case_index(string save_key, VariativeCase<T>[] variative_case_list)
    {
        if (!VariativeCase<T>.integrity_check(variative_case_list))
        {
            return null;
        }

        if (string.IsNullOrEmpty(save_key) || !PlayerPrefs.HasKey(save_key))
        {
            return null;
        }

        int id = PlayerPrefs.GetInt(save_key);

        if (variative_case_list != null && variative_case_list.Length > 0)
        {
            for (int i = 0; i < variative_case_list.Length; ++i)
            {
                if (variative_case_list[i].ID == id)
                {
                    return i;
                }
            }
        }

        return null;
    }

    private void save_case_index()
    {
        PlayerPrefs.SetInt(m_save_data_key, m_variative_cases[m_selected_case_index.Value].ID);
    }
    
    private static int? get_random_weighted_case(VariativeCase<T>[] variative_case_list)
    {
        if (!VariativeCase<T>.integrity_check(variative_case_list))
        {
            return null;
        }

        if (!VariativeCase<T>.are_weights_setup(variative_case_list))
        {
            return UnityEngine.Random.Range(0, variative_case_list.Length);
        }

        int weight_total = 0;

        for (int i = 0; i < variative_case_list.Length; ++i)
        {
            weight_total += (int)variative_case_list[i].WeightedChance.Value;
        }

        int random_value = UnityEngine.Random.Range(0, weight_total);

        for (int i = 0; i < variative_case_list.Length; ++i)
        {
            random_value -= (int)variative_case_list[i].WeightedChance.Value;

            if (random_value < 0)
            {
                return i;
            }
        }

        return null;
    }

    public static bool has_test(string save_key)
    {
        return PlayerPrefs.HasKey(save_key);
    }

    private VariativeCase<T>[] m_variative_cases;
    private int? m_selected_case_index;
    private string m_save_data_key;
    private T m_default_value = default(T);
}
