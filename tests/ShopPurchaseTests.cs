using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Xunit.Abstractions;
using Xunit.Sdk;

// The store's and Tapjoy's answers that only a test may give (a paid purchase, currency earned on the offer wall),
// with the game run in this process from its start (the stand-ins' test hooks are reachable only here). Game statics
// persist in a process, so the game starts once for this class and its tests run one after another, in the order
// written: each leaves the board as it found it, but for the paid purchases, last, which remove the ads for good.
[TestCaseOrderer("ShopPurchaseTests+InWrittenOrder", "tests")]
public class ShopPurchaseTests : IClassFixture<ShopPurchaseTests.Game>
{
	private readonly Game m_game;

	public ShopPurchaseTests(Game game)
	{
		m_game = game;
	}

	[Fact]
	public void offer_wall_points_give_coins_and_treasures_and_a_full_set_trades_in_for_dozer_dollars()
	{
		int coins = CoinManager.Instance.PlayerCoins;
		int dollars = DozerDollarManager.Instance.PlayerDozerDollars;

		// each time: an offer is completed on the offer wall (the test's own Tapjoy answer) and the wall is closed;
		// the points come as coins and as a treasure (the first a rare one, then by the points: uncommon from 100,
		// else common), whose box the player opens
		int[] points = { 1, 100, 1 };
		foreach (int amount in points)
		{
			TapjoyUnity.Tapjoy.test_grant_currency(amount);
			m_game.tap("FreeCoinsButton");
			Engine.run_seconds(1f);
			Assert.Equal("TreasureBoxScreen", DialogManager.Instance.get_dialog(0).name);
			m_game.tap("OpenBox");
			Engine.run_seconds(1f);
		}
		Assert.Equal(coins + 102, CoinManager.Instance.PlayerCoins);

		// the full set opens the treasures screen; trading it in gives the dozer dollars and empties the set
		Assert.Equal(ScreenType.Treasure, Menus.CurrentScreen);
		Assert.Equal("Common: 1", GameObject.Find("Common").GetComponent<UILabel>().text);
		Assert.Equal("Uncommon: 1", GameObject.Find("Uncommon").GetComponent<UILabel>().text);
		Assert.Equal("Rare: 1", GameObject.Find("Rare").GetComponent<UILabel>().text);
		m_game.tap("TradeIn");
		Engine.run_seconds(0.5f);
		Assert.Equal(dollars + 5, DozerDollarManager.Instance.PlayerDozerDollars);
		Assert.Equal("Rare: 0", GameObject.Find("Rare").GetComponent<UILabel>().text);

		// a set no longer full trades in nothing
		m_game.tap("TradeIn");
		Engine.run_seconds(0.5f);
		Assert.Equal(dollars + 5, DozerDollarManager.Instance.PlayerDozerDollars);

		m_game.tap("Back");
		Engine.run_seconds(1f);
		Assert.Equal(ScreenType.Main, Menus.CurrentScreen);
	}

	[Fact]
	public void the_banner_shows_on_the_board_and_not_over_the_shop()
	{
		Assert.True(AdSystem.BannerVisible);
		Assert.True(com.dalratec.GCAdMobAndroid.instance().is_banner_visible());

		m_game.tap("CoinShopButton");
		Engine.run_seconds(1f);
		Assert.False(com.dalratec.GCAdMobAndroid.instance().is_banner_visible());

		m_game.tap("Close");
		Engine.run_seconds(0.5f);
		Assert.True(com.dalratec.GCAdMobAndroid.instance().is_banner_visible());
	}

