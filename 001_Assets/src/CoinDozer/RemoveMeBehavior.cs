/*
 * In Awake, destroys its own GameObject when any inspector flag matches the running build. The
 * flags cover the app variant, the premium currency in use, the current machine type, and the
 * device and store. Checks run in that order and stop at the first match; if nothing matches, the
 * object stays.
 */
using UnityEngine;

public class RemoveMeBehavior : MonoBehaviour
{
    const string DOZER_DOLLAR_NAME = "Dozer Dollars";
    const string GEM_NAME = "Gems";

	[SerializeField] bool m_iphone_free         = false;
	[SerializeField] bool m_iphone_pro          = false;
	[SerializeField] bool m_ipad_free           = false;
	[SerializeField] bool m_ipad_pro            = false;
	[SerializeField] bool m_google              = false;
	[SerializeField] bool m_amazon              = false;

    [SerializeField] bool m_coin_dozer_vanilla  = false;
    [SerializeField] bool m_coin_dozer_pirates = false;
    [SerializeField] bool m_coin_dozer_jackpot  = false;
    [SerializeField] bool m_coin_dozer_haunted  = false;

    [SerializeField] bool m_premium_currency_dozer_dollars = false;
    [SerializeField] bool m_premium_currency_gems = false;

    [SerializeField] bool m_machine_type_first  = false;
    [SerializeField] bool m_machine_type_second  = false;

    /// <summary>
    /// These cache the result of comparing DozerDollarManager's plural currency name. Each is
    /// computed on first use and then reused by every instance for the rest of the run.
    /// </summary>
    static bool? s_is_using_dozer_dollars = null;
    static bool? s_is_using_gems = null;
    
    static bool IsUsingDozerDollars
    {
        get
        {
            if (!s_is_using_dozer_dollars.HasValue)
            {
                s_is_using_dozer_dollars = (MonoBehaviourSingleton<DozerDollarManager>.Instance.PremiumCurrencyNamePlural == DOZER_DOLLAR_NAME);
            }
            return s_is_using_dozer_dollars.Value;
        }
    }
    static bool IsUsingGems
    {
        get
        {
            if (!s_is_using_gems.HasValue)
            {
                s_is_using_gems = (MonoBehaviourSingleton<DozerDollarManager>.Instance.PremiumCurrencyNamePlural == GEM_NAME);
            }
            return s_is_using_gems.Value;
        }
    }

    /// <summary>
    /// Each Destroy is followed by return because Destroy only takes effect at the end of the
    /// frame; without it, the remaining checks would still run.
    /// </summary>
    void Awake()
    {
        if (Platforms.IsPirates && m_coin_dozer_pirates)
        {
            Destroy(gameObject);
            return;
        }
        if (Platforms.IsVanilla && m_coin_dozer_vanilla)
        {
            Destroy(gameObject);
            return;
        }
        if (Platforms.IsJackpot && m_coin_dozer_jackpot)
        {
            Destroy(gameObject);
            return;
        }
        if (Platforms.IsHaunted && m_coin_dozer_haunted)
        {
            Destroy(gameObject);
            return;
        }

        if (m_premium_currency_dozer_dollars && IsUsingDozerDollars)
        {
            Destroy(gameObject);
            return;
        }
        if (m_premium_currency_gems && IsUsingGems)
        {
            Destroy(gameObject);
            return;
        }
        // Either machine flag removes the object when no current machine exists. Returning here
        // keeps the checks below from reading CurrentMachine in that case.
        if (m_machine_type_first || m_machine_type_second)
        {
            if (!MachineProxy.HasCurrentMachine)
            {
                Destroy(gameObject);
                return;
            }

        }
        if (m_machine_type_first && MachineProxy.CurrentMachine.MachineType == MachineType.First)
        {
            Destroy(gameObject);
            return;
        }
        if (m_machine_type_second && MachineProxy.CurrentMachine.MachineType == MachineType.Second)
        {
            Destroy(gameObject);
            return;
        }

        // On iOS and iPad, free and pro builds are told apart by CoinDozerPlatforms.IsPro; on
        // Android, Google and Amazon builds are told apart by Platforms.IsAmazon. Other platforms
        // never match this block.
        if ((Platforms.platform == Platform.iOS  && !CoinDozerPlatforms.IsPro && m_iphone_free ) ||
            (Platforms.platform == Platform.iOS  &&  CoinDozerPlatforms.IsPro && m_iphone_pro  ) ||
            (Platforms.platform == Platform.iPad && !CoinDozerPlatforms.IsPro && m_ipad_free   ) ||
            (Platforms.platform == Platform.iPad &&  CoinDozerPlatforms.IsPro && m_ipad_pro    ) ||
            (Platforms.platform == Platform.Android  && !Platforms.IsAmazon && m_google) ||
            (Platforms.platform == Platform.Android  &&  Platforms.IsAmazon && m_amazon )  )
        {
            Destroy(gameObject);
        }
    }
}
