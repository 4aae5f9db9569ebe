/*
 * Shows the local wallet as a smaller, yellow copy of the game's currency text, shifted by the
 * configured offsets. Initialize clones the currency text once and shows zero. SetValue writes
 * amounts divided by 1000. Destroy removes the clone so the next Initialize builds a new one.
 */
using TMPro;
using UnityEngine;
using BudgetingPlugin.Config;

namespace BudgetingPlugin.UI;

internal static class BudgetWidget
{
    /// <summary>
    /// This is read once, when the class is first used. Later changes to the offset settings do not
    /// move the widget until the game restarts.
    /// </summary>
    private static readonly Vector2 PositionOffset =
        new(PluginConfig.WalletOffsetX.Value, PluginConfig.WalletOffsetY.Value);

    private const string TextTemplate = "Your wallet: ${0}K";
    private static TextMeshProUGUI? _widgetText;

    internal static void Initialize()
    {
        if (_widgetText != null) return;

        CurrencyUI? currencyUI = CurrencyUI.instance;
        if (currencyUI == null)
        {
            BudgetingPlugin.Logger.LogWarning("BudgetWidget.Initialize: CurrencyUI.instance is null; widget not created.");
            return;
        }

        TextMeshProUGUI? sourceText = currencyUI.Text;
        if (sourceText == null)
        {
            BudgetingPlugin.Logger.LogWarning("BudgetWidget.Initialize: CurrencyUI.Text is null; widget not created.");
            return;
        }

        var clone = UnityEngine.Object.Instantiate(sourceText.gameObject, sourceText.transform.parent);
        clone.name = "BudgetWidget";

        var sourceRect = sourceText.GetComponent<RectTransform>();
        var cloneRect = clone.GetComponent<RectTransform>();
        cloneRect.anchoredPosition = sourceRect.anchoredPosition + PositionOffset;

        // Scripts copied along with the source text are disabled, so the clone's text is set only
        // through SetValue.
        foreach (var comp in clone.GetComponents<MonoBehaviour>())
            if (comp is not TextMeshProUGUI)
                comp.enabled = false;

        _widgetText = clone.GetComponent<TextMeshProUGUI>();
        _widgetText.fontSize = sourceText.fontSize * 0.6f;
        _widgetText.color = Color.yellow;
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
	// For example, 45600 shows as "Your wallet: $45K". Fractions are truncated.
	amount /= 1000;
        // Before Initialize, or after Destroy, the call only logs a warning.
        if (_widgetText == null)
        {
            BudgetingPlugin.Logger.LogWarning("BudgetWidget.SetValue called before the widget was initialized.");
            return;
        }
        _widgetText.text = string.Format(TextTemplate, amount);
    }
}
