using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// See GDD System Configuration doc for APIs and domain logic for this configuration.

// Config!
public static class Config
{
    const DistributionType IS_DEBUG_FLAG = DistributionType.Invalid;
    /// <summary>
    /// Each platform is a single bit from bit 1 up, and Debug is an attribute bit at 10, clear of
    /// the platforms. Groups are unions of bits: AllPlatforms = 126, iOS = 30, Android = 96, Free =
    /// 106, Pro = 20. Free and Pro share no bit and together make AllPlatforms.
    /// </summary>
    public enum DistributionType
    {
        /// <summary>
        /// Invalid is zero. It matches nothing in a bitwise test, and ORing it in changes nothing.
        /// </summary>
        Invalid = 0,
        iPhone = 1 << 1,
        iPhonePro = 1 << 2,
        iPad = 1 << 3,
        iPadPro = 1 << 4,
        Google = 1 << 5,
        Amazon = 1 << 6,

        Debug = 1 << 10,
        /// <summary>
        /// Attribute bits must stay outside bits 1 to 6, because DistributionWithoutAttributes
        /// strips them by masking with AllPlatforms.
        /// </summary>
        AllAttributes = Debug,

        AllPlatforms = iPhone | iPhonePro | iPad | iPadPro | Google | Amazon,

        iOS = iPhone | iPhonePro | iPad | iPadPro,
        Android = Google | Amazon,

        Free = iPhone | iPad | Android,
        Pro = iPhonePro | iPadPro

    }
    // add new versions here.
    public static DistributionType Distribution
    {
        get
        {
            // The build's distribution is fixed here. With Google and no attributes, the getter
            // yields 32.
            DistributionType dist = DistributionType.Invalid;
            // set this to whatever build distro you want:
            dist = DistributionType.Google;

            // Add distribution attributes here:
            // Keep Invalid flag
            // For example, if you have a beta program, use a single u7 variant with a Beta flag
            // If you want a separate marketing campaign for a particular platform, or any other purpose <tbd>
            // You must add flags here for all possible combinations for staging.
            return dist | DistributionType.Invalid; // return the composite of your selections.
        }
    }
    // removes any attribute flags from the distribution
    public static DistributionType DistributionWithoutAttributes
    {
        get
        {
            // Drops every bit outside the platforms. For example, Google|Debug (1056) becomes 32.
            return Distribution & DistributionType.AllPlatforms;
        }
    }
    // if a distribution contains any individual / separate flags from another distribution, it uses that attribute
    // if it does not contain attributes matching the source, it only matches if the platform matches
    //  This allows a platform attribute match to set a unique or default attribute set for any platform type or any platform... 
    //  Such as a default, or a more complicated import/export/ frequency optimization scheme of logical attributes - eg,
    //      Low MemoryUsage & 30Hz, Medium MemoryUsage & 30 Hz, Hi MemoryUsage & 60 Hz, etc...
    public static bool does_distribution_contain_bits(DistributionType distribution)
    {
        // A query carrying Debug is tested against the full distribution; any other query is
        // tested against platform bits only. With the current value 32: Android (96) gives true,
        // Debug alone (1024) gives false, and Google|Debug gives true through the shared Google
        // bit.
        if (does_distribution_contain_matching_bits(distribution, DistributionType.Debug))
            return does_distribution_contain_matching_bits(distribution, Distribution);   // if we are matching the attribute bits, the entire distribution type has to match
        else 
            return does_distribution_contain_matching_bits(distribution, DistributionWithoutAttributes);// if this type does not have the attribute bits, we only compare the platform distribution portion... 
    }
    // true if the two distributions share any bit
    public static bool does_distribution_contain_matching_bits(DistributionType distribution_a, DistributionType distribution_b)
    {
        // This tests for any overlap, not containment, so Free against Android is true. Invalid on
        // either side always gives false.
        return ((distribution_a & distribution_b) != 0);
    }

