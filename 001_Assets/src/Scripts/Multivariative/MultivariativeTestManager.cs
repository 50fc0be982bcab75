/// <summary>
/// Holds static boolean flags for multivariate tests in named values, which init registers, all
/// defaulting to false; the getters need init to have run first. init then runs the remove-ads
/// promo test, but only for new players or players who already have a saved case. A fresh pick
/// always lands on "Disabled", because it alone has weight 100 against 0 and 0, while a previously
/// saved case keeps its value. "IntervalAds" and "ConditionalAds" each set exactly one promo flag,
/// and RemoveAdsPrefix maps these flags to "testA", "testB" or an empty string. All other players
/// get both flags set false.
/// </summary>
public class MultivariativeTestManager : Singleton<MultivariativeTestManager>
{
    #region NamedValueWrappers

    private static NamedValueBool s_speed_coins_enabled = null;
    private static NamedValueBool s_remove_ads_promo_interval;
    private static NamedValueBool s_remove_ads_promo_conditional;
    private static NamedValueBool s_daily_mystery_box_enabled;

    public static bool SpeedCoinsEnabled
    {
        get
        {
            return s_speed_coins_enabled.Value;
        }
        private set
        {
            s_speed_coins_enabled.Value = value;
        }
    }

    public static bool RemoveAdsPromoInterval
    {
        get
        {
            return s_remove_ads_promo_interval.Value;
        }
        private set
        {
            s_remove_ads_promo_interval.Value = value;
        }
    }

    public static bool RemoveAdsPromoConditional
    {
        get
        {
            return s_remove_ads_promo_conditional.Value;
        }
        private set
        {
            s_remove_ads_promo_conditional.Value = value;
        }
    }

    public static string RemoveAdsPrefix
    {
        get
        {
            return RemoveAdsPromoInterval ? "testA" : (RemoveAdsPromoConditional ? "testB" : string.Empty);
        }
    }

    public static bool DailyMysteryBoxEnabled
    {
        get
        {
            return s_daily_mystery_box_enabled.Value;
        }
        private set
        {
            s_daily_mystery_box_enabled.Value = value;
        }
    }

    #endregion

    private void init_named_values()
    {
        s_speed_coins_enabled = NamedValueRegistry.Root.set_bool("MultivariativeTestManager.SpeedCoinsEnabled", false);
        s_remove_ads_promo_interval = NamedValueRegistry.Root.set_bool("MultivariativeTestManager.RemoveAdsPromoInterval", false);
        s_remove_ads_promo_conditional = NamedValueRegistry.Root.set_bool("MultivariativeTestManager.RemoveAdsPromoConditional", false);
        s_daily_mystery_box_enabled = NamedValueRegistry.Root.set_bool("MultivariativeTestManager.DailyMysteryBoxEnabled", false);
    }

    public void init()
    {
        // register NamedValues outside of UnityEditor to avoid exceptions from Assert()
        init_named_values();

        // keep the method name specific until more test are needed in this script
        init_remove_ads_promo();
    }

    void init_remove_ads_promo()
    {
        if (StateScript.IsNewPlayer || MultivariativeTest<bool>.has_test(GameSaveKeys.get_save_key(GameSaveKeys.Ids.RemoveAdsPromo)))
        {
            MultivariativeTest<string> test = new MultivariativeTest<string>("Disabled", "RemoveAdsPromo", GameSaveKeys.get_save_key(GameSaveKeys.Ids.RemoveAdsPromo), new VariativeCase<string>[] {
                new VariativeCase<string>("Disabled", id: 0, value: "Disabled", weighted_chance: 100),
                new VariativeCase<string>("IntervalAds", id: 1, value: "IntervalAds", weighted_chance: 0),
                new VariativeCase<string>("ConditionalAds", id: 2, value: "ConditionalAds", weighted_chance: 0),
            });

            if (test.Value == "IntervalAds")
            {
                RemoveAdsPromoInterval = true;
                RemoveAdsPromoConditional = false;
            }
            else if (test.Value == "ConditionalAds")
            {
                RemoveAdsPromoInterval = false;
                RemoveAdsPromoConditional = true;
            }
        }
        else
        {
            RemoveAdsPromoInterval = false;
            RemoveAdsPromoConditional = false;
        }
    }
}
