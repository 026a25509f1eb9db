/*
 * Runs the home menu screen. Opening resets the pending choice, starts the menu audio, fades the
 * screen in, sets up the settings, slot and home panels with this screen as their mediator, and
 * subscribes to language and save-slot changes. Panel events arrive in Notify as strings and lead
 * to continue, new game, settings, exit or credits. A choice sets _mode and closes the screen.
 * Closing covers the screen and waits until it is opaque, then reactAfterClosing acts on _mode.
 * The static helpers start the game from the active save's spawn connector or return to this
 * screen from gameplay.
 */
using System;
using System.Collections;
using Cysharp.Threading.Tasks;
using fwp.localizator;
using fwp.screens;
using DalteLix.Fader;
using DalteLix.Singleton;
using DalteLix.UIComponent;
using UnityEngine;
using UnityEngine.UI;

public class ScreenHomeMenu : TiniesScreenInteractive, IUIComponentMediator, iLanguageChangeReact
{
    /// <summary>
    /// Queued by callVideo after the optional extra video; the new game preset launches only once
    /// the video queue empties.
    /// </summary>
    public DataAnimatic animatic_intro;
    [SerializeField]
    private Image[] logos;
    [SerializeField]
    private UiSettingsHome subHome;
    [SerializeField]
    private UiHomeSaveSlots subSlots;
    [SerializeField]
    private UISettingsMenu subSettings;
    [UnityEngine.SerializeField]
    private UiVersion version;
    /// <summary>
    /// Stays None while the menu takes input. It is set to Continue, NewGame or Exit just before
    /// close() and read in reactAfterClosing. Any other value makes isInteractable return false, so
    /// no second choice can be made while closing.
    /// </summary>
    private HomeMode _mode = HomeMode.None;
    [UnityEngine.SerializeField]
    private string customSave;
    /// <summary>
    /// Looked up from the singleton on each access; the opening, closing and coroutine waits all
    /// use this one fader.
    /// </summary>
    private DalteLix.Fader.Fader Fader => DalteLix.Singleton.SingletonMono<
    DalteLix.Fader.Fader>.instance;

    /// <summary>
    /// Fixed to false, so execNewGame takes the video path.
    /// </summary>
    public static bool _skip_video => false;

    //////////////////////////////
    #region saves
    public void reloadedSave()
    {
        // Refreshes the continue button from whether a save exists, then gives focus back to the
        // home panel.
        bool hasSave = SaveMgr.HasSave;
        Debug.LogWarning($"home : reload.save (has a save ? {hasSave})");
        subHome.setupContinue(hasSave);
        subHome.Select();
    }
    private void onSlotChanged(int slot)
    {
        // Unity reports a destroyed component as null. The static event can still hold this
        // handler after the screen is gone, so the handler removes itself and stops.
        if (this == null)
        {
            SaveSlots.onSlotChanged -= onSlotChanged;
            return;
        }
        log("slot.changed #" + slot);
        // Any slot change hides the continue button until it is set up again.
        subHome.setupContinue(false);
    }
    protected override void onNoInputUnlocked()
    {
        base.onNoInputUnlocked();
        log("no input unlock : home select");
    }
    #endregion

