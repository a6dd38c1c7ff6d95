using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Framework.Types;
using Game.Audio;
using Game.Data;
using Game.Editions;
using Game.Fields;
using Game.Host;
using Game.Levels;
using Game.Panels;
using Game.Profiles;
using Game.Services;
using Game.Settings;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;
using static Game.Host.Prefabs;
using static Game.Tests.PrefabShelf;

namespace Game.Tests
{
    /// <summary>
    /// The screens and their flow. Each panel is built as its prefab would be: a template under an
    /// inactive holder, listed in the content provider's AssetInfoList, which the UI provider clones.
    /// </summary>
    public sealed class ScreensTests : SceneTest
    {
        #region Fields

        /// <summary>
        /// The desktop edition's build: the shipped edition's data with the desktop flags.
        /// </summary>
        private static readonly object[] DESKTOP = { "m_nameEdition", "desktop", "_isDesktop", true, "_isUseLivesAndCoins", false, "_isExitBtnEnable", true };

        private readonly PrefabShelf m_shelf;
        private readonly GlobalSettings m_globalSettings;
        private readonly PackInfoList m_packInfoList;
        private readonly AudioPlaylist m_mapPlaylist;
        private readonly AudioPlaylist m_gameplayPlaylist;

        private DefaultUIServiceProvider m_ui;
        private DefaultGameServiceProvider m_game;
        private AudioPlayer m_audioPlayer;

        #endregion

        public ScreensTests()
        {
            m_shelf = new PrefabShelf();
            m_globalSettings = Set(Set(ScriptableObject.CreateInstance<GlobalSettings>(), "m_applicationVersion", "1.2"), "m_applicationBuild", "34");
            m_mapPlaylist = ScriptableObject.CreateInstance<AudioPlaylist>();
            m_gameplayPlaylist = ScriptableObject.CreateInstance<AudioPlaylist>();
            LevelInfo[] levels = LevelChain("Level{0}");
            for (int i = 0; i < levels.Length; i++)
            {
                Set(levels[i], "m_descriptionKey", "level_task_" + (i + 1));
                Set(levels[i], "m_isAlwaysUnlocked", i == 0);
            }
            m_packInfoList = PackList(Pack("Pack000", levels));
            Set(m_packInfoList, "m_defaultClosedSprite", NewSprite());
            Set(m_packInfoList, "m_defaultOpenedSprite", NewSprite());
            Set(m_packInfoList, "m_defaultCompletedSprite", NewSprite());
        }

        #region Tests

        /// <summary>
        /// The edition's splash images, read from the player's folder, are shown one after the
        /// other; then, the first level not being complete, DefaultGameServiceProvider takes the way
        /// into that level: the title first, with the gameplay music and the level's number set.
        /// </summary>
        [Fact]
        public void SplashShowsTheEditionsImagesInTurnThenGoesTowardsTheFirstLevel()
        {
            TitleAndMapPrefabs();
            SplashPanel splashes = m_shelf.Panel<SplashPanel>();
            Splash[] splashArray = new Splash[2];
            for (int i = 0; i < splashArray.Length; i++)
            {
                splashArray[i] = Child<Image>(splashes).gameObject.AddComponent<Splash>();
            }
            Set(splashes, "m_splashArray", splashArray);
            Directory.CreateDirectory(Path.Combine(m_dataFolder, "Splash"));
            WritePng(Path.Combine(m_dataFolder, "Splash", "logo.png"), 640, 480);
            WritePng(Path.Combine(m_dataFolder, "Splash", "studio.png"), 320, 200);
            Scene(false, "m_splashData", new { m_splashFadeDuration = 0.5f, m_splashShowDuration = 1f, m_splashFolderName = "Splash", m_splashNames = new[] { "logo", "studio" } });

            m_game.DoTransitionFromNoneToSplash();
            Step();
            SplashPanel panel = Find<SplashPanel>();
            List<string> shown = new List<string>();
            for (int frame = 0; frame < 200 && panel != null; frame++)
            {
                foreach (Splash splash in panel.GetComponentsInChildren<Splash>())
                {
                    string image = splash.Image.sprite.name + " " + splash.RectTransform.sizeDelta.x;
                    if (shown.LastOrDefault() != image)
                    {
                        shown.Add(image);
                    }
                }
                Step();
            }

            Assert.Equal(new[] { "logo 640", "studio 320" }, shown);
            Assert.True(panel == null);
            Assert.True(Find<StartLoadingPanel>().PlayButtonVisible);
            Assert.Same(m_gameplayPlaylist, m_audioPlayer.AudioPlaylist);
            Assert.Equal("1", Singleton<ServiceLocator>.Instance.LocalizationServiceProvider.GetString("{level_number}"));
        }

