/*
 * Lets the local player pick part of their budget share, in thousands, and drop it as a money bag.
 * Toggling either builds a new popup with a slider and a submit button or closes the open one. The
 * page reference doubles as the open flag. Submitting asks BudgetingNetwork to spawn a bag worth
 * the slider value times 1000, then closes the page.
 */
using BudgetingPlugin.Core;
using BudgetingPlugin.Network;
using MenuLib;
using MenuLib.MonoBehaviors;
using Photon.Pun;
using UnityEngine;

namespace BudgetingPlugin.UI;

internal static class BudgetSharePopup
{
    private static REPOPopupPage? _page;
    private static int _moneyToDrop = 0;
    
    internal static void InitPopupPage()
    {
        _moneyToDrop = 0;
        int actorNumber = PhotonNetwork.LocalPlayer.ActorNumber;
        // Shares are stored at 1000 times the slider's units, and integer division truncates. A
        // share of 2500 gives a maximum of 2.
        int playerMax = BudgetingStats.Instance.getShare(actorNumber) / 1000;
        
        // Below one thousand, the player says a line and no page is built. _page then stays null,
        // so Open's ?. skips OpenPage and the popup counts as closed.
        if (playerMax <= 0)
        {
            PlayerBudgetLines.SaySomethingStupid(PlayerBudgetLines.GetRandomLine(
                PlayerBudgetLines.LineTypes.NotEnoughMoneyToGive));
            return;
        }
        _page = MenuAPI.CreateREPOPopupPage("How much money to share?",
            REPOPopupPage.PresetSide.Left, false, true, 1.5f);
        _page.AddElementToScrollView(scrollView =>
        {
            REPOSlider moneySlider = MenuAPI.CreateREPOSlider(
                "", "", i => SetMoneyToDrop(i),
                scrollView, default, 0, playerMax, 0, "$", "K");
            return moneySlider.rectTransform;
        });

        _page.AddElementToScrollView(scrollView =>
        {
            REPOButton submitButton = MenuAPI.CreateREPOButton(
                "DROP THE BAG", ActionSubmit, scrollView);
            return submitButton.rectTransform;
        });
    }

    private static void SetMoneyToDrop(int inMoney)
    {
        _moneyToDrop = inMoney;
    }

    private static void ActionSubmit()
    {
        if (_moneyToDrop <= 0)
        {
            Close();
            return;
        }
        
        // A slider value of 3 spawns a bag worth 3000.
        BudgetingNetwork.Instance?.SpawnMoneyBag(_moneyToDrop * 1000);
        
        Close();
    }
    
    internal static void TogglePopup()
    {
        if (IsOpen())
        {
            Close();
        }
        else
        {
            Open();
        }
    }

    private static void Open()
    {
        InitPopupPage();
        _page?.OpenPage(true);
    }

    private static void Close()
    { 
        // Close is reached only with a page present: from TogglePopup when one is open, or from
        // the open page's submit button.
        _page!.ClosePage(true);
        _page = null;
    }
    
    private static bool IsOpen()
    {
        return _page is not null;
    }

    
}