    //////////////////////////////
    #region opening
    protected override void reactBeforeOpening()
    {
        base.reactBeforeOpening();
        // Resetting the choice lets a reopened menu accept input again, because isInteractable
        // blocks on any non-None mode.
        _mode = HomeMode.None;
        setInteractable(inter: true);

        SaveMgr.lockSaving(false);
        FmodWrapper.Instance.SetupSilence();
        CommonUiMgr.instance?.onMainMenu();
        FmodWrapper.Instance.refresh();
        FmodWrapper.Instance.playGlobalEmitter("homescreen_open");
        // The screen is covered and then revealed; execOpening holds back the base opening until
        // the fader is no longer visible.
        Fader.CoverScreen(forceAtEnd: true);
        Fader.RevealScreen();
        // Each panel is initialised before its mediator is set, so its events reach Notify.
        subSettings.Init();
        subSettings.SetMediator(this);
        subSlots.Init();
        subSlots.SetMediator(this);
        subHome.Init();
        subHome.SetMediator(this);
        subHome.AppearInstantly();
        subHome.FooterBar.DisappearInstantly();
        // Paired with the unsubscribe in reactBeforeClosing; while subscribed, onLanguageChange
        // refreshes the version text and the logo.
        TiniesLanguages.subReact(this, true);
        updateLocalizedLogo();
        // Removing the handler before adding it keeps repeated openings from registering it twice.
        SaveSlots.onSlotChanged -= onSlotChanged;
        SaveSlots.onSlotChanged += onSlotChanged;
    }
    protected override void reactAfterOpening()
    {
        base.reactAfterOpening();
        // The version display is refreshed on opening, on language change and on every button
        // release.
        version?.call();
        log("set select");
        subHome.Select();
    }
    public void onLanguageChange(string lang)
    {
        version?.call();
        updateLocalizedLogo();
    }
    private void updateLocalizedLogo()
    {
        // logos[0] is the default logo and logos[1] is the alternative, so the array needs at
        // least two entries. For CHINESE_TRADITIONAL, useAlt becomes true, logos[0] is hidden and
        // logos[1] is shown. Any other language shows logos[0].
        bool useAlt = false;
        switch (TiniesLanguages.GetIso())
        {
            case IsoLanguages.CHINESE_SIMPLIFIED:
            case IsoLanguages.CHINESE_TRADITIONAL:
                useAlt = true;
                break;
        }
        logos[0].gameObject.SetActive(!useAlt);
        logos[1].gameObject.SetActive(useAlt);
    }

    protected override IEnumerator execOpening()
    {
        yield return new WaitUntil(() => !Fader.IsVisible);
        yield return base.execOpening();
    }

    #endregion

    //////////////////////////////
    #region input presses

    private void pressCustom()
    {
        // Needs a file in slot 0. With customSave set to "debug", the file "debug.save" is
        // reloaded and then slot 0 is continued.
        if (!SaveSlots.hasFile(0))
        {
            return;
        }
        
        SaveMgr.doReload(customSave + ".save");//! custom save
        pressContinue(0);
    }
    public void pressContinue(int slot)
    {
        // If the slot cannot be prepared or no connector resolves from the save, the method
        // returns with _mode still None and the menu stays open. The connector is resolved again
        // in launchGameFromActiveSave after closing.
        if (!SaveSlots.prepareContinue(slot))
        {
            Debug.LogWarning("continue : could not prepare slot#" + slot);
            return;
        }
        InfoConnector conn = solveConnectorFromActiveSave();
        if(conn == null)
        {
            Debug.LogWarning("could not use save spawn connector");
            return;
        }
        this._mode = HomeMode.Continue;
        log("mode:continue  @ " + conn.stringify());
        close();
    }
    private void pressNewGame()
    {
        pressNewGame(0);
    }
    public void pressNewGame(int slot)
    {
        log("press: newgame slot#" + slot);
        // While the erase prompt is open, this screen is taken out of the selection queue.
        // Answering yes goes straight to startNewGame. Answering no hides the window and requeues
        // the screen.
        if (SaveSlots.needsEraseConfirm(slot))
        {
            TinySelector.instance.unqueueSelection(this);
            var confirmWindow = CommonUiMgr.instance.newGameConfirmWindow;
            confirmWindow.SetPrompt(TiniesLocalizationQuery.extractParsed(luid_prompt_erase));
            confirmWindow.OpenQuestion((bool answer) =>
            {
                if (answer)
                {
                    startNewGame(slot);
                    return;
                }
                confirmWindow.hide();
                TinySelector.instance.queueSelection(this);
            });
            return;
        }
        startNewGame(slot);
        
    }
    /// <summary>
    /// Localization id of the erase confirmation prompt.
    /// </summary>
    private const string luid_prompt_erase = "psave_rem_save";
    private void startNewGame(int slot)
    {
        // A slot that fails to prepare leaves _mode at None, so the menu stays usable.
        if (!SaveSlots.prepareNewGame(slot))
        {
            Debug.LogWarning("newgame : could not prepare slot#" + slot);
            return;
        }
        this._mode = HomeMode.NewGame;
        close();
    }
    protected override void reactAfterClosing()
    {
        base.reactAfterClosing();
        Terbosity.flow("home", "mode.selected: " + _mode);
        // With _mode still None, closing does nothing beyond the base reaction.
        switch (this._mode)
        {
            case HomeMode.Continue:
                TiniesAchievements.Instance?.precheck();
                launchGameFromActiveSave();
                break;
            case HomeMode.NewGame:
                execNewGame();
                break;
            case HomeMode.Exit:
                execExit();
                break;
        }
    }

