/*
 * Static registry for multivariate test assignments. register_test records the case each test name
 * currently uses, and register_new_test_started only forwards a freshly selected case to
 * on_new_test_started_event subscribers without recording it. Both methods ignore empty names,
 * warning in debug builds, and output_all_tests_debug logs every recorded pair in debug builds
 * only.
 */
using System.Collections.Generic;
using UnityEngine;

public class MultivariativeTestMetrics
{
	public static event System.Action<string,string> on_new_test_started_event = null;
	
    private static Dictionary<string, string> s_multivariative_test_dictionary = new Dictionary<string, string>();
    private const string AB_CASE_SUBTYPE_1 = "ABTest";

    public static void register_new_test_started(string multivariative_test_name, string case_name)
    {
        if (string.IsNullOrEmpty(multivariative_test_name) || string.IsNullOrEmpty(case_name))
        {
            if (Debug.isDebugBuild)
            {
                Debug.LogWarning("MultivariativeTestMetrics: Unable to register new test");
            }
            return;
        }
		if (on_new_test_started_event != null)
		{
			on_new_test_started_event(multivariative_test_name, case_name);
		}
	}

    // call before the new test is created to make sure if the test is loading from DB or registered to send info about
    public static void register_test(string multivariative_test_name, string case_name)
    {
        if (string.IsNullOrEmpty(multivariative_test_name) || string.IsNullOrEmpty(case_name))
        {
            if (Debug.isDebugBuild)
            {
                Debug.LogWarning("MultivariativeTestMetrics: Unable to register test");
            }
            return;
        }

        // Indexer assignment adds or overwrites, so registering the same test again replaces its
        // case instead of throwing.
        s_multivariative_test_dictionary[multivariative_test_name] = case_name;
    }

    public static void output_all_tests_debug()
    {
        if (!Debug.isDebugBuild)
            return;

        foreach (KeyValuePair<string, string> entry in s_multivariative_test_dictionary)
        {
            Debug.Log("AB Test: " + entry.Key + ", " + entry.Value);
        }
    }
}