    // a little boilerplate to generate a list of config types... 
    // could be 'interface method' overriden by all the config objects to return their appropriate info if they dont just have this boilerplate..
    public static bool validity_check_distribution(List<DistributionType> list_of_types) // implement this for any NEW config! We should have an automated test system that does this.
    {
        // Passes only when the non-attribute entries together name every platform exactly once.
        // [iOS, Android] and [Free, Pro] pass. [Free, Android] fails on the shared Google and
        // Amazon bits. [iOS] alone fails with 96 missing.
        if (list_of_types == null)
        {
            Debug.LogWarning("list_of_types is null!");
            return false;
        }

        if (list_of_types.Count == 0)
        {
            Debug.LogWarning("list_of_types is empty!");
            return false;
        }
        // Distinct catches exact repeats only. Partial overlaps are caught by the bit check below.
        if (list_of_types.Count != list_of_types.Distinct().Count())
        {
            Debug.LogWarning("list_of_types has duplicates!");
            return false;
        }

        DistributionType check_list = DistributionType.Invalid;
        foreach (DistributionType type in list_of_types)
        {
            if (type == DistributionType.Invalid)
            {
                Debug.LogWarning("type is Invalid");

                return false;
            }
            // Any entry with the Debug bit is skipped whole, so its platform bits never count
            // toward coverage or overlap.
            if (does_distribution_contain_matching_bits(type, Config.DistributionType.Debug))
            {   // just make sure it at least has the flag! Other flags are optional, and used for optimization constraints / quality checks / import export flags, etc
                continue; // hit the next in the list of attributes...
            }

            // A bit already collected means a platform is claimed by two entries.
            if (does_distribution_contain_matching_bits(check_list, type))
            {
                Debug.LogWarning("Failed check list on type " + type.ToString());

                return false;
            }
            check_list |= type;
        }

        // missing list
        if (check_list != Config.DistributionType.AllPlatforms)
        {
            // When only platform bits were collected, the XOR with AllPlatforms leaves exactly the
            // uncovered platforms. For example, 30 ^ 126 = 96.
            Debug.LogWarning("Failed check list! check_list is missing " + (check_list ^ Config.DistributionType.AllPlatforms));

            return false;
        }

        return true;
    }
}
public static class ConfigUnitTest {