        /// <summary>
        /// Desktop title: options and players open their panels; play with no profile yet asks for
        /// one, which the title then greets; quit asks first and, confirmed, quits (logged).
        /// </summary>
        [Fact]
        public void TitleButtonsOpenOptionsPlayersNewProfileAndQuit()
        {
            TitleAndMapPrefabs();
            OptionsPrefab();
            ProfilesPrefab();
            NewProfilePrefab();
            MessagePrefab();
            Scene(true);
            m_game.DoTransitionFromNoneToMap();
            Step(2);
            StartLoadingPanel title = Find<StartLoadingPanel>();
            Assert.True(title.PlayButtonVisible);

            title.OnOptionsButtonClick();
            Step(40);
            Find<OptionsPanel>().OnCloseButtonClick();
            title.OnPlayersButtonClick();
            Step(40);
            Find<ProfilesPanel>().OnCloseButtonClick();
            title.OnPlayButtonClick();
            Step(40);
            NewProfilePanel newProfile = Find<NewProfilePanel>();
            newProfile.OnProfileNameInputFieldValueChanged("Anna");
            newProfile.OnCreateNewProfileButtonClick();
            Step(40);
            Assert.Null(Find<OptionsPanel>());
            Assert.Null(Find<ProfilesPanel>());
            Assert.Null(Find<NewProfilePanel>());
            Assert.Equal("Anna", Singleton<ServiceLocator>.Instance.LocalizationServiceProvider.GetString("{current_profile_name}"));
            Assert.False(title.IsReady);

            title.OnCloseButtonClick();
            Step(40);
            MessagePanel exit = Find<MessagePanel>();
            Assert.Equal("Exit", exit.GetComponentsInChildren<Text>()[0].text);
            Assert.DoesNotContain("Application.Quit", m_log);
            exit.GetComponentsInChildren<Button>()[0].onClick.Invoke();
            Assert.Contains("Application.Quit", m_log);
        }

        /// <summary>
        /// The shipped (mobile) edition's title offers play alone: options, players, the greeting
        /// and exit are hidden, and an edition without a copyright shows none.
        /// </summary>
        [Fact]
        public void MobileTitleOffersPlayAlone()
        {
            TitleAndMapPrefabs();
            Scene(false);
            m_game.DoTransitionFromNoneToMap();
            Step(2);

            StartLoadingPanel title = Find<StartLoadingPanel>();
            Assert.True(title.PlayButtonVisible);
            Assert.Single(title.GetComponentsInChildren<Button>());
            Assert.False(title.GetComponentsInChildren<Text>(true).Last().enabled);
        }

        /// <summary>
        /// Desktop: a new name is checked as it is typed, created and selected; a taken one is
        /// refused with the panel's message; a row selects its profile; its delete button, once
        /// confirmed, deletes it and selects the next one; every change is saved.
        /// </summary>
        [Fact]
        public void ProfilesAreCreatedCheckedSelectedAndDeleted()
        {
            ProfilesPrefab();
            NewProfilePrefab();
            MessagePrefab();
            Scene(true);
            m_ui.DoShowPanel<FadePanel>(EShowAnimation.FadeIn, true);
            ProfilesPanel profilesPanel = Show<ProfilesPanel>(false);

            foreach (string name in new[] { "Anna", "Boris", "Clara" })
            {
                profilesPanel.OnCreateNewPlayerButtonClick();
                Step(2);
                NewProfilePanel newProfilePanel = Find<NewProfilePanel>();
                newProfilePanel.OnProfileNameInputFieldValueChanged(name + " ");
                // The field takes the name without its space; its value-changed event calls in again.
                newProfilePanel.OnProfileNameInputFieldValueChanged(newProfilePanel.GetComponentInChildren<InputField>().text);
                newProfilePanel.OnCreateNewProfileButtonClick();
                Step(40);
            }
            Assert.Equal(new[] { "Anna", "Boris", "Clara" }, Profiles.AllProfileNames);
            Assert.Equal("Clara", Profiles.ProfileName);

            profilesPanel.OnCreateNewPlayerButtonClick();
            Step(2);
            NewProfilePanel taken = Find<NewProfilePanel>();
            taken.OnProfileNameInputFieldValueChanged("Anna");
            Text message = taken.GetComponentsInChildren<Text>().Single();
            Assert.Equal("profiles_txt_name_exists", message.text);
            Assert.True(message.gameObject.activeSelf);
            Assert.False(taken.GetComponentsInChildren<Button>()[0].interactable);
            taken.OnCloseButtonClick();
            Step(40);

            ProfileView[] rows = profilesPanel.GetComponentsInChildren<ProfileView>();
            Assert.Equal(new[] { "Anna", "Boris", "Clara" }, rows.Select(_row => _row.ProfileName));
            rows[0].OnProfileSelected(true);
            profilesPanel.OnSelectProfile();
            Assert.Equal("Anna", Profiles.ProfileName);

            // Deleting another profile keeps the selected one; deleting the selected one selects
            // its neighbour.
            foreach (string[] deleted in new[] { new[] { "Boris", "Anna" }, new[] { "Anna", "Clara" } })
            {
                profilesPanel.GetComponentsInChildren<ProfileView>().Single(_row => _row.ProfileName == deleted[0]).OnDeleteButtonClick();
                Step(2);
                MessagePanel confirm = Find<MessagePanel>();
                Assert.Equal("Delete profile", confirm.GetComponentsInChildren<Text>()[0].text);
                confirm.GetComponentsInChildren<Button>()[0].onClick.Invoke();
                Step(40);
                Assert.Equal(deleted[1], Profiles.ProfileName);
            }

            Assert.Equal(new[] { "Clara" }, profilesPanel.GetComponentsInChildren<ProfileView>().Select(_row => _row.ProfileName));
            MultipleProfileServiceProvider saved = Set(Add<MultipleProfileServiceProvider>(), "m_defaultProfileSettings", ScriptableObject.CreateInstance<DefaultProfileSettings>());
            saved.Load();
            Assert.Equal(new[] { "Clara" }, saved.AllProfileNames);
            Assert.Equal("Clara", saved.ProfileName);
        }

