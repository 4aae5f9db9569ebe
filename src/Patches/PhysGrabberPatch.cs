/*
 * While in the shop, runs after the grabber starts grabbing. A static object whose name starts
 * with "Shop Button" is reported to BudgetingNetwork as a shop-button press. A grabbed physics
 * object is reported as a bag pickup by its Photon view id.
 */
using BudgetingPlugin.Network;
using HarmonyLib;
using Photon.Pun;

namespace BudgetingPlugin.Patches
{
    [HarmonyPatch(typeof(PhysGrabber))]
    public class PhysGrabberPatch
    {
        private const string ShopButtonName = "Shop Button";

        [HarmonyPostfix]
        [HarmonyPatch(typeof(PhysGrabber), "StartGrabbingPhysObject")]
        private static void StartGrabbingPhysObject_Postfix(PhysGrabber __instance)
        {
            if (!SemiFunc.RunIsShop())
                return;
            

            NotifyNetworkWhenShopButtonPressed(__instance.grabbedStaticGrabObject);
            NotifyNetworkUponPhysGrabPickup(__instance.grabbedPhysGrabObject);
        }
        
        private static void NotifyNetworkUponPhysGrabPickup(PhysGrabObject? inPhysGrabObject)
        {
            if (inPhysGrabObject == null)
                return;

            // The Photon view id is what identifies the grabbed object across clients in the
            // pickup message.
            int viewId = inPhysGrabObject.GetComponent<PhotonView>().ViewID;
            BudgetingNetwork.NotifyBagPickedUp(viewId);
        }
        
        private static void NotifyNetworkWhenShopButtonPressed(StaticGrabObject? inStaticGrabObject)
        {
            if (inStaticGrabObject == null)
                return;
            // StartsWith also matches names that carry a suffix, such as those Unity gives
            // instantiated copies.
            if (inStaticGrabObject.name.StartsWith(ShopButtonName))
            {
                BudgetingNetwork.NotifyShopButtonPressed();
            }
        }
    }
}
