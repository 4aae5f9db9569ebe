/*
 * Plays each job as a host of three players through HostTest helpers, asserting on wallets, the
 * pool, widget text and console Output. EnterShop takes team money in thousands, so EnterShop(12)
 * is 12000 across three wallets of 4000. Checkout, reroll, popup and grab calls then spend or move
 * that money, and the next assertion checks where it went.
 */
using System.Linq;
using BudgetingPlugin.Config;
using BudgetingPlugin.Core;
using BudgetingPlugin.Network;
using MenuLib.MonoBehaviors;
using UnityEngine;
using Xunit;

namespace BudgetingPlugin.Tests;

/// <summary>One test for each job in JOBS.md, played as the players would.</summary>
public class JobTests : HostTest
{
    [Fact]
    public void Load_BindsConfigAppliesEveryPatchAndLogs()
    {
        Assert.Contains("dalteria.Budgeting v1.2.0 has loaded!", Output);
        Assert.Equal("Equal", PluginConfig.DesiredDist.Value);
        // Every one of the plugin's Harmony patches must be applied, eight in all.
        Assert.Equal(8, Plugin.Harmony!.GetPatchedMethods().Count());
        Plugin.LogArrayAsError(new[] { 1, 2, 3 }, "Shares");
        Assert.Contains("[Error  : Budgeting] [Shares] 1, 2, 3", Output);

        // Once the patches are removed, entering a shop credits nothing, so the split depends
        // entirely on them.
        Plugin.Unpatch();
        Host.EnterShop(12);
        Assert.Equal(0, Wallet(1));
    }

    [Fact]
    public void ShopSplit_AddsEachShopsNewMoneyToTheWallets()
    {
        Host.EnterShop(12);
        Assert.Equal(new[] { 4000, 4000, 4000 }, Wallets);
        Host.EnterShop(20);
        // Only the 8000 that is new since the last shop is split: the first wallet gets 2668 and
        // the other two 2666 each, so the 2 that do not divide evenly go to the first player.
        Assert.Equal(new[] { 6668, 6666, 6666 }, Wallets);
    }

    [Fact]
    public void WalletDisplay_ShowsInTheShopOnly()
    {
        PluginConfig.DesiredDist.Value = "Offshore Bank Account";
        Host.EnterShop(12);
        // In the pool mode, 12000 is split into four parts, and each text shows its 3000 as $3K.
        Assert.Equal("Your wallet: $3K", Shown("BudgetWidget"));
        Assert.Equal("Stored Offshore: $3K", Shown("OffshoreBankAccountWidget"));

        SemiFunc.levelIsShop = false;
        // Both widgets vanish on the first frame after leaving the shop.
        MonoBehaviour.RunFrame();
        Assert.Null(Shown("BudgetWidget"));
        Assert.Null(Shown("OffshoreBankAccountWidget"));
    }

    [Fact]
    public void Discount_TakesThePercentOffAndSendsTheValue()
    {
        PluginConfig.ShopDiscountPercent.Value = 25;
        var item = ShopItem(15);
        item.GetValue();
        // 25 percent off 15 leaves 11.25; the item ends at 11, and that value goes to the other
        // players as an RPC.
        Assert.Equal(11, item.value);
        Assert.Contains("RPC GetValueRPC(11)", Output);
    }

    [Fact]
    public void Checkout_ChargesWhoeverPressedTheButton()
    {
        Host.EnterShop(12);
        Checkout(2, 3);
        Assert.Empty(ShopManager.instance.shoppingList);
        // Only player 2, who pressed, pays the 3000, leaving 1000; the cart is cleared.
        Assert.Equal(new[] { 4000, 1000, 4000 }, Wallets);
    }

    [Fact]
    public void Reroll_ChargesTheHostOncePerReroll()
    {
        Host.EnterShop(12);
        var stand = PressedStand(1);
        Reroll(stand);
        Reroll(stand);
        // Each reroll costs 1000, so two rerolls take the host from 4000 to $2K.
        Assert.Equal("Your wallet: $2K", Shown("BudgetWidget"));
    }

    [Fact]
    public void SharePopup_DropsTheChosenAmountAsABag()
    {
        Host.EnterShop(12);
        PressMenuKey();
        var page = Popup()!;
        var slider = page.elements[0].GetComponent<REPOSlider>();
        // The slider runs in thousands, from 0 up to the 4000 in the presser's wallet.
        Assert.Equal((0, 4), (slider.min, slider.max));

        slider.onValueChanged(3);
        page.elements[1].GetComponent<REPOButton>().onClick();

        Assert.Null(Popup());
        // Choosing 3 and confirming takes 3000 out of the 4000 and closes the page.
        Assert.Equal(1000, Wallet(1));
        var bag = GameObject.Find(BudgetingNetwork.MoneyBagPrefab);
        Assert.NotNull(bag);
        Object.Destroy(bag);
    }

    [Fact]
    public void BagPickup_CreditsTheGrabberAndRemovesTheBag()
    {
        Host.EnterShop(12);
        BudgetingNetwork.Instance!.SpawnMoneyBag(3000);
        Grab(2, GameObject.Find(BudgetingNetwork.MoneyBagPrefab));
        // SpawnMoneyBag takes 3000 from the host's 4000, and player 2's grab adds it to their
        // 4000, giving 7000.
        Assert.Equal(new[] { 1000, 7000, 4000 }, Wallets);
        Assert.Null(GameObject.Find(BudgetingNetwork.MoneyBagPrefab));
    }

    [Fact]
    public void MainMenu_ClearsWalletsPoolAndPlayers()
    {
        PluginConfig.DesiredDist.Value = "Offshore Bank Account";
        Host.EnterShop(12);
        new GameObject("Menu Manager").AddComponent<MenuManager>().PageOpen(MenuPageIndex.Main);
        Assert.Empty(BudgetingStats.Instance.getShares());
        // Opening the main menu leaves no wallets, pool or players behind.
        Assert.Empty(BudgetingStats.Instance.getPlayers());
    }
}