    /// <summary>
    /// Calls to run are compiled away unless UNITY_EDITOR is defined. Each failed check logs an
    /// error and the remaining checks still run.
    /// </summary>
    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    public static void run() {
        // AllPlatforms
        // largest space
        if (Config.does_distribution_contain_matching_bits(Config.DistributionType.AllPlatforms, Config.DistributionType.Debug))
            Debug.LogError("Failed Test! AllPlatforms");

        if (!Config.does_distribution_contain_matching_bits(Config.DistributionType.AllPlatforms, Config.DistributionType.iPhone))
            Debug.LogError("Failed Test! AllPlatforms");

        if (!Config.does_distribution_contain_matching_bits(Config.DistributionType.AllPlatforms, Config.DistributionType.iPhonePro))
            Debug.LogError("Failed Test! AllPlatforms");

        if (!Config.does_distribution_contain_matching_bits(Config.DistributionType.AllPlatforms, Config.DistributionType.iPad))
            Debug.LogError("Failed Test! AllPlatforms");

        if (!Config.does_distribution_contain_matching_bits(Config.DistributionType.AllPlatforms, Config.DistributionType.iPadPro))
            Debug.LogError("Failed Test! AllPlatforms");

        if (!Config.does_distribution_contain_matching_bits(Config.DistributionType.AllPlatforms, Config.DistributionType.Google))
            Debug.LogError("Failed Test! AllPlatforms");

        if (!Config.does_distribution_contain_matching_bits(Config.DistributionType.AllPlatforms, Config.DistributionType.Amazon))
            Debug.LogError("Failed Test! AllPlatforms");
        
        // AllAttributes
        // single character space!

        if (!Config.does_distribution_contain_matching_bits(Config.DistributionType.Debug, Config.DistributionType.Debug))
            Debug.LogError("Failed Test! AllAttributes");
        
        // Debug must share no bit with any platform, or the attribute test above would also match
        // platforms.
        if (Config.does_distribution_contain_matching_bits(Config.DistributionType.Debug, Config.DistributionType.iPhone))
            Debug.LogError("Failed Test! AllAttributes");

        if (Config.does_distribution_contain_matching_bits(Config.DistributionType.Debug, Config.DistributionType.iPhonePro))
            Debug.LogError("Failed Test! AllAttributes");

        if (Config.does_distribution_contain_matching_bits(Config.DistributionType.Debug, Config.DistributionType.iPad))
            Debug.LogError("Failed Test! AllAttributes");

        if (Config.does_distribution_contain_matching_bits(Config.DistributionType.Debug, Config.DistributionType.iPadPro))
            Debug.LogError("Failed Test! AllAttributes");

        if (Config.does_distribution_contain_matching_bits(Config.DistributionType.Debug, Config.DistributionType.Google))
            Debug.LogError("Failed Test! AllAttributes");

        if (Config.does_distribution_contain_matching_bits(Config.DistributionType.Debug, Config.DistributionType.Amazon))
            Debug.LogError("Failed Test! AllAttributes");

        // iOS
        if (Config.does_distribution_contain_matching_bits(Config.DistributionType.iOS, Config.DistributionType.Debug))
            Debug.LogError("Failed Test! iOS");

        if (!Config.does_distribution_contain_matching_bits(Config.DistributionType.iOS, Config.DistributionType.iPhone))
            Debug.LogError("Failed Test! iOS");

        if (!Config.does_distribution_contain_matching_bits(Config.DistributionType.iOS, Config.DistributionType.iPhonePro))
            Debug.LogError("Failed Test! iOS");

        if (!Config.does_distribution_contain_matching_bits(Config.DistributionType.iOS, Config.DistributionType.iPad))
            Debug.LogError("Failed Test! iOS");

        if (!Config.does_distribution_contain_matching_bits(Config.DistributionType.iOS, Config.DistributionType.iPadPro))
            Debug.LogError("Failed Test! iOS");

        if (Config.does_distribution_contain_matching_bits(Config.DistributionType.iOS, Config.DistributionType.Google))
            Debug.LogError("Failed Test! iOS");

        if (Config.does_distribution_contain_matching_bits(Config.DistributionType.iOS, Config.DistributionType.Amazon))
            Debug.LogError("Failed Test! iOS");

        // Android

        if (Config.does_distribution_contain_matching_bits(Config.DistributionType.Android, Config.DistributionType.Debug))
            Debug.LogError("Failed Test! Android");

        if (Config.does_distribution_contain_matching_bits(Config.DistributionType.Android, Config.DistributionType.iPhone))
            Debug.LogError("Failed Test! Android");

        if (Config.does_distribution_contain_matching_bits(Config.DistributionType.Android, Config.DistributionType.iPhonePro))
            Debug.LogError("Failed Test! Android");

        if (Config.does_distribution_contain_matching_bits(Config.DistributionType.Android, Config.DistributionType.iPad))
            Debug.LogError("Failed Test! Android");

        if (Config.does_distribution_contain_matching_bits(Config.DistributionType.Android, Config.DistributionType.iPadPro))
            Debug.LogError("Failed Test! Android");

        if (!Config.does_distribution_contain_matching_bits(Config.DistributionType.Android, Config.DistributionType.Google))
            Debug.LogError("Failed Test! Android");

        if (!Config.does_distribution_contain_matching_bits(Config.DistributionType.Android, Config.DistributionType.Amazon))
            Debug.LogError("Failed Test! Android");

        //Free
        if (Config.does_distribution_contain_matching_bits(Config.DistributionType.Free, Config.DistributionType.Debug))
            Debug.LogError("Failed Test! Free");

        // Free holds plain iPhone and iPad plus both Android stores, but neither Pro flag.
        if (!Config.does_distribution_contain_matching_bits(Config.DistributionType.Free, Config.DistributionType.iPhone))
            Debug.LogError("Failed Test! Free");

        if (Config.does_distribution_contain_matching_bits(Config.DistributionType.Free, Config.DistributionType.iPhonePro))
            Debug.LogError("Failed Test! Free");

        if (!Config.does_distribution_contain_matching_bits(Config.DistributionType.Free, Config.DistributionType.iPad))
            Debug.LogError("Failed Test! Free");

        if (Config.does_distribution_contain_matching_bits(Config.DistributionType.Free, Config.DistributionType.iPadPro))
            Debug.LogError("Failed Test! Free");

        if (!Config.does_distribution_contain_matching_bits(Config.DistributionType.Free, Config.DistributionType.Google))
            Debug.LogError("Failed Test! Free");

        if (!Config.does_distribution_contain_matching_bits(Config.DistributionType.Free, Config.DistributionType.Amazon))
            Debug.LogError("Failed Test! Free");

        // Pro

        if (Config.does_distribution_contain_matching_bits(Config.DistributionType.Pro, Config.DistributionType.Debug))
            Debug.LogError("Failed Test! Pro");

        // Pro is just the two Pro iOS flags.
        if (Config.does_distribution_contain_matching_bits(Config.DistributionType.Pro, Config.DistributionType.iPhone))
            Debug.LogError("Failed Test! Pro");

        if (!Config.does_distribution_contain_matching_bits(Config.DistributionType.Pro, Config.DistributionType.iPhonePro))
            Debug.LogError("Failed Test! Pro");

        if (Config.does_distribution_contain_matching_bits(Config.DistributionType.Pro, Config.DistributionType.iPad))
            Debug.LogError("Failed Test! Pro");

        if (!Config.does_distribution_contain_matching_bits(Config.DistributionType.Pro, Config.DistributionType.iPadPro))
            Debug.LogError("Failed Test! Pro");

        if (Config.does_distribution_contain_matching_bits(Config.DistributionType.Pro, Config.DistributionType.Google))
            Debug.LogError("Failed Test! Pro");

        if (Config.does_distribution_contain_matching_bits(Config.DistributionType.Pro, Config.DistributionType.Amazon))
            Debug.LogError("Failed Test! Pro");
    }
}
