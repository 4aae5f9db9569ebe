/*
 * Holds the plugin's settings as static entries that stay null until Initialize binds them all
 * from one ConfigFile, so any read of Value before that call throws. Callers read Value each time
 * they need a setting, so a value changed later, as the tests do, takes effect on the next read.
 */
using BepInEx.Configuration;
using UnityEngine;

namespace BudgetingPlugin.Config;

/// <summary>
/// The plugin's settings, bound when the plugin loads. Values are read where they are used.
/// </summary>
public static class PluginConfig
{
    public static ConfigEntry<string> DesiredDist { get; private set; } = null!;
    public static ConfigEntry<int> ShopDiscountPercent { get; private set; } = null!;
    public static ConfigEntry<KeyCode> OpenMenuKey { get; private set; } = null!;
    public static ConfigEntry<float> WalletOffsetX { get; private set; } = null!;
    public static ConfigEntry<float> WalletOffsetY { get; private set; } = null!;
    public static ConfigEntry<float> OffshoreBankAccountOffsetX { get; private set; } = null!;
    public static ConfigEntry<float> OffshoreBankAccountOffsetY { get; private set; } = null!;

    internal static void Initialize(ConfigFile config)
    {
        DesiredDist = config.Bind("General", "Distribution", "Equal",
            "How team money is split: Equal, Ranked (least money left gets the biggest cut) or Offshore Bank Account (an equal part also goes to a shared pool).");
        // The tests show the effect: at 25, an item of 15 drops to 11, an item of 9 keeps its
        // value, and 0 changes no item.
        ShopDiscountPercent = config.Bind("General", "Shop Discount Percent", 0,
            "Percent taken off every shop item worth 10K or more.");
        OpenMenuKey = config.Bind("General", "Open Menu Key", KeyCode.B,
            "Key that opens the popup for dropping money as a bag, in the shop.");
        // UI offsets are from the game's currency text; negative Y is further down.
        WalletOffsetX = config.Bind("UI", "Wallet Offset X", 0f, "Horizontal offset of the wallet text.");
        // With the defaults, the wallet text sits 40 below the game's currency text.
        WalletOffsetY = config.Bind("UI", "Wallet Offset Y", -40f, "Vertical offset of the wallet text.");
        OffshoreBankAccountOffsetX = config.Bind("UI", "Offshore Bank Account Offset X", 0f, "Horizontal offset of the pool text.");
        // The default -70 puts the pool text below the wallet text at -40, so the two do not
        // overlap while both keep their default offsets.
        OffshoreBankAccountOffsetY = config.Bind("UI", "Offshore Bank Account Offset Y", -70f, "Vertical offset of the pool text.");
    }
}