        /// <summary>
        /// Desktop, from the splash to the map: a new profile is shown the start comics, frame by
        /// frame; a click after the last frame closes them, marks them shown and the map follows.
        /// </summary>
        [Fact]
        public void StartComicsShowForANewProfileAndAreMarkedShown()
        {
            TitleAndMapPrefabs();
            StartComicsPanel comics = m_shelf.Panel<StartComicsPanel>();
            DesktopComicsShow show = Child<DesktopComicsShow>(comics);
            show.gameObject.SetActive(false);
            show.enabled = false;
            show.isFinish = new UnityEvent();
            Image[] frames = { Child<Image>(show), Child<Image>(show), Child<Image>(show) };
            foreach (Image frame in frames)
            {
                frame.color = new Color(1f, 1f, 1f, 0f);
            }
            Set(show, "frameList", frames.Select(_frame => new ComicsImage { Image = _frame }).ToList());
            Set(comics, "m_desktopComics", show.gameObject);
            Set(comics, "m_mobileComics", Child<RectTransform>(comics).gameObject);
            Scene(true);
            Profiles.CreateNewProfile("Anna");
            Profiles.SetSelectedProfile("Anna");

            m_game.DoTransitionFromSplashToMap();
            Step(2);
            Find<StartLoadingPanel>().OnPlayButtonClick();
            Step(10);
            StartComicsPanel shown = Find<StartComicsPanel>();
            Assert.NotNull(shown);
            Step(300);
            Assert.All(shown.GetComponentsInChildren<Image>(), _frame => Assert.True(_frame.color.a > 0.99f));
            Assert.False(Profiles.IsStartComicsShowed);
            Click();
            Step(5);

            Assert.Null(Find<StartComicsPanel>());
            Assert.True(Profiles.IsStartComicsShowed);
            Assert.NotNull(Find<MapPanel>());
        }

        /// <summary>
        /// From the title to the map: each level's button shows its state and stars from the
        /// profile, the car stands at the last unlocked level, and an open level opens LevelPanel.
        /// </summary>
        [Fact]
        public void MapShowsLevelsFromTheProfileAndOpensALevel()
        {
            TitleAndMapPrefabs();
            Scene(false);
            Profiles.SetHighScore("Level1", 120);
            Profiles.SetStarsCount("Level1", 2);
            Profiles.UnlockLevel("Level2");
            Profiles.Lives = 5;
            ToMap();

            MapPanel map = Find<MapPanel>();
            LevelButton[] buttons = map.GetComponentsInChildren<LevelButton>();
            Assert.Same(m_packInfoList.DefaultCompletedSprite, Images(buttons[0])[1].sprite);
            Assert.Same(m_packInfoList.DefaultOpenedSprite, Images(buttons[1])[0].sprite);
            Assert.Same(m_packInfoList.DefaultClosedSprite, Images(buttons[2])[0].sprite);
            Assert.Equal(new[] { true, true, false }, buttons.Take(3).Select(_button => _button.Button.interactable));
            Assert.Equal(new[] { 2, 0, 0 }, buttons.Take(3).Select(_button => Stars(_button).Count(_star => _star.activeSelf)));
            Assert.Equal(new Vector3(2f, 0f, 0f), map.RoadPointer.GetComponentInChildren<Animator>().transform.localPosition);
            Assert.Equal("5", Find<MapUIPanel>().CurentLivesField.text);

            buttons[1].Button.onClick.Invoke();
            Step(40);
            Assert.Equal("Level2", Find<LevelPanel>().LevelAssetId);
            Assert.Equal("2", Singleton<ServiceLocator>.Instance.LocalizationServiceProvider.GetString("{level_number}"));
        }

        /// <summary>
        /// In an edition with lives, a level's button with no lives left opens the lives shop
        /// instead of the level.
        /// </summary>
        [Fact]
        public void MapWithNoLivesOpensTheLivesShop()
        {
            TitleAndMapPrefabs();
            LivesShopPanel shop = m_shelf.Panel<LivesShopPanel>();
            Set(shop, "m_buyButton", Child<Button>(shop));
            Set(shop, "_adsButton", Child<Button>(shop));
            Set(shop, "_textForTimer", Child<Text>(shop));
            Scene(false);
            // The last life lost just now: the refill timer starts from now.
            Profiles.Lives = 5;
            Profiles.Lives = 0;
            ToMap();

            Find<MapPanel>().GetComponentsInChildren<LevelButton>()[0].Button.onClick.Invoke();
            Step(40);

            Assert.NotNull(Find<LivesShopPanel>());
            Assert.Null(Find<LevelPanel>());
        }