    private void execNewGame()
    {
        // The preset is taken before the runtime save is cleared.
        var preset = GetNewgamePreset();
        SaveMgr.SaveRuntime.clear("newgame");
        if (_skip_video)
        {
            Debug.LogWarning("HOME> SKIPPING VIDEO");
            launchPreset(preset);
            return;
        }
        callVideo(preset);
    }
    private void execExit()
    {
        // On the Switch platform and in the editor, the exit choice does not quit the application.
        if (TiniesStatics.IsSwitchPlatform)
        {
            Debug.LogWarning("exit : not on switch");
            return;
        }
        if (!Application.isEditor)
        {
            Debug.LogWarning("QUIT");
            Application.Quit();
            return;
        }
    }
    private void callVideo(SpawnPreset preset)
    {
        Terbosity.flow("home.newgame", "video..");
        TiniesOverlay.openOverlay<OverlayVideo>(TiniesOverlays.video, (ovl) => {
            // When the flag is set, its video plays before the intro. launchPreset runs only once
            // the overlay's queue has emptied.
            if (TiniesStatics.ArteVideoAfterNewGame) {
                ovl.queueVideo(GuardianData.Instance.animatics.video_arte);
            }
            ovl.queueVideo(animatic_intro);
            ovl.onQueueEmptied += () =>
            {
                Terbosity.flow("home.newgame", "video.intro.ended");
                launchPreset(preset);
            };
        });
    }
    /// <summary>
    /// Starts from the GuardianData new game spawn. If the scene holds a TiniesGameSetup with a
    /// non-null spawnOverride, that override is used instead. With several setups,
    /// FindAnyObjectByType returns any one of them.
    /// </summary>
    private SpawnPreset GetNewgamePreset()
    {
        var direct = GuardianData.Instance.spawnNewGame;
        TiniesGameSetup go = UnityEngine.Object.FindAnyObjectByType<TiniesGameSetup>();
        if (go != null && go.spawnOverride != null)
        {
            direct = go.spawnOverride;
        }
        return direct;
    }
    #endregion

    //////////////////////////////
    #region closing

    protected override void reactBeforeClosing()
    {
        base.reactBeforeClosing();
        log("closing");
        // Input is shut off before the close sound and the fade start, so nothing is pressed
        // during the transition.
        setInteractable(inter: false);
        FmodWrapper.Instance.stopGlobalEmitter("homescreen_open");
        FmodWrapper.Instance.playGlobalEmitter("homescreen_close");
        // execClosing waits until this cover is opaque before the base closing runs, so
        // reactAfterClosing acts behind a covered screen.
        Fader.CoverScreen();
        TiniesLanguages.subReact(this, false);
        SaveSlots.onSlotChanged -= onSlotChanged;
    }
    protected override IEnumerator execClosing()
    {
        yield return new WaitUntil(() => Fader.IsOpaque);
        yield return base.execClosing();
    }
    #endregion

    //////////////////////////////
    #region launching game

