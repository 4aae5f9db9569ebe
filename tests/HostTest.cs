using System;
using System.IO;
using BudgetingPlugin.Config;
using BudgetingPlugin.Core;
using MenuLib.MonoBehaviors;
using Photon.Pun;
using Photon.Realtime;
using TMPro;
using UnityEngine;
using Xunit;

// Patches and statics are shared by the whole process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BudgetingPlugin.Tests;

/// <summary>
/// Starts the plugin on the example's host for each test, with the console captured; afterwards
/// leaves the shop and unloads the plugin and its patches.
/// </summary>
public abstract class HostTest : IDisposable
{
    private readonly TextWriter _console = Console.Out;
    private readonly StringWriter _output = new();
    protected readonly BudgetingPlugin Plugin;

    protected HostTest()
    {
        Console.SetOut(_output);
        Plugin = Host.Start();
    }

    public void Dispose()
    {
        SemiFunc.levelIsShop = false;
        MonoBehaviour.RunFrame();
        Plugin.Unpatch();
        UnityEngine.Object.Destroy(Plugin.gameObject);
        Console.SetOut(_console);
    }

    protected string Output => _output.ToString();
    protected static int[] Wallets => new[] { Wallet(1), Wallet(2), Wallet(3) };
    protected static int Wallet(int actorNumber) => BudgetingStats.Instance.getShare(actorNumber);
    protected static int Pool => BudgetingStats.Instance.getOffshoreShare();
    protected static string? Shown(string widget) => GameObject.Find(widget)?.GetComponent<TextMeshProUGUI>().text;
    protected static REPOPopupPage? Popup() => GameObject.Find("How much money to share?")?.GetComponent<REPOPopupPage>();

    protected static void PressMenuKey()
    {
        Input.KeyDownThisFrame = PluginConfig.OpenMenuKey.Value;
        MonoBehaviour.RunFrame();
    }

    protected static ItemAttributes ShopItem(int valueK)
    {
        var item = new GameObject("Item").AddComponent<ItemAttributes>();
        (item.shopItem, item.value, item.photonView) = (true, valueK, item.gameObject.AddComponent<PhotonView>());
        return item;
    }

    /// <summary>That player grabs the object, so the grab is sent from that player's copy.</summary>
    protected static void Grab(int actorNumber, GameObject target)
    {
        PhotonNetwork.LocalPlayer = new Player(actorNumber);
        new GameObject("Grabber").AddComponent<PhysGrabber>().StartGrabbingPhysObject(target);
        PhotonNetwork.LocalPlayer = new Player(1);
    }

    /// <summary>That player grabs the shop button and clicks with a cart worth cartK; the haul reads haulK.</summary>
    protected static ExtractionPoint Checkout(int actorNumber, int cartK, int? haulK = null)
    {
        var button = new GameObject("Shop Button");
        button.AddComponent<StaticGrabObject>();
        Grab(actorNumber, button);
        ShopManager.instance.shoppingList.Clear();
        ShopManager.instance.shoppingList.Add(ShopItem(cartK));
        var point = new GameObject("Extraction Point").AddComponent<ExtractionPoint>();
        (point.isShop, point.haulCurrent) = (true, (haulK ?? cartK) * 1000);
        point.OnShopClick();
        return point;
    }

    protected static UpgradeStand PressedStand(int rerollCostK)
    {
        var stand = new GameObject("Upgrade Stand").AddComponent<UpgradeStand>();
        stand.RerollCost = rerollCostK;
        stand.StateSet(UpgradeStand.State.PressSucceed);
        return stand;
    }

    /// <summary>One reroll: two frames of the press, then the hatch opens.</summary>
    protected static void Reroll(UpgradeStand stand)
    {
        stand.StateSet(UpgradeStand.State.PressSucceed);
        stand.StatePressSucceed();
        stand.StatePressSucceed();
        stand.StateSet(UpgradeStand.State.RerollOpenHatch);
        stand.StateRerollOpenHatch();
    }
}
