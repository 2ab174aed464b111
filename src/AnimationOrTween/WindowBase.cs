using System.Collections;
using UnityEngine;

/// <summary>
/// В игре есть 2 вида интерфейсов:
/// 1) Окна, которые открываются по центру и могут открывать другие окна
/// (магазин, инвентарь, сундук, настройки, квесты и тд)
/// 2) Canvas поверх сцены, в котором всегда есть кнопка для входа на ферму или назад в село,
/// денежки, кнопка для магазина и тд.
/// Этот скрипт - предок для всех окон.
/// В любом окне можно вызвать Close() или Open(), класть кнопки
/// с такими применениями:
/// <code>
///WindowBase.Close&lt;GUIShop&gt;();
///WindowBase.Open&lt;GUIShop&gt;();
/// </code>
/// </summary>
public class WindowBase : GUIElement<WindowBase>
{
    Animator _animator;

    /// <summary>
    /// Закрыть это окно
    /// </summary>
    public void CloseAll()
    {
        Close();
    }

    /// <summary>
    /// Закрыть этот объект. 
    /// </summary>
    public void Close()
    {
        //Если окно закрыто, то данный код
        //гарантирует, что окно будет закрыто.
        if (!IsOpened)
        {
            // A window that is not in the opened set but is still active, for example one enabled
            // in the scene, is switched off quietly without close callbacks or backdrop changes.
            if (gameObject.activeSelf)
                gameObject.SetActive(false);
            // The returns here and at the start of Open make repeated Close or Open calls
            // harmless.
            return;
        }

        //Если на prefab движущегося окна есть компонент Animator,
        //то есть анимация. В таком случае будет воспроизведена анимация "hide",
        //а после задержки в 2 секунды окно выключится.
        //Если Animator нет, то окно закроется сразу.
        if (_animator != null)
        {
            // The window stays in the opened set during the two-second hide delay, so IsOpened is
            // still true then.
            _animator.Play("hide");
            StartCoroutine(closer());
        }
        else
        {
            // The window leaves the opened set before OnClose and the closed callbacks run, so
            // handlers already see it as closed.
            AddClosed();
            gameObject.SetActive(false);
            OnClose();
            CallClosed();
            // The backdrop is hidden on every close, even if another window is still open.
            WindowBackground.Close();
        }
    }

    IEnumerator closer()
    {
        // The delay is fixed and does not follow the real length of the "hide" clip.
        yield return new WaitForSeconds(2);
        gameObject.SetActive(false);
        AddClosed();
        OnClose();
        CallClosed();
        WindowBackground.Close();
    }
    
    /// <summary>
    /// Открытие окна
    /// </summary>
    public void Open()
    {
        //Гарантия от повторного открытия
        if (gameObject.activeSelf)
            return;

        //Проигрываем анимацию показывания
        if (_animator == null)
            _animator = GetComponent<Animator>();
        // The Animator is fetched on the first open and then cached. Windows without one open and
        // close at once.
        if (_animator != null)
            _animator.Play("show");
        gameObject.SetActive(true);

        // The backdrop is placed after activation, so it always sits right under the newest opened
        // window.
        WindowBackground.instance.Show(GetComponent<RectTransform>(), true);

        // The window is registered before callbacks run, so IsOpened is true inside OnOpen and the
        // opened handlers.
        AddOpened();
        CallOpened();
        OnOpen();
    }

    public bool IsOpened
    {
        get {
            // Open state means membership in the shared opened set, not whether the object is
            // active.
            return Opened.Contains(this);
        }
    }

    /// <summary>
    /// При переопределении в наследнике, можно будет подключить
    /// код, который будет воспроизвожиться при закрытии окна.
    /// Например, можно закрытый сундук активировать при закрытии инвентаря,
    /// чтобы игрок никогда не видел пустой сундук. Когда надо будет,
    /// он достанет сундук, а игра его просто визуализирует.
    /// </summary>
    public virtual void OnClose()
    {

    }

    public static void Close<T>() where T : WindowBase
    {
        // Goes through the instance Close, so animation and callbacks behave the same as closing
        // directly.
        GUIManager.GetWindow<T>().Close();
    }

    /// <summary>
    /// При переопределении в наследнике, можно будет подключить
    /// код, который будет воспроизвожиться при открытии окна.
    /// Можно, например, перепозиционировать все иконки или изменить тексты.
    /// </summary>
    public virtual void OnOpen()
    {

    }
    
    public static T Open<T>() where T : WindowBase
    {
        T window = GUIManager.GetWindow<T>();
        // Opening a window that is already active does nothing, but the same instance is still
        // returned.
        window.Open();
        return window;
    }
}
public enum FileParam : byte
{
    NONE, PERCENT, WIDTH, HEIGHT, FILETYPE, CHECK, URL, LINK, DESCR
}

public enum FileType : byte
{
    NONE, TEXT, PICTURE, SETTINGS
}

public enum OrientationModifierType : byte
{
    None,
    Off,
    On,
    Move,
    Resize,
    MovePivot,
    Rotation,
    MoveAndScale
}

