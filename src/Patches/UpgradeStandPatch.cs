using BudgetingPlugin.Config;
using BudgetingPlugin.Core;
using BudgetingPlugin.Network;
using HarmonyLib;
using Photon.Pun;
using UnityEngine;

namespace BudgetingPlugin.Patches;

[HarmonyPatch(typeof(UpgradeStand))]
public class UpgradeStandPatch
{
	/// <summary>
	/// Set by the charge and cleared when the hatch opens, so the later calls of the same reroll let the
	/// game proceed without charging it again.
	/// </summary>
	private static bool _ranOnce;

	[HarmonyPrefix]
	[HarmonyPatch(typeof(UpgradeStand), "StatePressSucceed")]
	private static bool StatePressSucceed_Prefix(UpgradeStand __instance)
	{
		if (_ranOnce)
		{
			return true;
		}

		int actorNumber = PhotonNetwork.LocalPlayer.ActorNumber;
		int playerMoney = BudgetingStats.Instance.getShare(actorNumber);
		// RerollCost counts in thousands, so 2 becomes 2000.
		int targetCost = __instance.RerollCost * 1000;
		
		// Outside the start state the press is denied before any money check.
		if (!__instance.stateStart)
		{
			__instance.StateSet(UpgradeStand.State.Denied);
			return false;
		}
		
		int offshoreBankAccountShare = BudgetingStats.Instance.getOffshoreShare();
		bool isApproved = false;
		
		// Only the host or a single player can approve. Elsewhere isApproved stays false and the
		// original method is skipped.
		if (SemiFunc.IsMasterClientOrSingleplayer())
		{
			isApproved = playerMoney >= targetCost ||
						(PluginConfig.DesiredDist.Value == "Offshore Bank Account" &&
						playerMoney + offshoreBankAccountShare >= targetCost);
		}
		
		
		if (isApproved)
		{
			_ranOnce = true;
			// Charged before the game's own method runs, which the true return then allows.
			int moneyDeducted = BudgetingStats.Instance.deductAmountFromPlayerShare(actorNumber, targetCost, PluginConfig.DesiredDist.Value);
			BudgetingNetwork.TriggerMoneyDeductedEvent(actorNumber, moneyDeducted);
			BudgetingNetwork.TriggerOffshoreMoneyDeductedEvent();
			return true;
		}

		return false;
	}
	
	[HarmonyPostfix]
	[HarmonyPatch(typeof(UpgradeStand), "StateRerollOpenHatch")]
	private static void StateRerollOpenHatch_Postfix(UpgradeStand __instance)
	{
		_ranOnce = false;
	}
}
