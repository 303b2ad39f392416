/*
 * Builds the game's scene from engine GameObjects and components, and wires the scripts' fields to
 * them and to each other. The constructor makes the objects in one pass through small helpers.
 * These helpers also fill three tables that Host reads: buttons, the handler a press reaches by
 * name; pictures, the textless objects Screen names; and clipEvents, timings keyed by animator and
 * state. Animated links each animator's state starts to Host.OnClipStarted, which turns the
 * matching clipEvents into timed calls. Objects meant to appear later start inactive.
 */
using System;
using System.Collections.Generic;
using ElreFen;
using Lean;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

namespace Example
{
	/// <summary>
	/// The game's one scene, as the engine's scene file lays it out: an object for each component and
	/// GameObject that the scripts' fields name, wired as the scripts expect, with the handler that
	/// each pressable object calls and the events of the animation clips.
	/// </summary>
	public class Scene
	{
		/// <summary>
		/// Used by the loader, the bars and Host's player line, so players added by that line land
		/// on the board the scene reads.
		/// </summary>
		public const string LeaderboardID = "best_scores";

		/// <summary>
		/// A timed call tied to an animator state. As a template, at is seconds after the state
		/// starts; as a pending copy in Host, it is an absolute Time.time.
		/// </summary>
		public class ClipEvent
		{
			public Animator animator;
			public string state;
			public float at;
			public Action fire;
		}

		public MenuManager menu;
		public PlayerController player;
		public MoneyRoll roll;
		public LeaderboardButton bars;
		public SoundButton soundButton;
		public NoAdsButton noAdsButton;
		public SettingsButton settingsButton;
		public GameCenterButton gameCenterButton;
		public NoAdsBuyButton buyButton;
		public RestoreButton restoreButton;
		public BraBody leftBra, rightBra;
		/// <summary>
		/// Keyed by the collider's name without 'Trigger': left, right and death.
		/// </summary>
		public Dictionary<string, Collider2D> triggers = new Dictionary<string, Collider2D>();
		/// <summary>
		/// What a tap or press reaches, by name, with the handler wired to it.
		/// </summary>
		public Dictionary<string, KeyValuePair<GameObject, Action>> buttons = new Dictionary<string, KeyValuePair<GameObject, Action>>();
		/// <summary>
		/// Objects with no text that the screen names while they show.
		/// </summary>
		public List<GameObject> pictures = new List<GameObject>();
		public List<ClipEvent> clipEvents = new List<ClipEvent>();

		private Host m_host;
		/// <summary>
		/// Parent of every AudioSource that Sound makes.
		/// </summary>
		private GameObject m_sounds;

		/// <summary>
		/// A null parent makes a root object; active false makes it start inactive.
		/// </summary>
		private GameObject Make(string name, GameObject parent = null, bool active = true)
		{
			GameObject go = new GameObject(name, parent == null ? null : parent.transform);
			go.SetActive(active);
			return go;
		}

		/// <summary>
		/// Each component gets its own new GameObject named for it.
		/// </summary>
		private T Add<T>(string name, GameObject parent = null) where T : Component, new()
		{
			return Make(name, parent).AddComponent<T>();
		}

		/// <summary>
		/// Registered in pictures so Screen names it while it shows, though it has no text.
		/// </summary>
		private GameObject Picture(string name, GameObject parent = null, bool active = true)
		{
			GameObject go = Make(name, parent, active);
			pictures.Add(go);
			return go;
		}

		private AudioSource Sound(string name)
		{
			return Add<AudioSource>(name, m_sounds);
		}

		private Text Label(string name, GameObject parent, string text = "")
		{
			Text label = Add<Text>(name, parent);
			label.text = text;
			return label;
		}

		private TextMesh Mesh(string name, GameObject parent, string text = "", bool active = true)
		{
			TextMesh mesh = Add<TextMesh>(name, parent);
			mesh.text = text;
			// Set inactive after the text, so hidden meshes such as tapToStart keep their text for
			// when they show.
			mesh.gameObject.SetActive(active);
			return mesh;
		}

