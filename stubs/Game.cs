// Stand-in for the game: what the plugin reads, writes or patches, with the least behaviour a host
// needs to play the game's part. Patched methods are NoInlining, so a patch takes effect when the
// host calls them. Money counts in K here, except ExtractionPoint.haulCurrent (raw units).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Photon.Pun;
using TMPro;
using UnityEngine;

public static class SemiFunc
{
    /// <summary>Set by the host: whether the level is the shop, and the players in the game.</summary>
    public static bool levelIsShop;
    public static List<PlayerAvatar> playerList = new();

    public static bool RunIsShop() => levelIsShop;
    public static bool IsMasterClientOrSingleplayer() => !GameManager.Multiplayer() || PhotonNetwork.IsMasterClient;
    public static bool IsNotMasterClient() => GameManager.Multiplayer() && !PhotonNetwork.IsMasterClient;
    public static List<PlayerAvatar> PlayerGetList() => playerList.ToList();
    public static int ShopGetTotalCost() => ShopManager.instance.shoppingList.Sum(item => item.value);
}

public static class GameManager
{
    /// <summary>Set by the host: whether other players take part.</summary>
    public static bool multiplayer;
    public static bool Multiplayer() => multiplayer;
}

public class ShopManager : MonoBehaviour
{
    public static ShopManager instance;
    public int totalCurrency;
    public bool isThief;
    public readonly List<ItemAttributes> shoppingList = new();

    private void Awake() => instance = this;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ShopInitialize() { }
}

public class PlayerAvatar : MonoBehaviour
{
    /// <summary>The local player's avatar.</summary>
    public static PlayerAvatar instance;
    public PhotonView photonView;

    public void ChatMessageSend(string message) => Console.WriteLine($"{name} says: {message}");
}

public class ItemAttributes : MonoBehaviour
{
    public bool shopItem;
    public int value;
    public PhotonView photonView;

    /// <summary>The game rolls the value here; the host sets it beforehand.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void GetValue() { }
}

public class ExtractionPoint : MonoBehaviour
{
    public int haulCurrent;
    public bool isShop, isThief;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnShopClick() => DestroyAllPhysObjectsInShoppingList();

    /// <summary>The checkout takes the items bought.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void DestroyAllPhysObjectsInShoppingList()
    {
        ShopManager.instance.shoppingList.ForEach(item => Destroy(item.gameObject));
        ShopManager.instance.shoppingList.Clear();
        haulCurrent = 0;
    }
}

public enum MenuPageIndex { Main }

public class MenuManager : MonoBehaviour
{
    public MenuPageIndex currentMenuPageIndex;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void PageOpen(MenuPageIndex menuPageIndex) => currentMenuPageIndex = menuPageIndex;
}

public class PhysGrabObject : MonoBehaviour { }

public class StaticGrabObject : MonoBehaviour { }

public class PhysGrabber : MonoBehaviour
{
    public PhysGrabObject grabbedPhysGrabObject;
    public StaticGrabObject grabbedStaticGrabObject;

    /// <summary>Grabs what the player aims at: a loose object, or a fixed one such as the shop button.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void StartGrabbingPhysObject(GameObject target)
    {
        grabbedPhysGrabObject = target.GetComponent<PhysGrabObject>();
        grabbedStaticGrabObject = target.GetComponent<StaticGrabObject>();
    }
}

public class UpgradeStand : MonoBehaviour
{
    public enum State { PressSucceed, RerollOpenHatch, Denied }

    public int RerollCost;
    public State currentState;
    /// <summary>True on the first frame of a state.</summary>
    public bool stateStart;

    public void StateSet(State state) => (currentState, stateStart) = (state, true);

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void StatePressSucceed() => stateStart = false;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void StateRerollOpenHatch() => stateStart = false;
}

public class CurrencyUI : MonoBehaviour
{
    public static CurrencyUI instance;
    public TextMeshProUGUI Text;

    private void Awake() => instance = this;
}
