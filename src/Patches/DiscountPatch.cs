/*
 * Only on the master client or in single player, cuts each shop item worth 10 or more by the
 * configured percent. In multiplayer it then sends the new value to the other clients by RPC.
 */
using BudgetingPlugin.Config;
using HarmonyLib;
using Photon.Pun;

namespace BudgetingPlugin.Patches;

[HarmonyPatch(typeof(ItemAttributes))]
public static class DiscountPatch
{
    [HarmonyPostfix]
    [HarmonyPatch("GetValue")]  
    private static void GetValue_Postfix(ItemAttributes __instance)
    {
        if (!__instance.shopItem || SemiFunc.IsNotMasterClient()) return;
        if (__instance.value < 10) return;
        
        int discountPercent = PluginConfig.ShopDiscountPercent.Value;
        if (discountPercent <= 0) return;

        // Example: value 20 at 25% gives 20000 * 75 / 100 = 15000, and 15000 / 1000 = 15.
        // Fractions are truncated.
        int originalValue = __instance.value * 1000;
        int discountedValue = (originalValue * (100 - discountPercent) / 100) / 1000;
        __instance.value = discountedValue;
        
        if (GameManager.Multiplayer() && __instance.photonView.ViewID != 0)
        {
            __instance.photonView.RPC("GetValueRPC", RpcTarget.Others, __instance.value);
        }
    }
}
