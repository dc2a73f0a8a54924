// Stand-in for TextMeshPro's UI text component: it only holds the text shown.
using UnityEngine;

namespace TMPro;

public class TextMeshProUGUI : Component
{
    public string text;
}