        /// <summary>
        /// After the last level (its win sets GlobalSettings.FinishWindow) the map puts the car at
        /// the end and shows FinishPanel with its music; OK closes it and the map's music returns.
        /// Shown again, a click outside closes it, once, even after it was hidden and shown.
        /// </summary>
        [Fact]
        public void MapAfterTheLastLevelShowsFinishPanel()
        {
            TitleAndMapPrefabs();
            AudioPlaylist finishPlaylist = ScriptableObject.CreateInstance<AudioPlaylist>();
            FinishPanel finish = Set(m_shelf.Panel<FinishPanel>(), "m_finishAudioPlaylist", finishPlaylist);
            finish.gameObject.AddComponent<CanvasScaler>();
            Set(finish, "m_headerTextField", Child<Text>(finish));
            Set(finish, "m_descriptionTextField", Child<Text>(finish));
            Set(finish, "m_okButton", Child<Button>(finish));
            Set(finish, "m_animatorField", Child<Animator>(finish));
            Set(finish, "m_particlesMob", Child<RectTransform>(finish).gameObject);
            Set(finish, "m_particlesDesk", Child<RectTransform>(finish).gameObject);
            OutClickReaction finishRect = Child<OutClickReaction>(finish);
            finishRect.GetComponent<RectTransform>().sizeDelta = new Vector2(2f, 2f);
            Set(finish, "m_outClickObj", finishRect);
            Scene(false);
            m_globalSettings.FinishWindow = true;
            ToMap();

            FinishPanel shown = Find<FinishPanel>();
            Assert.Equal("Well done!", shown.GetComponentInChildren<Text>().text);
            Assert.Equal(new Vector3(LEVELS, 0f, 0f), Find<MapPanel>().RoadPointer.GetComponentInChildren<Animator>().transform.localPosition);
            Assert.Same(finishPlaylist, m_audioPlayer.AudioPlaylist);

            // A callback added after the panel's Start is run by OK too.
            int closes = 0;
            shown.OnOkButtonClickCallback += () => closes++;
            shown.GetComponentInChildren<Button>().onClick.Invoke();
            Step(40);
            Assert.Equal(1, closes);
            Assert.Null(Find<FinishPanel>());
            Assert.Same(m_mapPlaylist, m_audioPlayer.AudioPlaylist);
            Assert.False(m_globalSettings.FinishWindow);

            // Shown again, then hidden and shown once more: a click outside closes it once.
            Find<MapPanel>().FinishGame();
            Step(40);
            shown = Find<FinishPanel>();
            shown.gameObject.SetActive(false);
            shown.gameObject.SetActive(true);
            Singleton<ServiceLocator>.Instance.EventServiceProvider.OnEndPanelShow(shown);
            shown.OnOkButtonClickCallback += () => closes++;
            Input.mousePosition = Vector3.zero;
            Click();
            Step(40);
            Assert.Equal(2, closes);
            Assert.Null(Find<FinishPanel>());
        }

        /// <summary>
        /// Desktop options: sound off reaches the audio and the selected profile, saved; full
        /// screen and the game cursor off are kept in Settings.bin when the panel closes.
        /// </summary>
        [Fact]
        public void OptionsKeepScreenAndCursorInSettingsFileAndSoundInProfileOnDesktop()
        {
            OptionsPrefab();
            Scene(true);
            Profiles.CreateNewProfile("Anna");
            Profiles.SetSelectedProfile("Anna");

            m_ui.DoShowPanel<FadePanel>(EShowAnimation.FadeIn, true);
            OptionsPanel options = Show<OptionsPanel>(false);
            options.OnSoundToggleValueChanged(false);
            options.OnFullScreenToggleValueChanged(false);
            options.OnSystemCursorToggleValueChanged(false);
            options.OnCloseButtonClick();
            Step(40);

            Assert.Null(Find<OptionsPanel>());
            Assert.Null(Find<FadePanel>());
            Assert.Equal(0f, Singleton<ServiceLocator>.Instance.AudioServiceProvider.EffectsVolume);
            GlobalSettings kept = ScriptableObject.CreateInstance<GlobalSettings>();
            ReadWriteSettings.Load(kept);
            Assert.False(kept.FullScreen);
            Assert.False(kept.GameCursor);
            MultipleProfileServiceProvider reread = Add<MultipleProfileServiceProvider>();
            reread.Load();
            Assert.Equal(0f, reread.SoundVolume);
        }

