// Stand-in for the MenuLib menu mod: a popup page keeps its elements and whether it is open (a closed
// page is gone), a slider its range and callback, a button its label (its object's name) and action,
// so a host can see the popup, move the slider and press the button.
using System;
using System.Collections.Generic;
using MenuLib.MonoBehaviors;
using UnityEngine;

namespace MenuLib
{
    public static class MenuAPI
    {
        public static REPOPopupPage CreateREPOPopupPage(string headerText, REPOPopupPage.PresetSide presetSide,
            bool shouldCachePage, bool pageDimmerVisibility, float spacing) => Create<REPOPopupPage>(headerText, null);

        public static REPOSlider CreateREPOSlider(string text, string description, Action<int> onValueChanged,
            Transform parent, Vector2 localPosition, int min, int max, int defaultValue, string prefix, string postfix)
        {
            var slider = Create<REPOSlider>(text, parent);
            (slider.min, slider.max, slider.onValueChanged) = (min, max, onValueChanged);
            return slider;
        }

        public static REPOButton CreateREPOButton(string text, Action onClick, Transform parent)
        {
            var button = Create<REPOButton>(text, parent);
            button.onClick = onClick;
            return button;
        }

        private static T Create<T>(string text, Transform parent) where T : MonoBehaviour, new()
        {
            var gameObject = new GameObject(text, typeof(RectTransform));
            gameObject.transform.parent = parent;
            return gameObject.AddComponent<T>();
        }
    }
}

namespace MenuLib.MonoBehaviors
{
    public class REPOPopupPage : MonoBehaviour
    {
        public enum PresetSide { Left, Right }

        public readonly List<RectTransform> elements = new();
        public bool isOpen;

        public void AddElementToScrollView(Func<Transform, RectTransform> build) => elements.Add(build(transform));
        public void OpenPage(bool openOnTop) => isOpen = true;

        public void ClosePage(bool closePagesAddedOnTop)
        {
            isOpen = false;
            Destroy(gameObject);
        }
    }

    public class REPOSlider : MonoBehaviour
    {
        public int min, max;
        public Action<int> onValueChanged;
        public RectTransform rectTransform => (RectTransform)transform;
    }

    public class REPOButton : MonoBehaviour
    {
        public Action onClick;
        public RectTransform rectTransform => (RectTransform)transform;
    }
}
