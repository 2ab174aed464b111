using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Окно в селе и на ферме затемнялось, чтобы подчеркнуть
/// на главное внимание, но была проблема в том, что когда 2 окошка
/// были открыты, то первое тоже затемнялось.
/// Чтобы исправить это, я сделал этот скрипт, который ставит
/// затемняющий фон прямо под открытым окном.
/// </summary>
[RequireComponent(typeof(Image))]
public class WindowBackground : MonoBehaviour
{
    /// <summary>
    /// Color multiplies the image's own colours, so this keeps its tint and sets 75% opacity. The
    /// dark look comes from the sprite.
    /// </summary>
    static Color shadow = new Color(1f, 1f, 1f, 0.75f);
    static Color transparent = new Color(0f, 0f, 0f, 0f);

    //SerializeField helps us to connect an Image from Inspector
    //to this private variable.
    [SerializeField]
    Image backImage;

    //It is little bit of singleton pattern.
    //This code returns the object, that contains this script in its hierarchy.
    static WindowBackground _instance;
    public static WindowBackground instance {
        get {
            // The lookup runs again only while nothing is cached or the cached object was
            // destroyed.
            if (_instance == null)
                _instance = GUIManager.FindInChilds<WindowBackground>();
            return _instance;
        }
    }

    //This method places the background right under the given window.
    public void Show (RectTransform windowTransform, bool black)
    {
        // The backdrop object must be active before it can be reparented and drawn.
        if (!gameObject.activeInHierarchy)
        {
            gameObject.SetActive(true);
        }
        backImage.enabled = true;
        backImage.color = black ? shadow : transparent;
        instance.transform.SetParent(windowTransform.parent);
        // The backdrop goes in the same parent just before the window, so it dims everything behind
        // the window but not the window itself. Standing after the window, it takes the window's
        // index; standing before it, one less.
        int index = windowTransform.GetSiblingIndex();
        instance.transform.SetSiblingIndex(instance.transform.GetSiblingIndex() < index ? index - 1 : index);
    }

    public static void Show(bool show, WindowBase window)
    {
        if (show)
        {
            RectTransform rectTransform = window.transform as RectTransform;
            instance.Show(rectTransform, true);
        }
        else
        {
            Close();
        }
    }

    public static void ShowTransparent(WindowBase window)
    {
        RectTransform rectTransform = window.transform as RectTransform;
        instance.Show(rectTransform, false);
    }
    
    public static void Close()
    {
        // Only the image is hidden and the object stays alive, so the cached instance and its last
        // parent are kept for the next Show.
        instance.backImage.enabled = false;
        instance.backImage.color = transparent;
    }
}
