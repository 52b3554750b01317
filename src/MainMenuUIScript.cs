/*
 * Runs the main menu's lifecycle. InitUI registers the menu's elements with UIElementManager and
 * sets their start state, and LoadUI then animates them in. UnloadUI and LoadCreditsUI animate
 * them out, and UnloadCreditsUI brings them back. Before the menu leaves, an open side menu and an
 * open leaderboard are each closed and awaited. In each animated group most coroutines start
 * without being waited on, and only the last call is yielded, so the next step follows that call.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

public class MainMenuUIScript : MonoBehaviour
{
    public float monomonsDistanceFromOriginalPos;
    public float delayTime;
    /// <summary>
    /// Cleared by LoadUI. When it is true, leaving the menu first closes the side menu through the
    /// first entry of CurBigButtons.
    /// </summary>
    public bool IsSideMenuOpen;

    /// <summary>
    /// Looked up only on a first InitUI; later calls keep the ids found then.
    /// </summary>
    public int volumeOnSpriteId;
    public int volumeOffSpriteId;

    //PRIVATE VARIABLES
    private CreditsScript _creditScript;

    public MainMenuLeaderboardUIScript LeaderboardUI;

    void Awake()
    {
        FindObjects();
    }

    public void UpdateFrame()
    {
    }

    private void FindObjects()
    {
        _creditScript = transform.FindChild("CreditsUI").GetComponent<CreditsScript>();
        LeaderboardUI = transform.FindChild("LeaderboardMM").GetComponent<MainMenuLeaderboardUIScript>();
    }

    /// <summary>
    /// With firstInit set, the three main buttons stay hidden and unavailable until LoadUI sees a
    /// press. On later calls they return at once and the insert-coin text is deactivated.
    /// </summary>
    public void InitUI(bool firstInit = false)
    {
        Accessor.UIElementManagerScript.SetCurUIScene(UIElementManager.UISceneEnum.MainMenu, gameObject);

        Accessor.UIElementManagerScript.AddGenericElementsToCurUI(UIElementEnum.Level);
        Accessor.UIElementManagerScript.AddGenericElementsToCurUI(UIElementEnum.Best);
        Accessor.UIElementManagerScript.AddGenericElementsToCurUI(UIElementEnum.LevelAndBest);
        Accessor.UIElementManagerScript.AddGenericElementsToCurUI(UIElementEnum.ButtonBack);

        LeaderboardUI.InitLeaderboards();

        Accessor.UIElementManagerScript.PlaceUIElements();

        Accessor.UIElementManagerScript.ActivateCurUIElements();

        Accessor.UIElementManagerScript.GetUIElement(UIElementEnum.ButtonMenu).transform.localEulerAngles = Vector3.zero;

        // The side-menu buttons start at zero scale, parked at Destination2Pos, so they begin
        // invisible.
        Accessor.UIElementManagerScript.SetUIElementScale(UIElementEnum.GameCenter, Vector3.zero);
        Accessor.UIElementManagerScript.SetUIElementScale(UIElementEnum.Volume, Vector3.zero);
        Accessor.UIElementManagerScript.SetUIElementScale(UIElementEnum.Info, Vector3.zero);

        Accessor.UIElementManagerScript.GetUIElement(UIElementEnum.GameCenter).SetToSpecificPos(ButtonMovePos.Destination2Pos);
        Accessor.UIElementManagerScript.GetUIElement(UIElementEnum.Volume).SetToSpecificPos(ButtonMovePos.Destination2Pos);
        Accessor.UIElementManagerScript.GetUIElement(UIElementEnum.Info).SetToSpecificPos(ButtonMovePos.Destination2Pos);

        Accessor.UIElementManagerScript.GetUIElement(UIElementEnum.DARKLINGS).SetToSpecificPos(ButtonMovePos.OriginalPos);
        Accessor.UIElementManagerScript.SetUIElementVisibility(UIElementEnum.DARKLINGS, true);

        if (firstInit)
        {
            // The sound-on and sound-off ids are found by sprite name on the volume button's first
            // sprite.
            volumeOnSpriteId = Accessor.UIElementManagerScript.GetUIElement(UIElementEnum.Volume).Sprites[0].GetSpriteIdByName("SideMenu_Sound");
            volumeOffSpriteId = Accessor.UIElementManagerScript.GetUIElement(UIElementEnum.Volume).Sprites[0].GetSpriteIdByName("SideMenu_SoundOff");

            SetButtonAvailabilities(false);
            SetButtonVisibilities(false);
        }
        else
        {
            SetButtonAvailabilities(true);
            SetButtonVisibilities(true);

            Accessor.UIElementManagerScript.GetUIElement(UIElementEnum.Text_InsertCoin).DeactivateUIElement();
        }

        Accessor.UIElementManagerScript.GetUIElement(UIElementEnum.CreditsUI).DeactivateUIElement();

        // The level-and-best bar is refreshed from UserScript and shown dimmed.
        Accessor.UIManagerScript.levelAndBestScript.RefreshTexts();
        Accessor.UIManagerScript.levelAndBestScript.SetColor(false);

        
    }

    /// <summary>
    /// On first init it polls once per frame until the primary mouse button is held, then reveals
    /// the main buttons. In both cases the buttons become available before sliding in, and the
    /// coroutine ends when LevelAndBest arrives.
    /// </summary>
    public IEnumerator LoadUI(bool firstInit = false)
    {
        IsSideMenuOpen = false;

        if (firstInit)
        {
            while (!Input.GetMouseButton(0))
            {
                yield return null;
            }

            Accessor.UIElementManagerScript.GetUIElement(UIElementEnum.Text_InsertCoin).DeactivateUIElement();

            StartCoroutine(Accessor.UIElementManagerScript.FadeUIElement(1f, UIElementEnum.ButtonPlayMainMenu, 0.35f));
            StartCoroutine(Accessor.UIElementManagerScript.FadeUIElement(1f, UIElementEnum.ButtonShoppeMainMenu));
            StartCoroutine(Accessor.UIElementManagerScript.FadeUIElement(1f, UIElementEnum.ButtonSpecies));
        }

        SetButtonAvailabilities(true);

        yield return StartCoroutine(MoveButtonsToOriginalPos());
    }

    public IEnumerator UnloadUI()
    {
        if (IsSideMenuOpen)
        {
            // Awaited so the side menu is shut before the rest of the menu moves.
            yield return StartCoroutine(UIButtonActions.CloseSideMenu(Accessor.UIButtonManagerScript.CurBigButtons.ElementAt(0).Value));
        }

        // An open leaderboard slides out first, because its rows are not among the elements moved
        // below.
        if(LeaderboardUI.CurLeaderboard != LeaderboardType.None)
        {
            yield return StartCoroutine(LeaderboardUI.UnloadLeaderboards());
        }

        StartCoroutine(MoveButtonsToOutOfScreen());
        StartCoroutine(Accessor.UIElementManagerScript.FadeUIElement(0f, UIElementEnum.DARKLINGS, 0.5f));
        StartCoroutine(Accessor.UIElementManagerScript.FadeUIElement(0f, UIElementEnum.ButtonPlayMainMenu, 0.5f));
        StartCoroutine(Accessor.UIElementManagerScript.FadeUIElement(0f, UIElementEnum.ButtonShoppeMainMenu, 0.5f));
        // Only this fade is yielded, so elements are deactivated after it ends, not after the
        // moves and fades started above.
        yield return StartCoroutine(Accessor.UIElementManagerScript.FadeUIElement(0f, UIElementEnum.ButtonSpecies, 0.5f, null, true));

        Accessor.UIElementManagerScript.DeactivateCurUIElements();
    }

    public IEnumerator LoadCreditsUI()
    {
        if (IsSideMenuOpen)
        {
            yield return StartCoroutine(UIButtonActions.CloseSideMenu(Accessor.UIButtonManagerScript.CurBigButtons.ElementAt(0).Value));
        }

        if (LeaderboardUI.CurLeaderboard != LeaderboardType.None)
        {
            yield return StartCoroutine(LeaderboardUI.UnloadLeaderboards());
        }

        StartCoroutine(MoveButtonsToOutOfScreen());
        StartCoroutine(Accessor.UIElementManagerScript.FadeUIElement(0f, UIElementEnum.DARKLINGS, 0.5f));
        StartCoroutine(Accessor.UIElementManagerScript.FadeUIElement(0f, UIElementEnum.ButtonPlayMainMenu, 0.5f));
        StartCoroutine(Accessor.UIElementManagerScript.FadeUIElement(0f, UIElementEnum.ButtonShoppeMainMenu, 0.5f));
        yield return StartCoroutine(Accessor.UIElementManagerScript.FadeUIElement(0f, UIElementEnum.ButtonSpecies, 0.5f, null, true));

        // Unlike UnloadUI, the elements stay active. The credits load, and the back button is
        // added to the current set and slid in.
        _creditScript.LoadCredits();
        Accessor.UIElementManagerScript.AddGenericElementsToCurUI(UIElementEnum.ButtonBack);
        
        
        StartCoroutine(Accessor.UIElementManagerScript.MoveUIElement(UIElementEnum.ButtonBack, ButtonMovePos.OriginalPos));
    }

    /// <summary>
    /// Reverses LoadCreditsUI. The back button leaves and the credits unload; after the credits'
    /// fadeOutDuration the menu buttons return. It ends with the ButtonSpecies fade.
    /// </summary>
    public IEnumerator UnloadCreditsUI()
    {
        StartCoroutine(Accessor.UIElementManagerScript.MoveUIElement(UIElementEnum.ButtonBack, ButtonMovePos.DestionationPos));

        _creditScript.UnloadCredits();
        yield return new WaitForSeconds(_creditScript.fadeOutDuration);

        StartCoroutine(MoveButtonsToOriginalPos());
        StartCoroutine(Accessor.UIElementManagerScript.FadeUIElement(1f, UIElementEnum.DARKLINGS, 0.5f));
        StartCoroutine(Accessor.UIElementManagerScript.FadeUIElement(1f, UIElementEnum.ButtonPlayMainMenu, 0.35f));
        StartCoroutine(Accessor.UIElementManagerScript.FadeUIElement(1f, UIElementEnum.ButtonShoppeMainMenu));
        yield return StartCoroutine(Accessor.UIElementManagerScript.FadeUIElement(1f, UIElementEnum.ButtonSpecies));
    }

    /// <summary>
    /// The four moves start together and only LevelAndBest is awaited; MoveButtonsToOutOfScreen
    /// works the same way.
    /// </summary>
    private IEnumerator MoveButtonsToOriginalPos()
    {
        StartCoroutine(Accessor.UIElementManagerScript.MoveUIElement(UIElementEnum.ButtonMenu, ButtonMovePos.OriginalPos));
        StartCoroutine(Accessor.UIElementManagerScript.MoveUIElement(UIElementEnum.MMButton, ButtonMovePos.OriginalPos));
        StartCoroutine(Accessor.UIElementManagerScript.MoveUIElement(UIElementEnum.JellyPromote, ButtonMovePos.OriginalPos));
        yield return StartCoroutine(Accessor.UIElementManagerScript.MoveUIElement(UIElementEnum.LevelAndBest, ButtonMovePos.OriginalPos, null, true));
    }

    private IEnumerator MoveButtonsToOutOfScreen()
    {
        StartCoroutine(Accessor.UIElementManagerScript.MoveUIElement(UIElementEnum.ButtonMenu, ButtonMovePos.DestionationPos));
        StartCoroutine(Accessor.UIElementManagerScript.MoveUIElement(UIElementEnum.MMButton, ButtonMovePos.DestionationPos));
        StartCoroutine(Accessor.UIElementManagerScript.MoveUIElement(UIElementEnum.JellyPromote, ButtonMovePos.DestionationPos));
        yield return StartCoroutine(Accessor.UIElementManagerScript.MoveUIElement(UIElementEnum.LevelAndBest, ButtonMovePos.DestionationPos, null, true));
    }

    /// <summary>
    /// Availability and visibility apply only to the three main buttons. InitUI and LoadUI switch
    /// them separately.
    /// </summary>
    private void SetButtonAvailabilities(bool isAvailable)
    {
        Accessor.UIElementManagerScript.SetUIElementAvailable(UIElementEnum.ButtonPlayMainMenu, isAvailable);
        Accessor.UIElementManagerScript.SetUIElementAvailable(UIElementEnum.ButtonShoppeMainMenu, isAvailable);
        Accessor.UIElementManagerScript.SetUIElementAvailable(UIElementEnum.ButtonSpecies, isAvailable);
    }

    private void SetButtonVisibilities(bool isVisible)
    {
        Accessor.UIElementManagerScript.SetUIElementVisibility(UIElementEnum.ButtonPlayMainMenu, isVisible);
        Accessor.UIElementManagerScript.SetUIElementVisibility(UIElementEnum.ButtonShoppeMainMenu, isVisible);
        Accessor.UIElementManagerScript.SetUIElementVisibility(UIElementEnum.ButtonSpecies, isVisible);
    }
}
