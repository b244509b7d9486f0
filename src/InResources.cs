using UnityEngine;

/// <summary>
/// Loads assets from the Resources folder; pages get their views through it.
/// </summary>
public class InResources
{
    static readonly InResources main = new InResources();
    public static InResources Main { get { return main; } }

    public T Load<T>(string path) where T : Object
    {
        return Resources.Load<T>(path);
    }
}