		private Animator Animated(GameObject go, string defaultState)
		{
			Animator animator = go.AddComponent<Animator>();
			animator.defaultState = defaultState;
			// The lambda keeps this animator, so Host can match clip events by animator and state.
			animator.stateStarted += (state, layer) => m_host.OnClipStarted(animator, state, layer);
			return animator;
		}

		private void Clip(Animator animator, string state, float at, Action fire)
		{
			clipEvents.Add(new ClipEvent { animator = animator, state = state, at = at, fire = fire });
		}

		private void Button(string name, GameObject target, Action handler)
		{
			// The indexer replaces an earlier entry of the same name.
			buttons[name] = new KeyValuePair<GameObject, Action>(target, handler);
		}

		/// <summary>
		/// A pulsing button: its script, an animator idle by default, and an image.
		/// </summary>
		private T Pressable<T>(string name, GameObject parent, string idleState) where T : Component, new()
		{
			GameObject go = Picture(name, parent);
			Animator animator = Animated(go, idleState);
			// Derives the appearance state from the idle one, e.g. 'Button Settings Idle' to
			// 'Button Settings Appearence'. 0.5 s after it starts, the scale returns to one and
			// idle replays from the start, which undoes a Hide shrink once Show plays the
			// appearance.
			Clip(animator, idleState.Replace("Idle", "Appearence"), 0.5f, () =>
			{
				go.transform.localScale = Vector3.one;
				animator.Play(idleState, 0, 0f);
			});
			go.AddComponent<Image>();
			return go.AddComponent<T>();
		}

		private BraBody Bra(string name)
		{
			BraBody bra = Add<BraBody>(name);
			// An inactive child picture. FlickerSprite reads the SpriteRenderer on this same
			// object, so both are put on it.
			GameObject highlight = Picture(name + "Highlight", bra.gameObject, false);
			highlight.AddComponent<SpriteRenderer>();
			bra.highlight = highlight.AddComponent<FlickerSprite>();
			return bra;
		}

		private Collider2D Trigger(string name, string tag)
		{
			Collider2D trigger = Add<Collider2D>(name);
			trigger.gameObject.tag = tag;
			// 'leftTrigger' is stored as 'left', the name the enter and exit lines use.
			triggers[name.Replace("Trigger", "")] = trigger;
			return trigger;
		}