        /// <summary>
        /// From the options: help turns its pages with continue and back and closes, also on
        /// Escape; credits close on a click outside them, leaving the options open.
        /// </summary>
        [Fact]
        public void HelpTurnsItsPagesAndCreditsCloseOnAClickOutside()
        {
            OptionsPrefab();
            HelpPanel help = m_shelf.Panel<HelpPanel>();
            Type pageType = typeof(HelpPanel).GetNestedType("HelpPageData", BindingFlags.NonPublic);
            Array pages = Array.CreateInstance(pageType, 2);
            for (int i = 0; i < pages.Length; i++)
            {
                pages.SetValue(Set(Activator.CreateInstance(pageType), "DescriptionLocalizationKey", "help_txt_page" + (i + 1)), i);
            }
            Set(help, "m_helpPagesDataArray", pages);
            Set(help, "m_descriptionTextField", Child<Text>(help));
            Set(help, "m_continueButton", Child<Button>(help));
            Set(help, "m_backButton", Child<Button>(help));
            Set(help, "m_outClickObj", Child<OutClickReaction>(help));
            CreditsPanel credits = m_shelf.Panel<CreditsPanel>();
            OutClickReaction creditsRect = Child<OutClickReaction>(credits);
            creditsRect.GetComponent<RectTransform>().sizeDelta = new Vector2(2f, 2f);
            Set(credits, "m_outClickObj", creditsRect);
            Scene(false);
            m_ui.DoShowPanel<FadePanel>(EShowAnimation.FadeIn, true);
            OptionsPanel options = Show<OptionsPanel>(false);

            int layer = m_globalSettings.CurentRectLayer;
            options.OnHelpButtonClick();
            Step(40);
            HelpPanel shown = Find<HelpPanel>();
            Text text = shown.GetComponentInChildren<Text>();
            Button[] buttons = shown.GetComponentsInChildren<Button>(true);
            Assert.Equal(("help_txt_page1", true, false), (text.text, buttons[0].gameObject.activeSelf, buttons[1].gameObject.activeSelf));
            buttons[0].onClick.Invoke();
            Assert.Equal(("help_txt_page2", false, true), (text.text, buttons[0].gameObject.activeSelf, buttons[1].gameObject.activeSelf));
            buttons[1].onClick.Invoke();
            Assert.Equal("help_txt_page1", text.text);
            shown.OnCloseButtonClick();
            Step(40);
            Assert.Null(Find<HelpPanel>());
            // Escape closes help as its close button does, giving back its rect layer.
            options.OnHelpButtonClick();
            Step(40);
            Input.SetKey(KeyCode.Escape, true);
            Step();
            Input.SetKey(KeyCode.Escape, false);
            Step(40);
            Assert.Null(Find<HelpPanel>());
            Assert.Equal(layer, m_globalSettings.CurentRectLayer);

            options.OnCreditButtonClick();
            Step(40);
            Assert.NotNull(Find<CreditsPanel>());
            Input.mousePosition = Vector3.zero;
            Click();
            Step(40);
            Assert.Null(Find<CreditsPanel>());
            Assert.NotNull(Find<OptionsPanel>());
        }

        /// <summary>
        /// In a started level of the shipped edition (with lives): the gameplay panel's pause opens
        /// PausePanel, whose sound toggle reaches the audio and the profile; exit asks on
        /// LevelExitPanel and, confirmed, costs a life (saved) and goes back to the map.
        /// </summary>
        [Fact]
        public void PauseThenExitAsksCostsALifeAndGoesToTheMap()
        {
            LoadEdition();
            PlayScene scene = new PlayScene(new[] { "GBGBG", "BGBGB", "RRGRB", "GBGBG", "BGBGB" }, 20, "Prefabs/Chips/YellowSimpleChip;9;9");
            PausePanel pause = scene.Shelf.Panel<PausePanel>();
            Set(pause, "_musicToggle", Child<Toggle>(pause));
            Set(pause, "_soundToggle", Child<Toggle>(pause));
            Set(pause, "_fullScreenModeToggle", Child<Toggle>(pause));
            Set(pause, "_systemCursorToggle", Child<Toggle>(pause));
            Set(pause, "m_outClickMob", Child<OutClickReaction>(pause));
            Set(pause, "m_outClickDesk", Child<OutClickReaction>(pause));
            LevelExitPanel exit = scene.Shelf.Panel<LevelExitPanel>();
            Set(exit, "m_headerTextUseLives", Child<Text>(exit));
            Set(exit, "m_headerTextDefault", Child<Text>(exit));
            Set(exit, "m_exitHeaderKey", "exit_header");
            Set(exit, "m_descriptUseLive", Child<Text>(exit));
            Set(exit, "m_descriptDefault", Child<Text>(exit));
            Set(exit, "m_confirmButtonText", Child<Text>(exit));
            Set(exit, "m_confirmButtonDesktopText", Child<Text>(exit));
            Set(exit, "m_outClickLive", Child<OutClickReaction>(exit));
            Set(exit, "m_outClickNoLive", Child<OutClickReaction>(exit));
            Prefabs.Bake(scene.Shelf.Holder.gameObject);
            Step(2);
            scene.Game.DoTransitionFromMapToGame(PlayScene.LEVEL1);
            StepUntil(() => Find<GoalPanel>() != null);
            StepUntil(() => Find<GoalPanel>() == null);
            Step(30);
            SquareField field = (SquareField)Find<Level>().Field;
            foreach (Vector3 cell in new[] { PlayScene.CellOnScreen(field, 3, 2), PlayScene.CellOnScreen(field, 2, 2) })
            {
                Input.mousePosition = cell;
                Input.SetMouseButton(0, true);
                Step();
            }
            Input.SetMouseButton(0, false);
            StepUntil(() => Find<Level>().IsStarted);

            Find<CustomersGameplayPanel>().OnPauseButtonClick();
            Step(40);
            Find<PausePanel>().OnSoundToggleValueChanged(false);
            Find<PausePanel>().OnExitButtonClick();
            Step(40);
            Assert.Null(Find<PausePanel>());
            Assert.NotNull(Find<Level>());
            Assert.Contains(Find<LevelExitPanel>().GetComponentsInChildren<Text>(), _text => _text.text == "exit_header");
            Find<LevelExitPanel>().OnConfirmButtonClick();
            StepUntil(() => Find<MapPanel>() != null);

            Assert.Null(Find<Level>());
            Assert.Equal(0f, Singleton<ServiceLocator>.Instance.AudioServiceProvider.EffectsVolume);
            DefaultProfileServiceProvider saved = Add<DefaultProfileServiceProvider>();
            saved.Load();
            Assert.Equal(4, saved.Lives);
            Assert.Equal(0f, saved.SoundVolume);
        }

