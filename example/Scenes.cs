// Builds each scene in code, as its .unity file would: only the objects the scripts look up or
// hold in fields, wired as the scene wires them. Art and sound are blank placeholders with names.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class Scenes {

	public static void Register() {
		// Host.Load looks a scene up by this exact name, and registering a name again replaces its
		// builder.
		Host.Register("Home", Home);
		Host.Register("LevelSelection", LevelSelection);
		Host.Register("Results", Results);
		Host.Register("MyScores", MyScores);
		Host.Register("Rankings", Rankings);
		Host.Register("MyTORRALIO", MyTORRALIO);
		for (int n = 1; n <= 9; n++) {
			// A fresh copy on each pass is needed because C# keeps one n for the whole for loop,
			// so lambdas capturing n would all see 10 once the loop ends and build Level10.
			int level = n;
			Host.Register("Level" + level, () => Level(level));
		}
	}

	static void Home() {
		// With no parent, the object is a root of its own rather than a child of the canvas.
		Add<PlayerPrefsManager>("PlayerPrefs", null);
		GameObject canvas = Canvas();
		HomeManager home = Add<HomeManager>("Home", canvas);
		Btn("Play", canvas, home.PlaySelected);
		Btn("MyScores", canvas, home.ShowMyScores);
		Btn("Rankings", canvas, home.ShowRankings);
		Btn("MyTORRALIO", canvas, home.ShowMyTORRALIO);
	}

	static void LevelSelection() {
		GameObject canvas = Canvas();
		LevelSelectionManager manager = Add<LevelSelectionManager>("LevelSelection", canvas);
		// The FBManager shares the manager's object, and the Facebook button below reaches it
		// through its closure.
		FBManager fb = manager.gameObject.AddComponent<FBManager>();
		manager.levelButtons = new Button[9];
		for (int i = 0; i < 9; i++) {
			Button button = Btn("Level" + (i + 1), canvas, null);
			// button is declared inside the loop, so each listener hands the manager its own
			// button rather than the last one built.
			button.onClick.AddListener(() => manager.LevelSelected(button));
			Label("Label", button.gameObject, "");
			Image blocked = Add<Image>("Lock", button.gameObject);
			blocked.tag = "BlockedLevel";
			// Disabling the image leaves its object active, so GetComponentsInChildren still
			// returns it, since that skips only inactive objects.
			blocked.enabled = false;
			manager.levelButtons[i] = button;
		}
		manager.facebookButton = Btn("Facebook", canvas, () => fb.ShareOnFB(true));
		manager.fbUserLabel = Label("FbUser", canvas, "");
		Menu(canvas, manager.GoToHome);
	}

	static void Level(int n) {
		GameObject prefabs = new GameObject("Prefabs");
		// Host leaves out the children of an inactive holder both when stepping scripts and when
		// searching the scene. So the templates built under it never run and never match
		// FindWithTag, while copies made by Instantiate become active roots.
		prefabs.SetActive(false);
		GameObject canvas = Canvas();

		TetrisGrid grid = Add<TetrisGrid>("Grid", canvas);
		grid.tag = "TetrisGrid";
		// The speed step grows by 0.03 a level: Level1 gives 0, Level4 gives 0.09 and Level9 gives
		// 0.24.
		grid.velocityIncrement = 0.03f * (n - 1);
		grid.canvasUI = canvas;
		grid.moveSound = Clip("move");
		grid.flash = Add<Image>("Flash", prefabs).gameObject;
		grid.flash.AddComponent<SpriteAlphaValueUpdater>();
		grid.goodOverlay = Overlay("Good", prefabs);
		grid.excellentOverlay = Overlay("Excellent", prefabs);

		ScoreManager score = Add<ScoreManager>("Score", canvas);
		score.gameObject.AddComponent<Text>();
		score.levelNum = n;
		// The target climbs 500 a level: Level1 needs 1000, Level5 needs 3000 and Level9 needs
		// 5000.
		score.scoreToAchieve = 1000 + 500 * (n - 1);

		Timer timer = Add<Timer>("Timer", canvas);
		timer.gameObject.AddComponent<Text>();
		// At Host.FrameTime of 0.02 s, 180 seconds is 9000 frames.
		timer.remainingSeconds = 180;
		timer.bonusClip = Clip("bonus");
		// While disabled, the timer gets no Start or Update from Host until something enables it.
		timer.enabled = false;

		Spawner spawner = Add<Spawner>("Spawner", canvas);
		// Shapes are measured in blocks, width by height: Car 1x2, Van 1x3 and Truck 2x2, and the
		// obstacles are Crate 1x1 and Barrier 2x1.
		spawner.groups = new[] { Vehicle("Car", 1, 2, prefabs), Vehicle("Van", 1, 3, prefabs), Vehicle("Truck", 2, 2, prefabs) };
		spawner.obstacles = new[] { Blocks<Obstacle>("Crate", 1, 1, prefabs).gameObject, Blocks<Obstacle>("Barrier", 2, 1, prefabs).gameObject };
		spawner.grid = grid;
		// The cast holds because every GameObject is given a RectTransform as its transform.
		spawner.nextUIPanel = (RectTransform)new GameObject("Next").transform;
		spawner.nextUIPanel.SetParent(canvas.transform, false);
		spawner.canShowNextGroup = true;

		CoinSpawner coins = Add<CoinSpawner>("CoinSpawner", canvas);
		// Like the timer, the coin spawner starts disabled.
		coins.enabled = false;
		Coin coin = Add<Coin>("Coin", prefabs);
		coin.coinSound = Clip("coin");
		GameObject sprite = Add<Image>("Sprite", coin.gameObject).gameObject;
		// The Coin tag goes on the child sprite, not on the object holding the Coin script.
		sprite.tag = "Coin";
		// Anchored at 39,39, the sprite sits at the centre of one 78-unit cell, just as a 1x1
		// block would.
		sprite.AddComponent<SpriteAlphaValueUpdater>();
		((RectTransform)sprite.transform).anchoredPosition = new Vector2(39, 39);
		coins.coin = coin.gameObject;

		Gate gate = Add<Gate>("Gate", canvas);
		gate.gateLeft = Add<Image>("GateLeft", gate.gameObject).gameObject;
		gate.gateRight = Add<Image>("GateRight", gate.gameObject).gameObject;
		gate.gateOpenEffect = Clip("gate_open");
		gate.gateCloseEffect = Clip("gate_close");

		Add<StartPanelHandler>("StartPanel", canvas).gameObject.AddComponent<RectTransformUpdater>();
		Add<AudioSource>("Soundtrack", canvas).tag = "Soundtrack";

		// Btn adds no listener for Left and Right, and all four buttons are handed to the pause
		// handler as buttonToDisable.
		Button[] controls = { Btn("Rotate", canvas, grid.RotateTapped), Btn("Down", canvas, grid.GoDownFast), Btn("Left", canvas, null), Btn("Right", canvas, null) };
		PauseHandler pause = Add<PauseHandler>("Pause", canvas);
		pause.buttonToDisable = controls;
		pause.timer = timer;
		pause.grid = grid;
		// The Pause object is itself the button, and it is wired to its own handler's Pause.
		pause.gameObject.AddComponent<Button>().onClick.AddListener(pause.Pause);
		PauseMenu pauseMenu = Add<PauseMenu>("PauseMenu", canvas);
		// The updater sits beside the menu, which starts at anchored y 1600.
		pauseMenu.gameObject.AddComponent<RectTransformUpdater>();
		((RectTransform)pauseMenu.transform).anchoredPosition = new Vector2(0, 1600);
		Btn("Resume", pauseMenu.gameObject, pauseMenu.Resume);
		Btn("Retry", pauseMenu.gameObject, pauseMenu.Retry);
		Btn("Exit", pauseMenu.gameObject, pauseMenu.Exit);

		CountdownHandler countdown = Add<CountdownHandler>("Countdown", canvas);
		// The sprites are listed in the order 3, 2, 1.
		countdown.countdownImages = new[] { new Sprite { name = "3" }, new Sprite { name = "2" }, new Sprite { name = "1" } };
		countdown.gameObject.AddComponent<Image>();
		countdown.gameObject.AddComponent<SpriteAlphaValueUpdater>();
		countdown.gameObject.AddComponent<GraphicIgnoreRaycast>();

		// Only Level1 gets the tutorial, with three texts and an empty Text child.
		if (n == 1) {
			TutorialHandler tutorial = Add<TutorialHandler>("Tutorial", canvas);
			tutorial.textsToShow = new[] { "Move: hold the arrows", "Rotate: tap the round arrow", "Park: tap the down arrow" };
			tutorial.gameObject.AddComponent<RectTransformUpdater>();
			tutorial.gameObject.AddComponent<GraphicIgnoreRaycast>();
			Label("Text", tutorial.gameObject, "");
		}
	}

	static void Results() {
		GameObject canvas = Canvas();
		ResultsManager results = Add<ResultsManager>("Results", canvas);
		FBManager fb = results.gameObject.AddComponent<FBManager>();
		// Sliding objects carry a RectTransformUpdater, and the score panel holds the title and
		// score labels.
		results.scorePanel = Sliding("ScorePanel", canvas);
		results.title = Label("Title", results.scorePanel, "");
		results.scoreTitle = Label("Score", results.scorePanel, "");
		results.retryButton = Sliding("Retry", canvas);
		// The Button goes on the sliding object itself, so clicking Retry presses the whole panel.
		results.retryButton.AddComponent<Button>().onClick.AddListener(results.PlayAgain);
		// Several objects here are named Title. Player's Find takes the first active match depth
		// first, so a command naming Title reaches ScorePanel/Title while that panel is active.
		results.retryTitle = Label("Title", results.retryButton, "");
		results.nextButton = Sliding("Next", canvas);
		results.nextButton.AddComponent<Button>().onClick.AddListener(results.NextButtonPressed);
		results.nextTitle = Label("Title", results.nextButton, "");
		Btn("Share", canvas, () => fb.ShareOnFB(false));
	}

	static void MyScores() {
		GameObject canvas = Canvas();
		MyScoresManager manager = Add<MyScoresManager>("MyScores", canvas);
		manager.levelCells = new GameObject[9];
		for (int i = 1; i <= 9; i++) {
			// A copy of i is taken for the closure, for the same reason as in Register.
			int level = i;
			GameObject cell = Add<Image>("Cell" + level, canvas).gameObject;
			Label("Points", cell, "");
			Label("Play", Btn("Play" + level, cell, () => manager.PlayLevel(level)).gameObject, "PLAY");
			Add<Image>("Lock", cell).enabled = false;
			// Cells are stored at level - 1, so Cell1 is levelCells[0].
			manager.levelCells[level - 1] = cell;
		}
		manager.blockedCellBg = new Sprite { name = "blocked_cell" };
		manager.totalPointsLabel = Label("TotalPoints", canvas, "");
		Btn("RankingsButton", canvas, manager.ShowRankings);
		Menu(canvas, manager.GoToHome);
	}

	static void Rankings() {
		GameObject canvas = Canvas();
		RankingManager manager = Add<RankingManager>("Rankings", canvas);
		FBManager fb = manager.gameObject.AddComponent<FBManager>();
		GameObject panel = Sliding("RankPanel", canvas);
		manager.rankPanel = (RectTransform)panel.transform;
		// The panel starts at anchored x 1100, as does the Facebook button below.
		manager.rankPanel.anchoredPosition = new Vector2(1100, 0);
		manager.cells = new GameObject[10];
		for (int i = 0; i < 10; i++) {
			// There are ten rows, Row1 to Row10, each a bare object holding a Name and a Score
			// label.
			manager.cells[i] = new GameObject("Row" + (i + 1));
			manager.cells[i].transform.SetParent(panel.transform, false);
			Label("Name", manager.cells[i], "");
			Label("Score", manager.cells[i], "");
		}
		Button share = Btn("Facebook", canvas, () => fb.ShareOnFB(true));
		share.gameObject.AddComponent<RectTransformUpdater>();
		manager.fbButton = (RectTransform)share.transform;
		manager.fbButton.anchoredPosition = new Vector2(1100, 0);
		manager.loadingLabel = Label("Loading", canvas, "Loading...");
		manager.loadingLabel.gameObject.AddComponent<SpriteAlphaValueUpdater>();
		manager.totalPointsLabel = Label("TotalPoints", canvas, "");
		Menu(canvas, manager.GoToHome);
	}

	static void MyTORRALIO() {
		GameObject canvas = Canvas();
		MyTORRALIOManager manager = Add<MyTORRALIOManager>("MyTORRALIO", canvas);
		Btn("Go", canvas, manager.GoToMyTORRALIO);
		Menu(canvas, manager.GoToHome);
	}

	// The sliding menu, hidden above the screen until the scene's HomeButton shows it.
	static void Menu(GameObject canvas, UnityAction showMenu) {
		MenuPanel menu = Add<MenuPanel>("Menu", canvas);
		menu.gameObject.AddComponent<RectTransformUpdater>();
		((RectTransform)menu.transform).anchoredPosition = new Vector2(0, 340);
		Btn("GoHome", menu.gameObject, menu.GoHome);
		Btn("GoLevels", menu.gameObject, menu.GoLevels);
		Btn("GoScores", menu.gameObject, menu.GoScores);
		Btn("GoRankings", menu.gameObject, menu.GoRankings);
		Btn("HideMenu", menu.gameObject, menu.HideMenu);
		// HomeButton sits on the canvas, outside the menu, and runs the scene manager's action
		// rather than a MenuPanel method.
		Btn("HomeButton", canvas, showMenu);
	}

	/// <summary>
	/// Each builder makes a fresh root named Canvas.
	/// </summary>
	static GameObject Canvas() {
		return new GameObject("Canvas");
	}

	/// <summary>
	/// Creates a named object holding one component of type T beside its transform. With a null
	/// parent the object stays a root; otherwise SetParent moves it from Host's roots to the
	/// parent. The new() constraint is what AddComponent&lt;T&gt; requires.
	/// </summary>
	static T Add<T>(string name, GameObject parent) where T : Component, new() {
		GameObject go = new GameObject(name);
		if (parent != null) {
			go.transform.SetParent(parent.transform, false);
		}
		return go.AddComponent<T>();
	}

	static Text Label(string name, GameObject parent, string text) {
		Text label = Add<Text>(name, parent);
		label.text = text;
		return label;
	}

	static Button Btn(string name, GameObject parent, UnityAction onClick) {
		Button button = Add<Button>(name, parent);
		// A null action leaves the button with no listener, for scenes that wire the click
		// themselves, as LevelSelection does.
		if (onClick != null) {
			button.onClick.AddListener(onClick);
		}
		return button;
	}

	static GameObject Sliding(string name, GameObject parent) {
		// Returns the object whose only script is a RectTransformUpdater, used for the panels and
		// buttons built on it.
		return Add<RectTransformUpdater>(name, parent).gameObject;
	}

	static AudioClip Clip(string name) {
		return new AudioClip { name = name };
	}

	/// <summary>
	/// Built under the prefabs holder, the overlay stays inactive until it is copied.
	/// </summary>
	static GameObject Overlay(string name, GameObject prefabs) {
		TextOveralyAnimator overlay = Add<TextOveralyAnimator>(name, prefabs);
		overlay.bonusEffect = Clip("bonus");
		overlay.gameObject.AddComponent<Image>();
		overlay.gameObject.AddComponent<SpriteAlphaValueUpdater>();
		overlay.gameObject.AddComponent<RectTransformUpdater>();
		return overlay.gameObject;
	}

	static GameObject Vehicle(string name, int width, int height, GameObject prefabs) {
		// The size is given to Group twice: as its width and height fields, and as the blocks that
		// Blocks lays out.
		Group group = Blocks<Group>(name, width, height, prefabs);
		group.width = width;
		group.height = height;
		group.stopEffect = Clip("stop");
		return group.gameObject;
	}

	// A shape of width x height blocks tagged Block, each at the centre of its 78-unit cell.
	static T Blocks<T>(string name, int width, int height, GameObject prefabs) where T : Component, new() {
		T shape = Add<T>(name, prefabs);
		// For example, Van 1x3 gives blocks at (39,39), (39,117) and (39,195), and Truck 2x2 adds
		// a second column at x 117.
		for (int x = 0; x < width; x++) {
			for (int y = 0; y < height; y++) {
				GameObject block = Add<Image>("Block", shape.gameObject).gameObject;
				block.tag = "Block";
				((RectTransform)block.transform).anchoredPosition = new Vector2(39 + 78 * x, 39 + 78 * y);
			}
		}
		return shape;
	}
}
