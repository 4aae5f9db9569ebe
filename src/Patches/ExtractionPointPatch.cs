/*
 * Makes shop purchases depend on the budget share of the player who pressed the shop button. The
 * click prefix lets the purchase start only if that share covers the haul, with the offshore pool
 * added in that mode. The destruction prefix checks again against the shop's total cost and flags
 * theft when money is short. The postfix then charges the approved total and broadcasts the
 * deduction. The static fields carry state through these three steps, so they must run in this
 * order.
 */
using BudgetingPlugin.Config;
using BudgetingPlugin.Core;
using BudgetingPlugin.Network;
using HarmonyLib;
using Photon.Pun;

namespace BudgetingPlugin.Patches;

[HarmonyPatch(typeof(ExtractionPoint))]
public static class ExtractionPointPatch
{
    /// <summary>
    /// Set only by a click the prefix accepts. It lets the destruction prefix and postfix act, and
    /// is cleared on every click and after charging.
    /// </summary>
    private static bool _purchaseMade;
    /// <summary>
    /// Holds the scaled cart total approved by the destruction prefix, so the postfix charges the
    /// same amount that was checked.
    /// </summary>
    private static int _approvedCartTotal;
    private static int _initialPresserActorNumber = -1;

    [HarmonyPrefix]
    [HarmonyPatch("OnShopClick")]
    private static bool OnShopClick_Prefix(ExtractionPoint __instance)
    {
        _purchaseMade = false;

        // The presser is captured on the first click and kept until the click ends without a purchase
        // or a charge completes. -1 means not yet set.
        if (_initialPresserActorNumber < 0)
        {
            _initialPresserActorNumber = BudgetingNetwork.LastShopButtonPresserActorNumber;
        }
        
        int playerShare = BudgetingStats.Instance.getShare(_initialPresserActorNumber);
        int cartTotal = __instance.haulCurrent;
		// An empty cart releases the presser and lets the game's click run unchanged.
		if (cartTotal == 0)
		{
			_initialPresserActorNumber = -1;
			return true;
		}
		if (playerShare >= cartTotal && cartTotal > 0)
		{
			_purchaseMade = true;
			return true;
		}

		if (PluginConfig.DesiredDist.Value == "Offshore Bank Account")
		{
			int offshoreBankAccountShare = BudgetingStats.Instance.getOffshoreShare();

			// In offshore mode the presser's share and the shared pool are added together. For
			// example, a share of 3000 plus a pool of 5000 covers a cart of 8000.
			if (playerShare + offshoreBankAccountShare >= cartTotal)
			{
				_purchaseMade = true;
				return true;
			}
			
			// Returning false skips the game's click, and the presser speaks a refusal line
			// through the network.
			BudgetingNetwork.TriggerPlayerTalk(_initialPresserActorNumber, PlayerBudgetLines.LineTypes.NotEnoughMoneyEvenWithOffshoreBankAccountLines);
			_initialPresserActorNumber = -1;
			return false;
		}
		BudgetingNetwork.TriggerPlayerTalk(_initialPresserActorNumber, PlayerBudgetLines.LineTypes.NotEnoughMoney);
		_initialPresserActorNumber = -1;
        return false;
    }

    [HarmonyPrefix]
    [HarmonyPatch("DestroyAllPhysObjectsInShoppingList")]
    private static bool DestroyAllPhysObjectsInShoppingList_Prefix(ExtractionPoint __instance)
    {
        if (!_purchaseMade || !__instance.isShop)
        {
            return true;
        }

        // The total is multiplied by 1000 to match the units the shares are stored in. For
        // example, a total of 12 becomes 12000.
        int cartTotal = SemiFunc.ShopGetTotalCost() * 1000;

        bool isNotEnough;
        // Last sec deduction to prevent wrongful purchases/"client trust" imo
        if (PluginConfig.DesiredDist.Value == "Offshore Bank Account")
        {
	        isNotEnough =
        (BudgetingStats.Instance.getShare(_initialPresserActorNumber) + BudgetingStats.Instance.getOffshoreShare() < cartTotal);
        }
        else
        {
	        isNotEnough =
		        (BudgetingStats.Instance.getShare(_initialPresserActorNumber) < cartTotal);
        }
        
        // When money is short, the game's item destruction is skipped, both the shop and this
        // point are flagged as thief, and the presser is released.
        if (isNotEnough)
        {
            _purchaseMade = false;
            ShopManager.instance.isThief = true;
            __instance.isThief = true;
            _initialPresserActorNumber = -1;
            return false;
        }

        _approvedCartTotal = cartTotal;
        return true;
    }

    [HarmonyPostfix]
    [HarmonyPatch("DestroyAllPhysObjectsInShoppingList")]
    private static void DestroyAllPhysObjectsInShoppingList_Postfix(ExtractionPoint __instance)
    {
	    if (!_purchaseMade || !__instance.isShop)
	    {
		    return;
	    }
	
	    // The mode is passed along so the stats class decides how the charge is split. The amount
	    // it reports is what gets broadcast.
	    int moneyDeducted = BudgetingStats.Instance.deductAmountFromPlayerShare(_initialPresserActorNumber, _approvedCartTotal, PluginConfig.DesiredDist.Value);

	    _purchaseMade = false;
	    // Clearing the network's last presser means the next click captures a new press instead of
	    // reusing this one.
	    BudgetingNetwork.LastShopButtonPresserActorNumber = -1;
	    
	    BudgetingNetwork.TriggerMoneyDeductedEvent(_initialPresserActorNumber, moneyDeducted);
	    BudgetingNetwork.TriggerOffshoreMoneyDeductedEvent();
	    
	    _initialPresserActorNumber = -1;
    }
}
