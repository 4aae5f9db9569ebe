/*
 * Each time the main menu page opens, all budgeting state is wiped through BudgetingStats.Nuke.
 */
using BudgetingPlugin.Core;
using HarmonyLib;
using UnityEngine;

namespace BudgetingPlugin.Patches
{
	[HarmonyPatch(typeof(MenuManager))]
	public class MenuManagerPatch

	{
		[HarmonyPostfix]
		[HarmonyPatch("PageOpen")]
		public static void PageOpen(MenuManager __instance)
		{ 
			if (__instance.currentMenuPageIndex == MenuPageIndex.Main)
			{
				BudgetingStats.Instance.Nuke();
			}
		}
	}
}
