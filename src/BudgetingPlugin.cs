/*
 * Sets up the plugin. Awake stores the singleton, detaches and hides its GameObject, binds the
 * configuration and then applies the assembly's Harmony patches. Each frame outside the shop, both
 * wallet widgets are removed. Inside the shop, the configured key toggles the money-sharing popup.
 */
using BudgetingPlugin.Config;
using BudgetingPlugin.Core;
using BudgetingPlugin.Network;
using BudgetingPlugin.UI;
using BepInEx;
using BepInEx.Configuration;
using BepInEx.Logging;
using HarmonyLib;
using UnityEngine;

namespace BudgetingPlugin;

[BepInPlugin("dalteria.Budgeting", "Budgeting", "1.2.0")]
public class BudgetingPlugin : BaseUnityPlugin
{
    internal static BudgetingPlugin Instance { get; private set; } = null!;
    /// <summary>
    /// This static Logger hides the inherited instance one so that static code such as the patches
    /// can log through Instance. It works only after Awake has set Instance.
    /// </summary>
    internal new static ManualLogSource Logger => Instance._logger;
    private ManualLogSource _logger => base.Logger;
    internal Harmony? Harmony { get; set; }

    private void Awake()
    {
        Instance = this;

        // Prevent the plugin from being deleted
        this.gameObject.transform.parent = null;
        this.gameObject.hideFlags = HideFlags.HideAndDontSave;

        // Configuration is bound before patching because the patched methods and the widgets read
        // PluginConfig values.
        PluginConfig.Initialize(Config);
        
        Patch();

        Logger.LogInfo($"{Info.Metadata.GUID} v{Info.Metadata.Version} has loaded!");
    }

     private void Update()
     {
         if (!SemiFunc.RunIsShop())
         {
             BudgetWidget.Destroy();
             OffshoreBankAccountWidget.Destroy();
             return;
         }
         if (Input.GetKeyDown(PluginConfig.OpenMenuKey.Value))
         {
             BudgetSharePopup.TogglePopup();
         }
     }

     public void LogArrayAsError<T>(T[] array, string prefix)
     {
         string message = $"[{prefix}] " + string.Join(", ", array);
         Logger.LogError(message);
     }

    internal void Patch()
    {
        // The ??= keeps one Harmony instance across repeated Patch calls. Its id, the plugin GUID,
        // is what Unpatch removes.
        Harmony ??= new Harmony(Info.Metadata.GUID);
        Harmony.PatchAll();
    }

    internal void Unpatch()
    {
        Harmony?.UnpatchAll(Harmony.Id);
    }
}
