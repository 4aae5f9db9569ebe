// The host's part, as BepInEx and the game would play it: load the plugin, enter the shop with the
// team money in K from the first argument (default 12), run a frame and print what players see.
using System;
using System.Linq;
using BudgetingPlugin.Core;
using Photon.Pun;
using Photon.Realtime;
using TMPro;
using UnityEngine;

Host.Start();
Host.EnterShop(args.Length > 0 ? int.Parse(args[0]) : 12);
foreach (PlayerAvatar player in SemiFunc.PlayerGetList())
    Console.WriteLine($"{player.name} wallet: {BudgetingStats.Instance.getShare(player.photonView.Owner.ActorNumber)}");
Console.WriteLine(GameObject.Find("BudgetWidget")?.GetComponent<TextMeshProUGUI>().text);

public static class Host
{
    /// <summary>
    /// The game's main menu with three players (actor numbers 1-3, the local player 1 as host) and a
    /// currency display; the plugin is loaded as BepInEx does, by adding it to a GameObject.
    /// </summary>
    public static BudgetingPlugin.BudgetingPlugin Start()
    {
        (GameManager.multiplayer, SemiFunc.levelIsShop) = (true, false);
        (PhotonNetwork.LocalPlayer, PhotonNetwork.IsMasterClient) = (new Player(1), true);
        SemiFunc.playerList = Enumerable.Range(1, 3).Select(actorNumber =>
        {
            var avatar = new GameObject($"Player {actorNumber}").AddComponent<PlayerAvatar>();
            avatar.photonView = avatar.gameObject.AddComponent<PhotonView>();
            avatar.photonView.Owner = new Player(actorNumber);
            return avatar;
        }).ToList();
        PlayerAvatar.instance = SemiFunc.playerList[0];
        new GameObject("Currency UI").AddComponent<CurrencyUI>().Text =
            new GameObject("Currency", typeof(RectTransform)).AddComponent<TextMeshProUGUI>();
        new GameObject("Shop Manager").AddComponent<ShopManager>();

        var plugin = new GameObject("BepInEx_Manager").AddComponent<BudgetingPlugin.BudgetingPlugin>();
        new GameObject("Menu Manager").AddComponent<MenuManager>().PageOpen(MenuPageIndex.Main);
        return plugin;
    }

    /// <summary>The run reaches the shop with the team's money in K: the shop is set up, a frame runs.</summary>
    public static void EnterShop(int teamMoneyK)
    {
        SemiFunc.levelIsShop = true;
        ShopManager.instance.totalCurrency = teamMoneyK;
        ShopManager.instance.ShopInitialize();
        MonoBehaviour.RunFrame();
    }
}
