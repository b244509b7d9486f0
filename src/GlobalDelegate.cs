using System;
using PribeZa.UI;
using UnityEngine.UI;

/// <summary>
/// Hooks shared by pages and widgets. Those nothing else sets have an empty default, so a call
/// never meets null.
/// </summary>
public static class GlobalDelegate
{
    public delegate void HomeButtonSelect(Button button, int index);

    // Set by SliderControl on its first scroll.
    public static HomeButtonSelect OnHomeButtonSelect;
    public static Action OnButtonClick = delegate { };
    public static Action<TTUIPage> OnPageShow = delegate { };
    public static Action<TTUIPage> OnPageHide = delegate { };
}
