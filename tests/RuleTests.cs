/*
 * Tests the rules under the jobs: how each mode splits new team money, when checkout and reroll
 * draw on the pool or are denied, and when a price is cut. It also covers what a client skips, how
 * the popup behaves at the edges, and which grabs pay. Each case starts a host shop and checks
 * wallets, the pool and console Output. A denied action leaves every balance as it was and prints
 * a "Player N says:" line.
 */
using BudgetingPlugin.Config;
using BudgetingPlugin.Core;
using BudgetingPlugin.Network;
using MenuLib.MonoBehaviors;
using Photon.Pun;
using UnityEngine;
using Xunit;

namespace BudgetingPlugin.Tests;

/// <summary>The rules, branches and error paths that the jobs rest on.</summary>
public class RuleTests : HostTest
{
    [Theory]
    // Standings lowest first, Ranked weights 3 : 2 : 1, and tied players averaged to 1.5 each.
    [InlineData("Ranked", 12, new[] { 3000, 4500, 4500 })]
    [InlineData("Equal", 0, new[] { 0, 3000, 3000 })]
    public void ShopSplit_GivesTheLeastLeftTheMostWhenRankedAndNothingWithoutTeamMoney(string mode, int teamK, int[] expected)
    {
        PluginConfig.DesiredDist.Value = mode;
        BudgetingStats.Instance.setShares(new() { [1] = 0, [2] = 3000, [3] = 3000 });
        // Row one: the shares already hold 6000, so only 6000 of the 12000 is new. At 1000 a part,
        // player 1 gains 3000 and each tied player gains 1500.
        Host.EnterShop(teamK);
        Assert.Equal(expected, Wallets);
    }

    [Fact]
    public void ShopSplit_KeepsThePoolAcrossShops()
    {
        PluginConfig.DesiredDist.Value = "Offshore Bank Account";
        Host.EnterShop(12);
        Host.EnterShop(20);
        // The first shop gives 3000 each and 3000 to the pool; the second shop's new 8000 adds
        // 2000 to each of the four, giving 5000.
        Assert.Equal(new[] { 5000, 5000, 5000 }, Wallets);
        Assert.Equal(5000, Pool);
    }

    [Theory]
    [InlineData("Offshore Bank Account", 5, true, 0, 1000)]
    [InlineData("Offshore Bank Account", 7, false, 3000, 3000)]
    [InlineData("Equal", 5, false, 4000, 0)]
    public void Checkout_PaysFromWalletThenPoolElseIsDeniedWithALine(string mode, int cartK, bool bought, int wallet, int pool)
    {
        PluginConfig.DesiredDist.Value = mode;
        Host.EnterShop(12);
        Checkout(1, cartK);
        Assert.Equal(bought, ShopManager.instance.shoppingList.Count == 0);
        Assert.Equal((wallet, pool), (Wallet(1), Pool));
        Assert.Equal(!bought, Output.Contains("Player 1 says:"));
    }

    [Fact]
    public void Checkout_ShortAtTheLastMomentFlagsThievesChargesNothingAndReleasesThePresser()
    {
        Host.EnterShop(12);
        var point = Checkout(1, 5, haulK: 3);
        // The thief flag is set on both the point and the shop.
        Assert.True(point.isThief && ShopManager.instance.isThief);
        Checkout(2, 3);
        // Player 1 keeps 4000, and player 2 can still check out afterwards.
        Assert.Equal(new[] { 4000, 1000, 4000 }, Wallets);
    }

    [Fact]
    public void Checkout_JudgesTheNextPresserAfterADenialOrAnEmptyCart()
    {
        Host.EnterShop(12);
        Checkout(2, 5);
        Checkout(3, 3);
        Checkout(2, 0);
        Checkout(1, 3);
        // Player 2 is denied at 5000, player 3 pays 3000, player 2's empty cart changes nothing,
        // and player 1 pays 3000.
        Assert.Equal(new[] { 1000, 4000, 1000 }, Wallets);
    }

    [Fact]
    public void Reroll_OutsideTheStartStateIsDenied()
    {
        Host.EnterShop(12);
        var stand = PressedStand(1);
        // With stateStart off, the press goes to Denied and nothing is charged.
        stand.stateStart = false;
        stand.StatePressSucceed();
        Assert.Equal(UpgradeStand.State.Denied, stand.currentState);
        Assert.Equal(4000, Wallet(1));
    }

    [Theory]
    [InlineData("Equal", 5, 4000, 0)]
    [InlineData("Offshore Bank Account", 4, 0, 2000)]
    public void Reroll_IsSkippedWhenShortAndDrawsOnThePoolInOffshoreMode(string mode, int costK, int wallet, int pool)
    {
        PluginConfig.DesiredDist.Value = mode;
        Host.EnterShop(12);
        Reroll(PressedStand(costK));
        Assert.Equal((wallet, pool), (Wallet(1), Pool));
    }

    [Theory]
    [InlineData(25, 9)]
    [InlineData(0, 15)]
    public void Discount_LeavesItemsUnder10KAndZeroPercentAlone(int percent, int valueK)
    {
        PluginConfig.ShopDiscountPercent.Value = percent;
        var item = ShopItem(valueK);
        item.GetValue();
        Assert.Equal(valueK, item.value);
        Assert.DoesNotContain("GetValueRPC", Output);
    }

    [Fact]
    public void Client_NeitherSplitsNorDiscounts()
    {
        PhotonNetwork.IsMasterClient = false;
        PluginConfig.ShopDiscountPercent.Value = 25;
        Host.EnterShop(12);
        var item = ShopItem(15);
        item.GetValue();
        Assert.NotNull(BudgetingNetwork.Instance);
        // A client still gets the network instance, but credits no wallet and leaves the price at
        // 15.
        Assert.Equal((0, 15), (Wallet(1), item.value));
    }

    [Fact]
    public void Popup_UnderOneKOpensNoPageAndSaysALine()
    {
        Host.EnterShop(0);
        PressMenuKey();
        Assert.Null(Popup());
        // An empty wallet opens no page and prints the presser's line instead.
        Assert.Contains("Player 1 says:", Output);
    }

    [Fact]
    public void Popup_DroppingZeroOrTogglingClosesWithoutABag()
    {
        Host.EnterShop(12);
        PressMenuKey();
        // Confirming with the slider still at 0 closes the page without dropping a bag.
        Popup()!.elements[1].GetComponent<REPOButton>().onClick();
        Assert.Null(Popup());
        PressMenuKey();
        // A second press closes the page that the first press opened.
        PressMenuKey();
        Assert.Null(Popup());
        Assert.Null(GameObject.Find(BudgetingNetwork.MoneyBagPrefab));
        Assert.Equal(4000, Wallet(1));
    }

    [Fact]
    public void Grab_OfAnythingButABagChangesNoWallet()
    {
        Host.EnterShop(12);
        Grab(2, PhotonNetwork.Instantiate("Crate", default, Quaternion.identity));
        // A crate is not a money bag, so the wallets stay at 4000.
        Assert.Equal(new[] { 4000, 4000, 4000 }, Wallets);
    }
}