        /// <summary>
        /// The shipped edition reads its URL file from the player's folder when the game service
        /// wakes; when the game closes (the service destroyed) the page is opened.
        /// </summary>
        [Fact]
        public void EditionUrlIsReadFromItsFileAndOpenedWhenTheGameCloses()
        {
            Scene(false);

            Assert.Equal("http://localhost:8080/", Edition.Data.URL);
            Assert.DoesNotContain("Application.Quit", m_log);
            UnityEngine.Object.DestroyImmediate(m_game.gameObject);
            Assert.Contains("Application.OpenURL: http://localhost:8080/", m_log);
        }

        /// <summary>
        /// The shipped edition can not play without its URL file: a player folder without it quits.
        /// </summary>
        [Fact]
        public void EditionWithoutItsUrlFileQuits()
        {
            LoadEdition();
            Application.dataPath = Path.Combine(m_dataFolder, "Assets");
            Services(false);

            Assert.Contains("Application.Quit", m_log);
            Assert.Equal(string.Empty, Edition.Data.URL);
            UnityEngine.Object.DestroyImmediate(m_game.gameObject);
            Assert.DoesNotContain(m_log, _line => _line.StartsWith("Application.OpenURL"));
        }

        /// <summary>
        /// A modal show opens a layer and locks the one below; in the new layer each panel is
        /// unlocked once shown, also one covered while it showed; sorting runs on across layers;
        /// the lower layer is unlocked when the upper one empties.
        /// </summary>
        [Fact]
        public void ModalLayerLocksTheLayerBelowUntilItEmpties()
        {
            m_shelf.Panel<WaitPanel>();
            Scene(false);
            WaitPanel below = Show<WaitPanel>();
            FadePanel fade;
            m_ui.DoShowPanel(EShowAnimation.FadeIn, true, out fade);
            WaitPanel dialog = Show<WaitPanel>(false);
            Step(30);

            Assert.Equal(new[] { true, false, false }, new[] { below.IsLocked, fade.IsLocked, dialog.IsLocked });
            Assert.Equal(new[] { 0, 1, 2 }, new[] { below.Canvas.sortingOrder, fade.Canvas.sortingOrder, dialog.Canvas.sortingOrder });

            m_ui.DoHidePanel(EHideAnimation.None, dialog);
            Step(2);
            Assert.True(below.IsLocked);
            Assert.False(fade.IsLocked);

            m_ui.DoHidePanel(EHideAnimation.FadeOut, fade);
            Step(32);
            Assert.False(below.IsLocked);
            Assert.True(dialog == null && fade == null);
            Assert.Equal(0, below.Canvas.sortingOrder);
        }

        #endregion

        #region Screens

        /// <summary>
        /// The title, then the map, its UI and the level panel.
        /// </summary>
        private void TitleAndMapPrefabs()
        {
            StartLoadingPanel title = m_shelf.Panel<StartLoadingPanel>();
            Set(title, "_playerBtn", Child<Button>(title).gameObject);
            Set(title, "_optionBtn", Child<Button>(title).gameObject);
            Set(title, "_exitBtn", Child<Button>(title).gameObject);
            Set(title, "_helloField", Child<Text>(title).gameObject);
            Set(title, "_playButton", Child<Button>(title));
            Set(title, "m_profileNameText", Child<Text>(title));
            Set(title, "m_profileNameKeyWithProfileName", "title_txt_hello");
            Set(title, "m_copyrightText", Child<Text>(title));

            m_shelf.Map(m_globalSettings);
        }

        /// <summary>
        /// The game's way in from no screen: the title, then its play button, then the map.
        /// </summary>
        private void ToMap()
        {
            m_game.DoTransitionFromNoneToMap();
            Step(2);
            Find<StartLoadingPanel>().OnPlayButtonClick();
            Step(5);
        }