		public Scene(Host host, bool virtualization)
		{
			m_host = host;
			// Made first, so Sound has its parent for every sound below.
			m_sounds = Make("sounds");
			// One click sound shared by all the Pressable buttons below.
			AudioSource click = Sound("click");

			GameObject camera = Make("mainCamera");
			camera.tag = "MainCamera";
			camera.AddComponent<Camera>().backgroundColor = new Color(0.13f, 0.11f, 0.2f);

			LeaderboardLoader loader = Add<LeaderboardLoader>("LeaderboardLoader");
			loader.leaderboardID = LeaderboardID;
			// Host's virtual line passes this in for scenes built after it.
			loader.virtualization = virtualization;
			loader.gotOvertakenSound = Add<AudioSource>("gotOvertakenSound", loader.gameObject);
			Add<SocialModule>("SocialModule");
			BannerManager banners = Add<BannerManager>("BannerManager");
			banners.banner = Make("banner", banners.gameObject, false);
			banners.message = Label("bannerMessage", banners.banner);

			player = Add<PlayerController>("screen");
			menu = Add<MenuManager>("MenuManager");
			player.menuManager = menu;
			// The whole screen is the tap target: the tap line calls player.OnTap.
			Button("screen", player.gameObject, player.OnTap);

			menu.playerController = player;
			// Two snapshots, Main and Muffled; the mixer's weights, once set, show after the music
			// in Screen.
			menu.mainLoopMixer = new AudioMixer();
			menu.mainLoopSnapshots = new AudioMixerSnapshot[] { new AudioMixerSnapshot("Main"), new AudioMixerSnapshot("Muffled") };
			menu.mainLoop = Sound("mainLoop");
			menu.mainLoop.clip = new AudioClip("mainLoop");
			menu.mainLoopNewRecord = new AudioClip("mainLoopNewRecord");
			menu.restartSound = Sound("restartSound");
			menu.number1AmongFriendsSound = Sound("number1AmongFriendsSound");
			menu.mainCamera = camera;

			menu.tutorialHint = Picture("tutorialHint");
			// The SpriteRenderer goes on before FlickerSprite, which blinks the renderer on its
			// own object.
			menu.tutorialHintSprite = menu.tutorialHint.AddComponent<SpriteRenderer>();
			menu.tutorialHintFlicker = menu.tutorialHint.AddComponent<FlickerSprite>();
			menu.tutorialHintHand = Add<SpriteRenderer>("tutorialHintHand", menu.tutorialHint);

			menu.mainMenu = Make("mainMenu");
			// Only the main menu starts active; the game-over and gameplay menus wait inactive.
			menu.gameOverMenu = Make("gameOverMenu", null, false);
			menu.gameplayMenu = Make("gameplayMenu", null, false);

			GameObject score = Make("score");
			menu.scoreTextAnimator = Animated(score, "Current Score Idle");
			menu.scoreText = Mesh("scoreText", score);
			menu.scoreTextRed = Mesh("scoreTextRed", score);

			GameObject logo = Picture("logo", menu.mainMenu);
			menu.logoAnimator = Animated(logo, "Logo Appearence");
			// One second after the logo's appearance state starts, OnLogoAppeared runs.
			Clip(menu.logoAnimator, "Logo Appearence", 1f, () => menu.OnLogoAppeared());

			settingsButton = Pressable<SettingsButton>("settings", menu.mainMenu, "Button Settings Idle");
			settingsButton.clickSound = click;
			menu.settingsButton = settingsButton;
			Button("settings", settingsButton.gameObject, settingsButton.OnClick);
			// reset has no text or picture, so Screen never names it, yet it can be pressed while
			// the main menu is active.
			Button("reset", Make("reset", menu.mainMenu), menu.ResetSavedata);

			soundButton = Pressable<SoundButton>("sound", menu.mainMenu, "Button Sound Idle");
			soundButton.menuManager = menu;
			soundButton.clickSound = click;
			menu.soundButton = soundButton;
			Button("sound", soundButton.gameObject, soundButton.OnClick);

			noAdsButton = Pressable<NoAdsButton>("noAds", menu.mainMenu, "Button NoAds Idle");
			noAdsButton.menuManager = menu;
			noAdsButton.clickSound = click;
			menu.noAdsButton = noAdsButton;
			Button("noAds", noAdsButton.gameObject, noAdsButton.OnClick);
			menu.noAdsLabel = Mesh("noAdsLabel", menu.mainMenu, "NO ADS").gameObject;
			Button("noAdsLabel", menu.noAdsLabel, menu.GoToNoAdsMenu);

			GameObject quote = Make("quote", menu.mainMenu);
			menu.quoteAnimator = Animated(quote, "Appearence");
			menu.quote1 = Label("Quote", quote, "\"Money can't buy happiness.\"");
			menu.quote2 = Label("Author", quote, "- but it can bounce");

			menu.tapToStart = Mesh("tapToStart", menu.mainMenu, "TAP TO START", false).gameObject;
			menu.overlay = Add<RawImage>("overlay");
			menu.overlay.gameObject.SetActive(false);
			// Added by hand, since Add and not Picture made it.
			pictures.Add(menu.overlay.gameObject);
			menu.fakeAdBanner = Make("fakeAdBanner", null, false);

			GameObject opponent = Make("opponentLabel", menu.gameplayMenu);
			// The Animator comes before OpponentLabel, whose Awake looks it up with GetComponent.
			Animated(opponent, "Opponent Label Appearence");
			menu.opponentLabel = opponent.AddComponent<OpponentLabel>();
			menu.opponentLabel.menuManager = menu;
			menu.opponentLabel.progressLabel = Label("progress", opponent);
			menu.nextOpponentLabel = Label("nextOpponentLabel", opponent);

			menu.goBestScore = Mesh("goBestScore", null);
			// Flicker blinks this object's TextMesh; it starts disabled, so the best score stays
			// steady until a script enables it.
			menu.goBestScore.gameObject.AddComponent<Flicker>().enabled = false;
			// share and twitter are pictures with no handler, so pressing them answers that they
			// are not here.
			menu.goShareButton = Picture("share", menu.gameOverMenu);
			menu.goTwitterButton = Picture("twitter", menu.gameOverMenu);
			menu.goPlayButton = Make("play", menu.gameOverMenu);
			Button("play", menu.goPlayButton, menu.OnRestartPlayClicked);
			menu.goTapToRestart = Mesh("goTapToRestart", menu.gameOverMenu, "TAP TO RESTART").gameObject;

			gameCenterButton = Pressable<GameCenterButton>("gameCenter", menu.gameOverMenu, "Button Share Idle");
			gameCenterButton.menuManager = menu;
			gameCenterButton.clickSound = click;
			Button("gameCenter", gameCenterButton.gameObject, gameCenterButton.OnClick);

			GameObject lb = Make("bars", menu.gameOverMenu);
			bars = lb.AddComponent<LeaderboardButton>();
			menu.goLeaderboard = bars;
			Button("bars", lb, bars.ShowLeaderboard);
			bars.leaderboardID = LeaderboardID;
			bars.leaderboardAnimator = Animated(lb, "Overtake");
			// Off at start; Host drops any Overtake event that comes due while this animator is
			// disabled.
			bars.leaderboardAnimator.enabled = false;
			Clip(bars.leaderboardAnimator, "Overtake", 0.3f, () => bars.OnOvertakeUpdateScore());
			Clip(bars.leaderboardAnimator, "Overtake", 0.6f, () => bars.OnOvertakeFinished());
			bars.mask = (RectTransform)Make("mask", lb).transform;
			bars.minPlayerBarHeight = 20f;
			bars.playerBar = (RectTransform)Make("playerBar", lb).transform;
			bars.enemyBar = (RectTransform)Make("enemyBar", lb).transform;
			bars.unknownEnemyBar = (RectTransform)Make("unknownEnemyBar", lb).transform;
			Label("unknownEnemyScore", bars.unknownEnemyBar.gameObject, "?");
			bars.playerIcon = (RectTransform)Make("playerIcon", bars.playerBar.gameObject).transform;
			bars.finger = Picture("finger", lb, false);
			bars.deltaLabel = Label("deltaLabel", bars.playerBar.gameObject);
			bars.playerBarScore = Label("playerBarScore", bars.playerBar.gameObject);
			bars.playerBarFill = Add<RawImage>("playerBarFill", bars.playerBar.gameObject);
			bars.playerBarImage = bars.playerBar.gameObject.AddComponent<Image>();
			bars.enemyName = Label("enemyName", bars.enemyBar.gameObject);
			bars.enemyBarScore = Label("enemyBarScore", bars.enemyBar.gameObject);
			bars.enemyBarFill = Add<RawImage>("enemyBarFill", bars.enemyBar.gameObject);
			bars.enemyBarImage = bars.enemyBar.gameObject.AddComponent<Image>();
			bars.leaderboardConnected = Sound("leaderboardConnected");
			bars.overtakeSound = Sound("overtakeSound");

			// An inactive picture; its back, buy and restore buttons can't be pressed until it
			// shows.
			GameObject noAdsMenu = Picture("noAdsMenu", null, false);
			NoAdsMenu noAds = noAdsMenu.AddComponent<NoAdsMenu>();
			menu.noAdsMenu = noAdsMenu;
			Button("back", Mesh("back", noAdsMenu, "BACK").gameObject, menu.GoToMainMenuFromNoAds);
			// One purchase sound shared by buy and restore.
			AudioSource purchased = Sound("purchasedSound");
			buyButton = Pressable<NoAdsBuyButton>("buy", noAdsMenu, "Button NoAds Idle");
			buyButton.pressFX = Add<ParticleSystem>("pressFX", buyButton.gameObject);
			buyButton.noAdsMenu = noAds;
			buyButton.purchasedSound = purchased;
			buyButton.menuManager = menu;
			buyButton.clickSound = click;
			Button("buy", buyButton.gameObject, buyButton.OnClick);
			restoreButton = Pressable<RestoreButton>("restore", noAdsMenu, "Button NoAds Idle");
			restoreButton.noAdsMenu = noAds;
			restoreButton.purchasedSound = purchased;
			restoreButton.menuManager = menu;
			restoreButton.clickSound = click;
			Button("restore", restoreButton.gameObject, restoreButton.OnClick);

			GIFPreview gif = Add<GIFPreview>("gifPreview");
			// The GIF preview starts hidden, with all its parts inside it.
			gif.gameObject.SetActive(false);
			gif.image = Add<RawImage>("gifImage", gif.gameObject);
			gif.progressBarFull = Add<Image>("gifProgressBar", gif.gameObject);
			gif.progressBarAnim = gif.progressBarFull.gameObject.AddComponent<Animation>();
			gif.progressLabel = Label("gifProgress", gif.gameObject);
			gif.statusLabel = Label("gifStatus", gif.gameObject);
			gif.overlay = Add<RawImage>("gifOverlay", gif.gameObject);
			gif.closeButton = Add<UnityEngine.UI.Button>("gifClose", gif.gameObject);
			gif.gifPreviewClosedSound = Sound("gifPreviewClosedSound");
			gif.gifPreviewClosed = new AudioClip("gifPreviewClosed");
			gif.gifPreviewClosedSadness = new AudioClip("gifPreviewClosedSadness");

			roll = Add<MoneyRoll>("moneyRoll");
			// PlayerController makes this body dynamic on the tap that starts a game, and Screen
			// reads the rotation from it.
			roll.gameObject.AddComponent<Rigidbody2D>();
			roll.shakeLabelAnimation = roll.gameObject.AddComponent<Animation>();
			roll.playerController = player;
			player.moneyRoll = roll;
			roll.menuManager = menu;
			// The roll shares the menu's score animator and texts rather than having its own.
			roll.currentScoreAnimator = menu.scoreTextAnimator;
			roll.scoreText = menu.scoreText;
			roll.scoreTextRed = menu.scoreTextRed;
			roll.bestScoreText = Mesh("bestScoreText", null);
			roll.balanceLabel = Label("balanceLabel", null);
			// Stored on both the roll and Scene, so Host's break line reaches the same bodies.
			roll.leftBra = leftBra = Bra("leftBra");
			roll.rightBra = rightBra = Bra("rightBra");
			roll.plus1Labels = Add<LeanPool>("plus1Labels");
			// The pool's prefab is an inactive '+1' mesh.
			roll.plus1Labels.Prefab = Mesh("+1", null, "+1", false).gameObject;
			roll.gameOverSound = Sound("gameOverSound");
			roll.gameOverClips = new AudioClip[] { new AudioClip("gameOver1"), new AudioClip("gameOver2") };
			roll.newRecord = Sound("newRecord");
			roll.scoreIncreasedSFX = new AudioSource[] { Sound("coin1"), Sound("coin2"), Sound("coin3") };

			foreach (string side in new[] { "left", "right" })
			{
				// Each side's trigger gets its tag and a ScoreSensor with a landing effect inside
				// it.
				ScoreSensor sensor = Trigger(side + "Trigger", side == "left" ? "Left Score Trigger" : "Right Score Trigger").gameObject.AddComponent<ScoreSensor>();
				sensor.landedFX = Add<ParticleSystem>(side + "LandedFX", sensor.gameObject);
			}
			// The death trigger has only its tag, no sensor.
			Trigger("deathTrigger", "Death Trigger");
		}
	}
}
