// Stand-in for TextMesh Pro: a text component that keeps what it shows.
using UnityEngine;

namespace TMPro;

public class TextMeshProUGUI : MonoBehaviour
{
    public string text = "";
    public float fontSize = 36;
    public Color color;
}