    public static void launchPreset(SpawnPreset preset)
    {
        // Static, so it can run after this screen has closed. The preset is applied first, so the
        // launch reads its spawn data.
        preset.apply();
        launchGameFromActiveSave();
    }
    public static void launchGameFromActiveSave()
    {
        // Only one biome startup runs at a time. After the connector is solved, the team and the
        // mandatory data are set up before the startup is called with it.
        if (BiomeStartup.IsBusy)
        {
            Debug.LogWarning("another biome startup is busy ?");
            return;
        }
        InfoConnector conn = solveConnectorFromActiveSave();
        Terbosity.flow("home.launch", "launch.game @ " + conn.stringify());
        TinyTeam.Init();
        GuardianData.Instance.injectMandatoryData();
        BiomeStartup.callStartup(conn);
    }
    /// <summary>
    /// With no GlobalSpawn the result is null. A save without spawn data sends the player to the
    /// village. Spawn data with a miome gives the arrival connector when there is one, and
    /// otherwise the plain connector. Spawn data without a miome leaves the result null and logs
    /// the spawn state as errors.
    /// </summary>
    public static InfoConnector solveConnectorFromActiveSave() {
        GlobalSpawn gs = GlobalSpawn.Instance;
        if(gs == null)
        {
            Debug.LogWarning("home.save? save not ready");
            return null;
        }
        InfoConnector conn = null;
        if (!gs.HasSpawn)
        {
            Debug.LogWarning("home.save? save has <color=orange>no spawn data</color> : using village");
            conn = InfoConnectorArrival.ToVillage;
        }
        else if (gs.data.spawnData.HasMiome)
        {
            if (gs.data.spawnData.HasArrival)
            {
                conn = gs.data.spawnData.getConnArr();
            }
            else
            {
                conn = gs.data.spawnData.getConn();
            }
        }
        if(conn == null)
        {
            Debug.LogError("game.setup.save.spawn > null connector from valid spawn data ?");
            Debug.LogError(gs.stringify());
            Debug.LogError(gs.data.spawnData.stringify());
        }
        return conn;
    }
    #endregion
    public async static UniTask callHomeScreen()
    {
        Debug.LogWarning("call.home\tclear context (biome)");
        // Biomes are cleared and the save is written before the home screen reopens. If saving is
        // locked, the active slot is loaded again.
        await MiomesStreamer.clearBiomes();
        await SaveMgr.saveQuit();
        if (SaveMgr.IsSaveLocked)
        {
            SaveSlots.load(SaveSlots.ActiveSlot);
        }
        Debug.LogWarning("call.home\topening scene");
        TinyScreenWatcher.callScreen(TinyScreen.home_menu, null, null, null);
    }
    /// <summary>
    /// Clears the biomes and queues the demo video. It waits for the overlay callback to fill ov,
    /// then waits until the overlay object is destroyed, which Unity's null check reports as null,
    /// and then goes home.
    /// </summary>
    public async static UniTask callDemoGamescom()
    {
        Debug.LogWarning("gamescom.clear biome");
        await MiomesStreamer.clearBiomes();
        Debug.LogWarning("gamescom.play video");
        OverlayVideo ov = null;
        TiniesOverlay.openOverlay<OverlayVideo>(TiniesOverlays.video, (ovl) => {
            ov = ovl;
            ovl.queueVideo(GuardianData.Instance.animatics.video_gamescom);
        });
        await UniTask.WaitUntil(() => ov != null);
        Debug.LogWarning("gamescom.video playing " + ov, ov);
        await UniTask.WaitUntil(() => ov == null);
        Debug.LogWarning("gamescom.video skipped\tgoing home");
        await callHomeScreen();
    }

    protected override bool isInteractable()
    {
        // Blocks input while a choice is pending or the new game confirmation window is visible.
        if (this._mode != HomeMode.None)
        {
            return false;
        }
        if (CommonUiMgr.instance.newGameConfirmWindow != null && CommonUiMgr.instance.newGameConfirmWindow.isVisible())
        {
            return false;
        }
        return base.isInteractable();
    }

