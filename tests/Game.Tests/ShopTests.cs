using System.IO;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The shop: packs of shop_new (players who pay hints with coins) or shop, purchases that the
	/// billing stand-in always answers unpaid, and the free-coins video.
	/// </summary>
	public class ShopTests
	{
		private const string Packs = "Pack1 [button]\n          Coins \"+{0}\"\n          Price \"{1}\"";

		[Fact]
		public void ShopListsItsPacksAndABuyEndsUnpaidWhileTheVideoAddsCoins()
		{
			using (var game = new GameRun(host: Saved.Fill))
			{
				string shop = game.Do("click coinGroupButton", "wait 1", "screen");
				Assert.Contains(string.Format(Packs, 500, "$0.99"), shop);
				Assert.Contains("Coins \"+16000\"\n          Price \"$19.99\"", shop);
				Assert.Contains("Coins \"+ 50\"", shop);

				string buying = game.Do("call ShopDialog.OnShopItemClicked 0", "screen");
				Assert.Contains("LoadingPanel(Clone)", buying);
				string failed = game.Do("wait 1", "screen");
				Assert.Contains("[Billing] coin_1: not paid", buying + failed);
				Assert.Contains("PaymentFailure msg:coin_1", game.Errors);
				Assert.DoesNotContain("LoadingPanel(Clone)", failed);
				Assert.Contains(Saved.Coins + "\"200\"", failed);

				string watched = game.Do("call ShopDialog.OnVideoAdClicked", "wait 1", "screen");
				Assert.Contains("[Ad] shown 4", watched);
				Assert.Contains(Saved.Coins + "\"250\"", watched);
				Saved.NoErrors(game);
			}
		}

		[Fact]
		public void EveryPackAndBundleAnswersUnpaidAndAddsNothing()
		{
			// Past level 1-1 when the wallet first started: hints are free, so the shop is "shop".
			using (var game = new GameRun(prefsFile: Saved.Prefs("{\"current_lvl\":2}")))
			{
				Assert.Contains(string.Format(Packs, 300, "$0.99"), game.Do("click coinGroupButton", "wait 1", "screen"));
				string[] buys =
				{
					"OnShopItemClicked 0", "OnBeginerBundleClicked", "OnRemoveAdClicked", "OnRemoveAdAndUnlimitedClicked no_ads_unlimited_energy"
				};
				foreach (string buy in buys)
				{
					string screen = game.Do("call ShopDialog." + buy, "wait 1", "screen");
					Assert.Contains(": not paid", screen);
					Assert.DoesNotContain("LoadingPanel(Clone)", screen);
					Assert.DoesNotContain("GiftRemindDialog(Clone)", screen);
					Assert.Contains(Saved.Coins + "\"200\"", screen);
					Assert.Contains(Saved.Hearts + "\"5\"", screen);
					Assert.Contains("NoAdsUnlimitedLives [button]", screen);
				}
				game.Do("quit");
				string prefs = File.ReadAllText(game.PrefsFile);
				Assert.DoesNotContain("is_purchased", prefs);
				Assert.DoesNotContain("free_hint_count", prefs);
				Saved.NoErrors(game);
			}
			// A typed call can't reach the payment callback that only the billing side sends.
			using (var game = new GameRun())
			{
				Assert.Contains("PaymentController.PaymentSuccess is not public", game.Do("call PaymentController.PaymentSuccess beginner_bundle", "quit"));
				Assert.DoesNotContain("is_purchased", File.ReadAllText(game.PrefsFile));
			}
			// Without ad fill the free-coins video never loads and gives nothing.
			using (var game = new GameRun())
			{
				string screen = game.Do("click coinGroupButton", "wait 1", "call ShopDialog.OnVideoAdClicked", "wait 1", "screen");
				Assert.Contains("VideoButton [button]\n          Loading", screen);
				Assert.DoesNotContain("[Ad] shown", screen);
				Assert.Contains(Saved.Coins + "\"200\"", screen);
			}
		}
	}
}