public enum PlatformTypes
{
    NONE = 0,
    ANDROID = 1,
    AMAZON = 2,
    /// <summary>
    /// From IOS on, values are single bits, so they can be combined as flags, for example IOS | WEB
    /// = 12. ANDROID and AMAZON are 1 and 2, so ANDROID | AMAZON equals 3.
    /// </summary>
    IOS = 1 << 2,
    WEB = 1 << 3,
    EDITOR = 1 << 4,
    BAZAAR = 1 << 5,
}

public enum RouterEvent : byte
{
    NONE, FIRST, LOGIN, SHOWB, CLICK, SEX, BDATE, BUY, LEVEL
}

/// <summary>
/// Values are set explicitly and stored as a byte, so each number must stay the same wherever it is
/// stored or sent.
/// </summary>
public enum ServerModeName : byte
{
    NONE = 0, // ничего
    SAVE = 1, // сохранять данные
    PROFILE = 2, // сохранять данные, если не меняется профиль
    DROP = 3, // сохранять данные, не заботясь об их целостности
    FILE = 4, // имя файла, в который будем сохранять
    CLOUD = 5, // имя облака PF
}

/// <summary>
/// The values are positional, so new tags must go at the end to keep the numbers of existing tags.
/// </summary>
public enum StatisticTag : byte
{
    NONE,
    PURCHASE, // Покупки с использованием реальных денег
    QUEST_RANDOM_DROP, // Случайная награда за квесты
    QUEST, // Квестовая награда
    DROP, // Награда от сундуков
    LEVELUP, // Награда за подъём за новый уровень
    TUTORIAL, // Награда за обучение
    DAILY_BONUS, // Награда за входы подряд без перерыва
    PROMO, // Промокод
    FRIEND_REWARD, // Награда за установку другого игрока, который ввёл код реферала
    ACHIEVE, // Награда за достижение (ачивку)
    DEBUG, // Диагностика
    DIRECT_FOLLOW, // Прямой переход по ссылкам
    VOTE_REQUEST, // Запрос со страницы Vote
    VOTE_FOLLOW, // Нажатие на ссылу в Vote
    TOWN_NAMED, // Города и фермы получают имена
    BUILD, // Строительство зданий
    REPAIR, // Ремонт зданий
    BUILD_SPEEDUP, // Ускорение строительства с использованием реальных денег
    COMPLETE, // Законченные строительства
    RECIPE, // Производства
    RECIPE_SPEEDUP, // Ускорение производства с использованием реальных денег
    REFRESH, // Обновления спроса (чистки магазинов)
    BUY, // Покупка за монетки
    SELL, // Продажа
    SLOTBUY, // Покупка за монетки дополнительных слотов для продажи
    SALE, // Продолжительность жизни продажи
    DESTROY, // Разрушения построек
    HIRE // Количество работников
}

public enum StoreParamName : byte
{
    NONE, userID, MODE, FOLDER, Bundle, Platform, AppVersion, URL, Level
}


namespace AnimationOrTween
{
    /// <summary>
    /// The sign gives the play direction, and zero means flip the current direction.
    /// </summary>
    public enum Direction : int
    {
        Reverse = -1,
        Toggle = 0,
        Forward = 1,
    }

    public enum DisableCondition
    {
        DisableAfterReverse = -1,
        DoNotDisable = 0,
        DisableAfterForward = 1,
    }

    public enum EnableCondition
    {
        DoNothing = 0,
        EnableThenPlay = 1,
        IgnoreDisabledState = 2,
    }
}

namespace ChartboostSDK
{
    /// <summary>
    /// Reasons for click error
    /// </summary>
    public enum CBClickError
    {
        /// <summary>
        /// Error: Uri is invalid
        /// </summary>
        UriInvalid = 0,
        /// <summary>
        /// Error: Uri is unrecognized
        /// </summary>
        UriUnrecognized,
        /// <summary>
        /// Error: Age gate failed
        /// </summary>
        AgeGateFailure,
        /// <summary>
        /// Error: Internal use
        /// </summary>
        Internal,
    }
    /// <summary>
    /// Level types for reaching specific level.  The full list of level types are as follows:
    /// HIGHEST_LEVEL_REACHED = 1,
    /// CURRENT_AREA = 2,
    /// CHARACTER_LEVEL = 3,
    /// OTHER_SEQUENTIAL = 4,
    /// OTHER_NONSEQUENTIAL = 5
    /// </summary>
    public enum CBLevelType
    {
        HIGHEST_LEVEL_REACHED = 1,
        CURRENT_AREA = 2,
        CHARACTER_LEVEL = 3,
        OTHER_SEQUENTIAL = 4,
        OTHER_NONSEQUENTIAL = 5,
    }
    /// <summary>
    /// Status bar behavior options
    /// </summary>
    public enum CBStatusBarBehavior
    {
        /// <summary>
        /// Ignore insets
        /// </summary>
        Ignore = 0,
        /// <summary>
        /// Use the bottom margin for the left, bottom, and right insets
        /// </summary>
        RespectButtons = 1,
        /// <summary>
        /// Use the bottom margin for the left, bottom, and right insets and add the top margin for the top inset
        /// </summary>
        Respect = 2,
    }
}