        /// <summary>
        /// Steps frames until the condition holds; fails after ten seconds of game time.
        /// </summary>
        private static void StepUntil(Func<bool> _condition)
        {
            for (int frame = 0; !_condition(); frame++)
            {
                Assert.True(frame < 300, "timed out");
                Step();
            }
        }

        /// <summary>
        /// A click as DefaultGameServiceProvider reads it: the mouse button down, then up.
        /// </summary>
        private static void Click()
        {
            Input.SetMouseButton(0, true);
            Step();
            Input.SetMouseButton(0, false);
            Step();
        }

        /// <summary>
        /// A PNG's signature and header, which give its size.
        /// </summary>
        private static void WritePng(string _path, int _width, int _height)
        {
            byte[] bytes = { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10, 0, 0, 0, 13, (byte)'I', (byte)'H', (byte)'D', (byte)'R',
                0, 0, (byte)(_width >> 8), (byte)_width, 0, 0, (byte)(_height >> 8), (byte)_height };
            File.WriteAllBytes(_path, bytes);
        }

        private static Image[] Images(LevelButton _button)
        {
            return _button.GetComponentsInChildren<Image>(true);
        }

        private static GameObject[] Stars(LevelButton _button)
        {
            return Images(_button).Skip(2).Select(_image => _image.gameObject).ToArray();
        }

        private static Sprite NewSprite()
        {
            return Sprite.Create(new Texture2D(1, 1, TextureFormat.ARGB32, false), new Rect(0f, 0f, 1f, 1f), Vector2.zero);
        }

        private void ProfilesPrefab()
        {
            ProfileView row = new GameObject("ProfileView").AddComponent<ProfileView>();
            row.transform.SetParent(m_shelf.Holder, false);
            Set(row, "m_toggle", row.GetComponent<Toggle>());
            Set(row, "m_deleteButton", Child<Button>(row));
            ProfilesPanel panel = m_shelf.Panel<ProfilesPanel>();
            Set(panel, "m_profileViewPrefab", row);
            Set(panel, "m_profileListView", Child<RectTransform>(panel));
            Set(panel, "m_profileViewGroup", Child<ToggleGroup>(panel));
            Set(panel, "m_outClickObject", Child<OutClickReaction>(panel));
        }

        private void OptionsPrefab()
        {
            OptionsPanel panel = m_shelf.Panel<OptionsPanel>();
            Set(panel, "_soundToggle", Child<Toggle>(panel));
            Set(panel, "_musicToggle", Child<Toggle>(panel));
            Set(panel, "m_fullScreenModeToggle", Child<Toggle>(panel));
            Set(panel, "m_systemCursorToggle", Child<Toggle>(panel));
            Set(panel, "m_outClickDesk", Child<OutClickReaction>(panel));
            Set(panel, "m_outClickMob", Child<OutClickReaction>(panel));
        }

        private void NewProfilePrefab()
        {
            NewProfilePanel panel = Set(Set(m_shelf.Panel<NewProfilePanel>(), "m_alreadyExistsNameKey", "profiles_txt_name_exists"), "m_onPlayerCreatedEvent", new NewProfilePanel.PlayerCreated());
            Set(panel, "m_createNewProfileButton", Child<Button>(panel));
            Set(panel, "m_closeButton", Child<Button>(panel));
            Set(panel, "m_inputNameField", Child<InputField>(panel));
            Set(panel, "m_invalidNameText", Child<Text>(panel));
            Set(panel, "m_outClickObject", Child<OutClickReaction>(panel));
        }

        /// <summary>
        /// Texts: header, description; buttons: confirm, cancel, OK.
        /// </summary>
        private void MessagePrefab()
        {
            MessagePanel panel = m_shelf.Panel<MessagePanel>();
            Set(panel, "m_headerTextField", Child<Text>(panel));
            Set(panel, "m_descriptionTextField", Child<Text>(panel));
            Set(panel, "m_confirmButton", Child<Button>(panel));
            Set(panel, "m_cancelButton", Child<Button>(panel));
            Set(panel, "m_okButton", Child<Button>(panel));
            Set(panel, "m_outClickObj", Child<OutClickReaction>(panel));
        }

        #endregion

        #region Scene

        private static IProfileServiceProvider Profiles
        {
            get { return Singleton<ServiceLocator>.Instance.ProfileServiceProvider; }
        }

