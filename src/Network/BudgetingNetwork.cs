using System.Collections.Generic;
using BudgetingPlugin.Config;
using BudgetingPlugin.Core;
using BudgetingPlugin.UI;
using ExitGames.Client.Photon;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;

namespace BudgetingPlugin.Network;

/// <summary>
/// Carries the budget between the players' copies over Photon events. The host (master client, or
/// the single player) owns the truth; every copy keeps the BudgetingStats its player sees and its
/// widgets current.
/// </summary>
public class BudgetingNetwork : MonoBehaviour, IOnEventCallback
{
    /// <summary>One custom event code per kind of message.</summary>
    private enum Events : byte { Shares = 180, ShopButtonPressed, MoneyBagDropped, BagPickedUp, PlayerTalk, MoneyDeducted, OffshoreMoneyDeducted }

    internal const string MoneyBagPrefab = "Valuables/Surplus Valuable - Small";

    public static BudgetingNetwork? Instance { get; private set; }

    /// <summary>Who grabbed the shop button last, as the host heard it; -1 when unset.</summary>
    public static int LastShopButtonPresserActorNumber = -1;

    /// <summary>The host's dropped bags: view id to the amount each holds.</summary>
    private readonly Dictionary<int, int> _moneyBags = new();

    private void Awake()
    {
        Instance = this;
        PhotonNetwork.AddCallbackTarget(this);
    }

    /// <summary>To everyone, host included: each copy stores the shares.</summary>
    public void SendShares(Dictionary<int, int> shares) => Raise(Events.Shares, shares, ReceiverGroup.All);

    public static void NotifyShopButtonPressed() => Raise(Events.ShopButtonPressed, null, ReceiverGroup.MasterClient);

    /// <summary>Drops a bag in front of the local player and tells the host what it holds.</summary>
    public void SpawnMoneyBag(int amount)
    {
        Transform player = PlayerAvatar.instance.transform;
        GameObject bag = PhotonNetwork.Instantiate(MoneyBagPrefab, player.position + player.forward, Quaternion.identity);
        Raise(Events.MoneyBagDropped, new[] { bag.GetComponent<PhotonView>().ViewID, amount }, ReceiverGroup.MasterClient);
    }

    public static void NotifyBagPickedUp(int viewId) => Raise(Events.BagPickedUp, viewId, ReceiverGroup.MasterClient);

    /// <summary>That player, and only that one, says a random line of the type.</summary>
    public static void TriggerPlayerTalk(int actorNumber, PlayerBudgetLines.LineTypes lineType) =>
        PhotonNetwork.RaiseEvent((byte)Events.PlayerTalk, (int)lineType,
            new RaiseEventOptions { TargetActors = new[] { actorNumber } }, SendOptions.SendReliable);

    /// <summary>The host has charged that wallet: it shows its own, the others charge their copy.</summary>
    public static void TriggerMoneyDeductedEvent(int actorNumber, int amount)
    {
        RefreshWidgets();
        Raise(Events.MoneyDeducted, new[] { actorNumber, amount }, ReceiverGroup.Others);
    }

    /// <summary>The others take the host's pool value.</summary>
    public static void TriggerOffshoreMoneyDeductedEvent() =>
        Raise(Events.OffshoreMoneyDeducted, BudgetingStats.Instance.getOffshoreShare(), ReceiverGroup.Others);

    private static void Raise(Events code, object? content, ReceiverGroup receivers) =>
        PhotonNetwork.RaiseEvent((byte)code, content, new RaiseEventOptions { Receivers = receivers }, SendOptions.SendReliable);

    public void OnEvent(EventData photonEvent)
    {
        BudgetingStats stats = BudgetingStats.Instance;
        Dictionary<int, int> shares = stats.getShares();
        int sender = photonEvent.Sender;
        switch ((Events)photonEvent.Code)
        {
            case Events.Shares:
                stats.setShares((Dictionary<int, int>)photonEvent.CustomData);
                break;
            case Events.ShopButtonPressed:
                LastShopButtonPresserActorNumber = sender;
                return;
            case Events.MoneyBagDropped:
                var drop = (int[])photonEvent.CustomData;
                stats.deductAmountFromPlayerShare(sender, drop[1], null);
                _moneyBags[drop[0]] = drop[1];
                SendShares(shares);
                return;
            case Events.BagPickedUp:
                int viewId = (int)photonEvent.CustomData;
                if (!_moneyBags.Remove(viewId, out int amount)) return;
                shares[sender] = stats.getShare(sender) + amount;
                PhotonNetwork.Destroy(PhotonView.Find(viewId).gameObject);
                SendShares(shares);
                return;
            case Events.PlayerTalk:
                PlayerBudgetLines.SaySomethingStupid(PlayerBudgetLines.GetRandomLine((PlayerBudgetLines.LineTypes)photonEvent.CustomData));
                return;
            case Events.MoneyDeducted:
                var charge = (int[])photonEvent.CustomData;
                shares[charge[0]] = stats.getShare(charge[0]) - charge[1];
                break;
            case Events.OffshoreMoneyDeducted:
                shares[stats.offshoreBankAccountId] = (int)photonEvent.CustomData;
                break;
            default:
                return;
        }
        RefreshWidgets();
    }

    /// <summary>In the shop, shows the local wallet, and in offshore mode the pool, making the widgets if needed.</summary>
    private static void RefreshWidgets()
    {
        if (!SemiFunc.RunIsShop()) return;
        BudgetWidget.Initialize();
        BudgetWidget.SetValue(BudgetingStats.Instance.getShare(PhotonNetwork.LocalPlayer.ActorNumber));
        if (PluginConfig.DesiredDist.Value != "Offshore Bank Account") return;
        OffshoreBankAccountWidget.Initialize();
        OffshoreBankAccountWidget.SetValue(BudgetingStats.Instance.getOffshoreShare());
    }
}