    /// <summary>
    /// The settings panel is offered the input first, then the slots panel, then the home panel.
    /// The first selected panel that consumes it ends the routing, and only unconsumed input
    /// reaches the base.
    /// </summary>
    protected override void inputHorizontal(InputJoystickSide joy, int direction)
    {
        if (!this.isInteractable())
        {
            return;
        }
        if (subSettings.Selected && subSettings.processInputHorizontal(joy, direction))
        {
            return;
        }
        if (subSlots.Selected && subSlots.processInputHorizontal(joy, direction))
        {
            return;
        }
        if (subHome.Selected && subHome.processInputHorizontal(joy, direction))
        {
            return;
        }
        base.inputHorizontal(joy, direction);
    }
    protected override void inputVertical(InputJoystickSide joy, int direction)
    {
        if (!this.isInteractable())
        {
            return;
        }
        if (subSettings.Selected && subSettings.processInputVertical(joy, direction))
        {
            return;
        }
        if (subSlots.Selected && subSlots.processInputVertical(joy, direction))
        {
            return;
        }
        if (subHome.Selected && subHome.processInputVertical(joy, direction))
        {
            return;
        }
        base.inputVertical(joy, direction);
    }

    /// <summary>
    /// The base handler always runs and its result is ignored. This returns true only when a
    /// selected panel consumed the release.
    /// </summary>
    protected override bool OnButtonReleased(InputButtons type)
    {
        base.OnButtonReleased(type);
        version?.call();
        if (subSettings.Selected && subSettings.processButtonRelease(type))
        {
            return true;
        }
        if (subSlots.Selected && subSlots.processButtonRelease(type))
        {
            return true;
        }
        if (subHome.Selected && subHome.processButtonRelease(type))
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// CONTINUE with a single slot continues slot 0 directly; otherwise the slot list opens.
    /// NEWGAME starts slot 0 directly when there is a single slot or no used slot (getFirstUsed
    /// equals slot_none); otherwise the slot list opens for a choice. Close and SubClose give focus
    /// back to the home panel.
    /// </summary>
    public void Notify(UIComponent sender, string eventName)
    {
        log("notify: " + eventName);
        switch (eventName)
        {
            case "Close":
            case "SubClose":
                subHome.Select();
                break;
            case "CUSTOM":
                pressCustom();
                break;
            case "CONTINUE":
                if(SaveSlots.IsSingleSlot) {
                    pressContinue(0);
                    return;
                }
                subHome.Deselect();
                subSlots.feedContinue();
                break;
            case "NEWGAME":
                if (SaveSlots.IsSingleSlot || SaveSlots.getFirstUsed() == SaveSlots.slot_none) {
                    pressNewGame();
                    return;
                }
                subHome.Deselect();
                subSlots.feedNewgame();
                break;
            case "SETTINGS":
                // The footer is hidden while the settings panel has focus.
                subHome.Deselect();
                subHome.FooterBar.DisappearInstantly();
                subSettings.Appear();
                subSettings.Select();
                break;
            case "EXIT":
                this._mode = HomeMode.Exit;
                close();
                break;
            case "CREDITS":
                this.StartCoroutine(
                execCredits()
                );
                break;
            default:
                Debug.LogWarning("not implem event:" + eventName);
                break;
        }
    }
    /// <summary>
    /// Menu input stays off while the credits overlay is open. The loop waits for the overlay
    /// callback, gives the overlay 2 seconds without input, and waits until Unity reports the
    /// overlay destroyed. It then re-enables the menu with its own 2 seconds without input.
    /// </summary>
    private IEnumerator execCredits()
    {
        setInteractable(false);
        TiniesOverlay cOvl = null;
        TiniesOverlay.openOverlay(TiniesOverlays.credits, (TiniesOverlay ovl) => {
            cOvl = ovl;
        });
        yield return new WaitUntil(() => cOvl != null);
        cOvl.SetNoInputTime(2f);
        yield return new WaitUntil(() => cOvl == null);
        setInteractable(inter: true);
        SetNoInputTime(2f);
    }

    /// <summary>
    /// Adds the runtime save's display name, or "-none-", and whether the continue button should
    /// show.
    /// </summary>
    public override string stringify() {
        var res = base.stringify();
        var runtime = SaveMgr.SaveRuntime;
        res += " +save:" + (runtime != null ? runtime.DisplayName : "-none-");
        if(subHome != null) {
            res += subHome.mustDisplayContinueButton() ? " +CONTINUE" : " -CONTINUE";
        }
        return res;
    }
    private enum HomeMode
    {
        None,
        Continue,
        NewGame,
        Exit
    }
}