        /// <summary>
        /// The shipped edition (Resources/edition.json, StreamingAssets/game.bin), or with field
        /// changes (name, value pairs) another edition's build: its player folder holds that edition
        /// and the game's strings. Edition.LoadEdition then runs as before the scene loads.
        /// </summary>
        private void LoadEdition(params object[] _changes)
        {
            if (_changes.Length > 0)
            {
                string dataPath = Path.Combine(m_dataFolder, "Assets");
                string resources = Path.Combine(dataPath, "Resources");
                Directory.CreateDirectory(Path.Combine(resources, "Localization"));
                Directory.CreateDirectory(Path.Combine(dataPath, "StreamingAssets"));
                File.Copy(Path.Combine(Application.dataPath, "Resources", "Localization", "en-US.txt"), Path.Combine(resources, "Localization", "en-US.txt"));
                JObject editions = JObject.Parse(File.ReadAllText(Path.Combine(Application.dataPath, "Resources", "edition.json")));
                JToken edition = editions["listEditionData"][0];
                for (int i = 0; i < _changes.Length; i += 2)
                {
                    edition[(string)_changes[i]] = JToken.FromObject(_changes[i + 1]);
                }
                File.WriteAllText(Path.Combine(resources, "edition.json"), editions.ToString());
                File.WriteAllText(Path.Combine(dataPath, "StreamingAssets", "game.bin"), "{\"edition\":\"" + edition["m_nameEdition"] + "\",\"lang\":\"en-US\"}");
                string url = Path.Combine(Application.dataPath, "..", "play.url");
                File.Copy(url, Path.Combine(m_dataFolder, "play.url"));
                Application.dataPath = dataPath;
            }
            EngineLoop.RunRuntimeInitializeMethods(typeof(EntryPoint).Assembly);
        }

        /// <summary>
        /// The boot scene's part the screens use: a main camera, the providers on one container,
        /// registered as EntryPoint registers them, then woken.
        /// </summary>
        private void Scene(bool _desktop, params object[] _editionChanges)
        {
            LoadEdition(_desktop ? DESKTOP.Concat(_editionChanges).ToArray() : _editionChanges);
            Services(_desktop);
        }

        private void Services(bool _desktop)
        {
            // A new run of the player: the settings file path is cached per run.
            typeof(ReadWriteSettings).GetField("m_dataFilePath", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
            m_shelf.Panel<FadePanel>();

            GameObject camera = new GameObject("Main Camera");
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>();

            Layout layout = new GameObject("Layout").AddComponent<Layout>();
            layout.gameObject.AddComponent<RectTransform>();
            layout.GetComponent<Canvas>().worldCamera = camera.GetComponent<Camera>();
            Prefabs.Bake(layout.gameObject);

            GameObject container = new GameObject("Services");
            container.SetActive(false);
            m_audioPlayer = container.AddComponent<AudioPlayer>();
            Set(m_audioPlayer, "m_audioSource", container.GetComponent<AudioSource>());
            Profile profile = new Profile();
            DefaultProfileSettings profileSettings = Set(ScriptableObject.CreateInstance<DefaultProfileSettings>(), "m_profile", profile);
            DefaultProfileServiceProvider profiles = _desktop ? (DefaultProfileServiceProvider)container.AddComponent<MultipleProfileServiceProvider>() : container.AddComponent<DefaultProfileServiceProvider>();
            Set(profiles, _desktop ? "m_defaultProfileSettings" : "m_newPlayerProfileSettings", profileSettings);
            m_ui = Set(container.AddComponent<DefaultUIServiceProvider>(), "m_layout", layout);
            m_game = Set(container.AddComponent<DefaultGameServiceProvider>(), "m_globalSettings", m_globalSettings);
            Set(m_game, "m_packInfoList", m_packInfoList);
            Set(m_game, "m_mapAudioPlaylist", m_mapPlaylist);
            Set(m_game, "m_gameplayAudioPlaylist", m_gameplayPlaylist);
            Set(m_game, "m_gameSettings", ScriptableObject.CreateInstance<GameSettings>());
            ServiceLocator locator = Singleton<ServiceLocator>.Instance;
            locator.Register(Set(container.AddComponent<FakeAdServiceProvider>(), "_settings", ScriptableObject.CreateInstance<AdsSettings>()));
            locator.Register(container.AddComponent<FakeAnalyticsServiceProvider>());
            locator.Register(Set(container.AddComponent<FakeStoreServiceProvider>(), "m_purchaseProductResult", false));
            DefaultAudioServiceProvider audio = Set(container.AddComponent<DefaultAudioServiceProvider>(), "m_audioMixer", new AudioMixer());
            Set(audio, "m_audioPlayer", m_audioPlayer);
            locator.Register(Set(audio, "m_globalSettings", m_globalSettings));
            locator.Register(m_shelf.Content(container.AddComponent<DefaultContentServiceProvider>()));
            locator.Register(container.AddComponent<DefaultEventServiceProvider>());
            locator.Register(m_game);
            locator.Register(container.AddComponent<DefaultLocalizationServiceProvider>());
            locator.Register(profiles);
            locator.Register(m_ui);
            Prefabs.Bake(container);
            Prefabs.Bake(m_shelf.Holder.gameObject);
            container.SetActive(true);
            Step();
        }

        /// <summary>
        /// Shows a panel as the game's code does and lets its show animation run out.
        /// </summary>
        private T Show<T>(bool _asModal = true) where T : Panel
        {
            T panel;
            m_ui.DoShowPanel(EShowAnimation.None, _asModal, out panel);
            Step(2);
            return panel;
        }

        private static T Find<T>() where T : UnityEngine.Object
        {
            return UnityEngine.Object.FindObjectOfType<T>();
        }

        #endregion
    }
}
