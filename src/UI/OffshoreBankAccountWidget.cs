/*
 * Shows the offshore pool as a cyan copy of the game's currency text at 0.4 of its size, shifted
 * by the offshore offset settings. Initialize clones the text only while no clone exists and shows
 * zero. SetValue writes amounts divided by 1000. Destroy removes the clone, and the plugin's
 * Update calls it whenever the run is not in the shop.
 */
using TMPro;
using UnityEngine;
using BudgetingPlugin.Config;

namespace BudgetingPlugin.UI;

internal static class OffshoreBankAccountWidget
{
    /// <summary>
    /// This is read once, when the class is first used, so later changes to the offset settings
    /// take effect only after a restart.
    /// </summary>
    private static readonly Vector2 PositionOffset =
        new(PluginConfig.OffshoreBankAccountOffsetX.Value, PluginConfig.OffshoreBankAccountOffsetY.Value);

    private const string TextTemplate = "Stored Offshore: ${0}K";
    private static TextMeshProUGUI? _widgetText;

    internal static void Initialize()
    {
        if (_widgetText != null) return;

        CurrencyUI? currencyUI = CurrencyUI.instance;
        if (currencyUI == null)
        {
            BudgetingPlugin.Logger.LogWarning("OffshoreBankAccountWidget.Initialize: CurrencyUI.instance is null; widget not created.");
            return;
        }

        TextMeshProUGUI? sourceText = currencyUI.Text;
        if (sourceText == null)
        {
            BudgetingPlugin.Logger.LogWarning("OffshoreBankAccountWidget.Initialize: CurrencyUI.Text is null; widget not created.");
            return;
        }

        var clone = UnityEngine.Object.Instantiate(sourceText.gameObject, sourceText.transform.parent);
        clone.name = "OffshoreBankAccountWidget";

        var sourceRect = sourceText.GetComponent<RectTransform>();
        var cloneRect = clone.GetComponent<RectTransform>();
        cloneRect.anchoredPosition = sourceRect.anchoredPosition + PositionOffset;

        // Every behaviour other than the text is disabled, so scripts copied from the currency
        // text cannot change what the clone shows.
        foreach (var comp in clone.GetComponents<MonoBehaviour>())
            if (comp is not TextMeshProUGUI)
                comp.enabled = false;

        _widgetText = clone.GetComponent<TextMeshProUGUI>();
        _widgetText.fontSize = sourceText.fontSize * 0.4f;
        _widgetText.color = Color.cyan;
        SetValue(0);
    }

    internal static void Destroy()
    {
        if (_widgetText == null) return;
        UnityEngine.Object.Destroy(_widgetText.gameObject);
        _widgetText = null;
    }

    internal static void SetValue(int amount)
    {
	    // For example, 7999 shows as "Stored Offshore: $7K", because integer division truncates.
	    amount /= 1000;
        if (_widgetText == null)
        {
            BudgetingPlugin.Logger.LogWarning("OffshoreBankAccountWidget.SetValue called before the widget was initialized.");
            return;
        }
        _widgetText.text = string.Format(TextTemplate, amount);
    }
}
