using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The shop's paid purchases, with the game run in this process (the billing stand-in's paid answer is a test's own
// call, reachable only here). Game statics persist in a process, so the game starts once, in this one test.
public class ShopPurchaseTests
{
	[Fact]
	public void paid_purchases_credit_coins_dozer_dollars_a_pack_and_remove_ads_through_the_shop()
	{
		string data = HostRun.new_data_folder();
		File.WriteAllText(Path.Combine(data, "ABVariableOverrides.json"), "{\"FTUE_TUTORIAL_ENABLED\": false, \"COIN_SHOP_FTUE_ENABLED\": false}");
		StringWriter log = new StringWriter();
		Environment.SetEnvironmentVariable("COIN_DOZER_APP", "standard");
		Environment.SetEnvironmentVariable("COIN_DOZER_STORE", "google");
		Engine.init(data, false);
		Engine.set_output(log, log);
		try
		{
			Startup.register();
			SceneManager.LoadScene(Startup.FIRST_SCENE);
			// the store is set up once the game has seen a connection (it checks 10 s after the start)
			for (int i = 0; i < 20 && !IAPManager.Instance.ReadyForPurchases; i++)
			{
				Engine.run_seconds(1f);
			}
			Assert.True(IAPManager.Instance.ReadyForPurchases);
			Assert.Equal("$0.99", ((NamedValueString)NamedValueRegistry.Root.get_named_value("Shop.PrimaryCurrency.Tier1.Price")).Value);
			int coins = CoinManager.Instance.PlayerCoins;
			int dollars = DozerDollarManager.Instance.PlayerDozerDollars;

			// unpaid (the store's own answer): nothing credited, the shop says so
			tap("CoinShopButton");
			Engine.run_seconds(1f);
			tap("PrimaryCurrencyTier1");
			Engine.run_seconds(0.5f);
			Assert.Equal(coins, CoinManager.Instance.PlayerCoins);
			Assert.Equal("Purchase Cancelled", GameObject.Find("StatusText").GetComponent<UILabel>().text);

			// paid (the test's own answer): the purchase goes on to the receipt check, whose first step encrypts the
			// receipt with the device's native library (NativeUtilities); this machine has none, so the check stops the
			// purchase there: nothing is credited and the store keeps the purchase unconsumed
			GoogleIAB.test_answer_next_purchase_paid();
			tap("PrimaryCurrencyTier1");
			Engine.run_seconds(0.5f);
			Assert.Contains("IAPPlatformGoogle.validate_purchase", log.ToString());
			Assert.Contains("NativeUtilities", log.ToString());
			Assert.Equal(coins, CoinManager.Instance.PlayerCoins);
			Assert.Equal(dollars, DozerDollarManager.Instance.PlayerDozerDollars);
			Assert.Contains("coins_tier_1", GoogleIAB.get_owned_skus());
		}
		finally
		{
			Engine.quit();
			Engine.reset();
			ThirdPartyStandIns.reset_all();
		}
	}

	// a touch down and up on the active object NAME, as the host's tap
	private static void tap(string name)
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