	[Fact]
	public void the_shop_shows_store_prices_an_unpaid_purchase_credits_nothing_and_paid_ones_credit_through_the_receipt_check()
	{
		Assert.Equal("$0.99", price("Shop.PrimaryCurrency.Tier1.Price"));
		Assert.Equal("$9.99", price("Shop.PrimaryCurrency.Tier4.Price"));
		Assert.Equal("$4.99", price("Shop.PremiumCurrency.Tier3.Price"));
		int coins = CoinManager.Instance.PlayerCoins;
		int dollars = DozerDollarManager.Instance.PlayerDozerDollars;
		Assert.True(AdSystem.BannerVisible);

		// unpaid (the store's own answer): nothing credited, the shop says so
		m_game.tap("CoinShopButton");
		Engine.run_seconds(1f);
		m_game.tap("PrimaryCurrencyTier1");
		Engine.run_seconds(0.5f);
		Assert.Equal(coins, CoinManager.Instance.PlayerCoins);
		Assert.Equal("Purchase Cancelled", GameObject.Find("StatusText").GetComponent<UILabel>().text);
		Assert.False(IAPOfferActionRemoveAds.HasPurchased);

		// paid (the test's own answers): each purchase goes through the receipt check (its receipt encrypted by the
		// device's library, sent to the validation server, which is not there: the check ends as a server error, which
		// lets the purchase stand, and reports it to AppsFlyer), then the offer's action credits it
		// - remove ads: the entitlement, kept owned by the store (not consumed)
		GoogleIAB.test_answer_next_purchase_paid();
		m_game.tap("RemoveAds");
		m_game.run_until_logged("af_purchase revenue=2.99", 1);
		Assert.True(IAPOfferActionRemoveAds.HasPurchased);
		Assert.True(((NamedValueBool)NamedValueRegistry.Root.get_named_value("Shop.RemoveAds.Purchased")).Value);
		Assert.Contains("remove_ads", GoogleIAB.get_owned_skus());
		Assert.Equal(coins, CoinManager.Instance.PlayerCoins);
		Assert.Equal(dollars, DozerDollarManager.Instance.PlayerDozerDollars);

		// - coins: the tier's 200, the purchase consumed
		GoogleIAB.test_answer_next_purchase_paid();
		m_game.tap("PrimaryCurrencyTier2");
		m_game.run_until_logged("af_purchase revenue=2.99", 2);
		Assert.Equal(coins + 200, CoinManager.Instance.PlayerCoins);
		Assert.Equal("+200 Coins!", GameObject.Find("StatusText").GetComponent<UILabel>().text);
		Assert.DoesNotContain("coins_tier_2", GoogleIAB.get_owned_skus());

		// - dozer dollars: the tier's 10
		m_game.tap("OpenDozerDollarShop");
		Engine.run_seconds(0.5f);
		GoogleIAB.test_answer_next_purchase_paid();
		m_game.tap("PremiumCurrencyTier1");
		m_game.run_until_logged("af_purchase revenue=0.99", 1);
		Assert.Equal(dollars + 10, DozerDollarManager.Instance.PlayerDozerDollars);
		Assert.Equal(coins + 200, CoinManager.Instance.PlayerCoins);

		// - coins in the coin sale (its start a day past, as a later day's save has it; the player back in the game):
		//   the tier's sale offer, its 72
		PlayerPrefs.SetString("IAP::PrimaryCoinSale::StartDate", DateTime.UtcNow.AddDays(-1).ToBinary().ToString());
		Engine.pause(true);
		Engine.pause(false);
		m_game.tap("OpenCoinShop");
		Engine.run_seconds(0.5f);
		GoogleIAB.test_answer_next_purchase_paid();
		m_game.tap("PrimaryCurrencyTier1");
		m_game.run_until_logged("af_purchase revenue=0.99", 2);
		Assert.Equal(coins + 200 + 72, CoinManager.Instance.PlayerCoins);
		Assert.DoesNotContain("Exception:", m_game.Log.ToString());

		// back on the board the banner no longer shows: the ads are removed
		m_game.tap("Close");
		Engine.run_seconds(0.5f);
		Assert.Equal(0, DialogManager.Instance.NumDialogs);
		Assert.False(AdSystem.BannerVisible);
		Assert.False(com.dalratec.GCAdMobAndroid.instance().is_banner_visible());
	}

	private static string price(string named_value)
	{
		return ((NamedValueString)NamedValueRegistry.Root.get_named_value(named_value)).Value;
	}

	public sealed class InWrittenOrder : ITestCaseOrderer
	{
		public IEnumerable<TTestCase> OrderTestCases<TTestCase>(IEnumerable<TTestCase> test_cases) where TTestCase : ITestCase
		{
			return test_cases.OrderBy(test_case => ((IReflectionMethodInfo)test_case.TestMethod.Method).MethodInfo.MetadataToken);
		}
	}

	// the game, started once: a new player without the first-time tutorial and without the offer packs (A/B overrides
	// in the data folder; the weekend's value pack, offered once a purchase is made, would open over the shop on a
	// Friday evening or a weekend), on the board once the store is set up
	public sealed class Game : IDisposable
	{
		private const int DEADLINE_MS = 30000;
		public readonly StringWriter Log = new StringWriter();
		private readonly string m_data_folder;

		public Game()
		{
			m_data_folder = HostRun.new_data_folder();
			Saves.set_ab_overrides(m_data_folder, Saves.NO_TUTORIAL_OVERRIDES + ", \"STARTER_PACK_ENABLED\": false");
			Environment.SetEnvironmentVariable("COIN_DOZER_APP", "standard");
			Environment.SetEnvironmentVariable("COIN_DOZER_STORE", "google");
			Engine.init(m_data_folder, false);
			Engine.set_output(Log, Log);
			Startup.register();
			SceneManager.LoadScene(Startup.FIRST_SCENE);

			// the store is set up once the game has seen a connection (it looks 10 s after the start, and every 10 s);
			// at the time server's default address the connection is made in the game's own frame, but a name given
			// instead is looked up in real time, which the frames wait for, up to a deadline
			Stopwatch waited = Stopwatch.StartNew();
			while (!IAPManager.Instance.ReadyForPurchases && waited.ElapsedMilliseconds < DEADLINE_MS)
			{
				if (NetworkStateManager.isConnected)
				{
					Engine.run_seconds(1f);
				}
				else
				{
					Engine.run_seconds(0.1f);
					System.Threading.Thread.Sleep(50);
				}
			}
			Assert.True(IAPManager.Instance.ReadyForPurchases);
		}

		public void Dispose()
		{
			Engine.quit();
			Engine.reset();
			ThirdPartyStandIns.reset_all();
			Directory.Delete(m_data_folder, true);
		}

		// runs the game a frame at a time until its output has the text the given number of times (answers from outside
		// the program, such as a server's, come in real time), up to a deadline in real time
		public void run_until_logged(string text, int times)
		{
			Stopwatch waited = Stopwatch.StartNew();
			while (count(text) < times && waited.ElapsedMilliseconds < DEADLINE_MS)
			{
				Engine.run_frame();
				System.Threading.Thread.Sleep(10);
			}
			Assert.Equal(times, count(text));
		}

		private int count(string text)
		{
			string log = Log.ToString();
			int found = 0;
			for (int at = log.IndexOf(text); at >= 0; at = log.IndexOf(text, at + text.Length))
			{
				found++;
			}
			return found;
		}

		// a touch down and up on the active object NAME, as the host's tap
		public void tap(string name)
		{
			GameObject target = GameObject.Find(name);
			Assert.True(target != null, "no active object to tap: " + name);
			Vector3 point;
			Camera camera;
			Assert.True(Camera.screen_point_of(target, out point, out camera), "no screen point of: " + name);
			Input.add_touch(0, new Vector2(point.x, point.y), TouchPhase.Began);
			Engine.run_frame();
			Input.add_touch(0, new Vector2(point.x, point.y), TouchPhase.Ended);
			Engine.run_frame();
			Engine.run_frames(2);
		}
	}
}
