/*
 * Runs the game's menus and player profiles as a state machine built from Rx join plans. Each plan
 * pairs a GameState emitted on _gameStates with a button name from the merged window streams and
 * returns the next state. The master subscription stores that state in _currentState and feeds it
 * back into _gameStates. Navigation uses two parallel stacks: GUI drawing actions that OnGUI
 * reads, and the states that Pop returns to. Profiles load from up to five save slots. The first
 * posted username, or "Disconnected" after seven seconds, selects or creates the active profile
 * and emits PreGame to start the machine.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using UnityEngine;
using Random = UnityEngine.Random;

using System.Reactive.Joins;

public class GameManager : MonoBehaviourStaticObject<GameManager>
{

    /// <summary>
    /// Each of the five slots owns two save keys, slot*2 and slot*2+1, so SaveIndex values run from
    /// 0 to 9.
    /// </summary>
    private const int MaxSaves = 5;


    /// <summary>
    /// These labels also serve as button IDs: the plans below switch on the same constants, so
    /// changing a label's text changes which case it matches.
    /// </summary>
    public const string ChangeUser = "If this is not you, click here.";

    public const string NewPlayerHeader = "NEW PLAYER";
    public const string NewPlayerText = "Please enter your name:";

    public const string RenamePlayerHeader = "RENAME PLAYER";
    public const string RenamePlayerText = "Please enter your new name";


	// draw it on buttons
    
    public const string Play = "Play";
    public const string ContinueAdventure = "Continue Adventure";
    public const string Survival = "Survival";
    public const string Options = "Options";
    public const string Help = "Help";
    public const string Quit = "Quit";

    public const string Delete = "Delete";
    public const string Rename = "Rename";

    public const string NewPlayer = "(Create New Player)";

    public const string Ok = "OK";
    public const string Cancel = "Cancel";

    public const string Yes = "Yes";
    public const string No = "No";

    public const string Pause = "Pause";
    public const string Menu = "Menu";

    public const string Shuffle = "Shuffle";
    public const string Hint = "Hint";

    public const string Music = "Music";
    public const string SoundFx = "Sound FX";
    public const string FullScreen = "Full Screen";

    public const string MainMenu = "Main Menu";
    public const string BackToGame = "Back to Game";

	// draw it on text fields (labels)
    public const string ChangeUsernameBox = "Change User: Lorem ipsum dolor sit amet, consectetur elit. Phasellus a ligula sit amet nulla varius viverra.";
    public const string PopupMessage001 = "Popup I: Lorem ipsum dolor sit amet, consectetur adipiscing elit. Phasellus a ligula sit amet nulla varius viverra.";
    public const string NewGamePopup = "Are you sure you want to restart the game?";
    /// <summary>
    /// The {0} is filled with the manager window's selected name through Fmt when the delete popup
    /// is pushed.
    /// </summary>
    public const string DeleteUserMessage = "Are You sure to delete user {0}";


	// CODE BEGINS
    public static readonly SerialDisposable NewGameSubscription = new SerialDisposable();
    public static IObservable<string> Username { get { return _username.AsObservable(); } }
    /// <summary>
    /// Carries PlayGame buttons that plan_play doesn't handle itself, paired with the state they
    /// arrived in.
    /// </summary>
    public static IObservable<Tuple<GameState, string>> Commands { get { return _outerCommands.AsObservable(); } }

    private static readonly IEnumerable<int> _saveRange = Enumerable.Range(0, MaxSaves);
    private static readonly List<PlayerState> _players;

    /// <summary>
    /// Returns -1 when all slots are taken, otherwise the lowest slot number whose index isn't used
    /// by any player. SaveIndex / 2 maps either key back to its slot: with SaveIndex values 0 and 3
    /// (slots 0 and 1), the result is 2.
    /// </summary>
    private static int FreeSlot
    {
        get
        {
            if (_players.Count >= MaxSaves) return -1;
            return _saveRange.Except(_players.Select(x => x.SaveIndex / 2)).First();
        }
    }

    /// <summary>
    /// Null when there are no profiles or when _activePlayerIndex is negative, as it is right after
    /// LoadAllSavegames.
    /// </summary>
    public static PlayerState Player
    {
        get { return _players.Count > 0 && _activePlayerIndex >= 0 ? _players[_activePlayerIndex] : null; }
    }

    public static bool Paused { get; private set; }

    /// <summary>
    /// Records _currentState next to the new layer. Plans call this before returning their new
    /// state, while _currentState still holds the state being left, so a later Pop returns there.
    /// For example, Options from Welcome pushes Welcome.
    /// </summary>
    private static void Push(Action guiLayer)
    {
        _guiStack.Push(guiLayer);
        _stateStack.Push(_currentState);
    }

    /// <summary>
    /// Drops the top layer and returns the state saved with it; plans return this value to go back
    /// to where the layer was opened.
    /// </summary>
    private static GameState Pop()
    {
        _guiStack.Pop();
        return _stateStack.Pop();
    }

    private static void ClearUIStacks()
    {
        _guiStack.Clear();
        _stateStack.Clear();
    }

    public static void PostUsername(string username)
    {
        _username.OnNext(username);
    }

    public static void Kaching(double amount)
    {
        _kaching.OnNext(amount);
    }

    public static void PostButton(string button)
    {
        _outerButtons.OnNext(button);
    }

    /// <summary>
    /// Each call builds a separate filtered stream, so each plan gets its own source for its state.
    /// </summary>
    private static IObservable<GameState> StateStream(GameState state)
    {
        return _gameStates.Where(st => state == st);
    }

    private static int _activePlayerIndex;
    /// <summary>
    /// Set only by the master subscription, after a plan has returned; Push reads it.
    /// </summary>
    private static GameState _currentState;

    private static readonly ISubject<GameState> _gameStates;

    private static readonly ISubject<string> _outerButtons;

    private static readonly ISubject<Tuple<GameState, string>> _outerCommands;

    private static readonly ISubject<double> _kaching;

    private static readonly ISubject<string> _username;

    /// <summary>
    /// OnGUI draws only the top entry; _stateStack is pushed and popped in step with it.
    /// </summary>
    private static readonly Stack<Action> _guiStack;
    private static readonly Stack<GameState> _stateStack;


    /// <summary>
    /// One stream of button names from every window's Buttons property plus PostButton, which is
    /// throttled to a 50 ms window; every plan except PreGame joins against it.
    /// </summary>
    private IObservable<string> _buttons;

    private void GamePause()
    {
        Paused = true;
    }

    private void GameUnpause()
    {
        Paused = false;
    }

    static GameManager()
    {
        _players = new List<PlayerState>();
        _gameStates = new Subject<GameState>();
        _outerButtons = new Subject<string>();
        _kaching = new Subject<double>();
        _username = new Subject<string>();
		_outerCommands = new Subject<Tuple<GameState, string>>();
        _guiStack = new Stack<Action>();
        _stateStack = new Stack<GameState>();
    }

    private CompositeDisposable _subscriptions;


    private InGameGui _inGameGui;

    private InputPopupWindow _inputPopup;
    private OptionsWindow _optionsWindow;
    private PlayerManagerWindow _managerWindow;
    private PopupWindow _popupWindow;
    public GUISkin skin;
    public AudioSource kaching;

    /// <summary>
    /// Disposes the kaching, state-machine and username subscriptions together.
    /// </summary>
    private void OnApplicationQuit()
    {
        _subscriptions.Dispose();
    }

    private void Awake()
    {
        this.EnsureSingleton();
    }
    
    /// <summary>
    /// Order matters here: _subscriptions must exist before the first Add, and the windows before
    /// _buttons merges their streams. Saves load before the username subscription, whose handler
    /// searches _players.
    /// </summary>
    public override void Init()
    {
        this.Trace("GameManager");

		_subscriptions = new CompositeDisposable();

	// INIT SINGLETONS AND KONGREGATE STUFF
		RxHost.Init();
		Kongregate.Init();
		Kongregate.Instance.InitApi();

		// The amount passed to Kaching is ignored; calls pass through a one-second UnityThrottle
		// before the kaching AudioSource plays.
		_subscriptions.Add(
				_kaching
							.UnityThrottle(1.Sec())
							.Subscribe(
									d => {
											kaching.Play();
											}
									)
						   );

		// BUTTON DECLARATION STOPS HERE
		_inputPopup = new InputPopupWindow();
		_optionsWindow = new OptionsWindow();
		_popupWindow = new PopupWindow();
		_managerWindow = new PlayerManagerWindow();
		_inGameGui = new InGameGui();

	// BUTTON SELECTION BEGINS
		_buttons = (
					 _inputPopup.GetPropertyValues(x => x.Buttons)
					.Merge(_optionsWindow.GetPropertyValues(x => x.Buttons))
					.Merge(_popupWindow.GetPropertyValues(x => x.Buttons))
					.Merge(_managerWindow.GetPropertyValues(x => x.Buttons))
					.Merge(_inGameGui.GetPropertyValues(x => x.Buttons))
					.Merge(_outerButtons.UnityThrottle(TimeSpan.FromMilliseconds(50)))
				   );
	// BUTTTON SELECTION ENDS

		_optionsWindow.SoundFx = 0.7f;
		_optionsWindow.Music = 0.5f;
		_optionsWindow.FullScreen = false;

	// SIMPLIFIED STATE MACHINE

	// PreGame STATE PLAN
		Plan<GameState> plan_pregame = StateStream(GameState.PreGame).Then(_ => {
					   // PreGame joins no button, so it runs as soon as PreGame is emitted, as
					   // long as a named profile is active.
					   if (Player != null && Player.Nickname.NotNullOrEmpty())
					   {
							// An empty layer makes OnGUI draw nothing over the scene, while the
							// state stack still gets an entry for the Pop done when Play is
							// pressed.
							Push(() => { });


							// Every object tagged "ach" with an Achievement component is refreshed
							// for the now-active profile.
							var gos = GameObject.FindGameObjectsWithTag("ach");
							if (gos != null && gos.Length > 0)
							{
								 foreach (var g in gos)
								 {
									var ach = g.GetComponent<Achievement>();
									if (ach != null) ach.Refresh();
								 }
							}
						   
							RefreshNewGameButton();
							return GameState.Welcome;
					 }

					 // it might not be necessary but I added this just in case
					 // if we end up in this state without a player we are RIGHT where we need to be
					 Debug.LogError("Problem with username");
					 return GameState.PreGame;
				 });

	// NamePlayer state PLAN
		Plan<GameState> plan_name = StateStream(GameState.NamePlayer)
					.And(_buttons)
					.Then((st, bt) =>
						   {
							   // A successful Ok clears both stacks, since PreGame pushes its own
							   // fresh layer.
							   switch (bt)
							   {
								   case Ok:
									   if (_inputPopup.Username.NotNullOrEmpty())
									   {
										   CreateNewPlayer(_inputPopup.Username.Trim());
										   ClearUIStacks();
										   return GameState.PreGame; // show background
									   }
									   return st; // empty username is not allowed

								   case Cancel:
									   // Cancel can leave only when an active named profile exists
									   // to return to; otherwise the box is emptied and the prompt
									   // stays.
									   if (Player != null && Player.Nickname.NotNullOrEmpty()) return Pop();
									   _inputPopup.Username = string.Empty;
									   return st; // stay in state - username impossible without exit game

								   default:
									   return st.Trace(bt);
							   }
						   }
					);

	// Welcome State PLAN
		Plan<GameState> plan_welcome = StateStream(GameState.Welcome)
					.And(_buttons)
					.Then((st, bt) =>
						   {
							   switch (bt)
							   {
								   // Syncs the manager's selection to the active profile before
								   // listing names.
								   case ChangeUser:
									   _managerWindow.Index = _activePlayerIndex;
									   UpdatePlayersList();
									   Push(() => _managerWindow.OnGUI());
									   return GameState.ManagePlayers;
								   case Play:
									   // Pops the PreGame placeholder so the in-game GUI replaces
									   // it rather than stacking above it.
									   Pop();
									   Push(()=>_inGameGui.OnGUI());
									   // A profile whose grid was already shown resumes in the
									   // "endround" scene; otherwise the "level" scene loads.
									   Application.LoadLevel(Player.GridWasShowed ? "endround" : "level");
									   return GameState.PlayGame;
								   case Options:
									  Push(() => _optionsWindow.OnGUI());
									  return GameState.Options;
								   case Help:
									   Push(()=>_popupWindow.OnGUI(Help));
									   return GameState.Help;
								   case Quit:
									    Push(()=>_popupWindow.OnGUI(Quit));
									    return GameState.Quit;
								   case "NewGame" :
									    Push(()=>_popupWindow.OnGUI("NewGame"));
									    // The new-game confirmation reuses the Quit state, so its
									    // OK in plan_quit starts a new game instead of
									    // quitting.
									    return GameState.Quit;
								   default:
									   return st.Trace(bt);
							   }
						   }
					);
	// ManagerPlayers State PLAN
		Plan<GameState> plan_players = StateStream(GameState.ManagePlayers)
					.And(_buttons)
					.Then((st, bt) =>
						   {
							   switch (bt)
							   {
								   // Emptied first so a name typed earlier doesn't reappear in the
								   // new-player box.
								   case NewPlayer:
									   _inputPopup.Username = string.Empty;
									   Push(()=>_inputPopup.OnGUI(NewPlayerHeader, NewPlayerText));
									   return GameState.NamePlayer;

								   case Rename:
									   // The rename box starts with the selected player's current
									   // name.
									   _inputPopup.Preselect(_managerWindow.Username);
									  Push(()=>_inputPopup.OnGUI(RenamePlayerHeader, RenamePlayerText)) ;
									   return GameState.RenamePlayer;

								   case Delete:
									  	Push(()=>_popupWindow.OnGUI(DeleteUserMessage.Fmt(_managerWindow.Username)));
										return GameState.DeletePlayerPopup;

								   // Only Ok changes the active profile; Cancel leaves the
								   // previous selection active.
								   case Ok:
										_activePlayerIndex = _managerWindow.Index;
									   return Pop();

								   case Cancel:
									   return Pop();

								   default:
									   return st.Trace(bt);
							   }
						   }
					);
	// RenamePlayer State PLAN
		Plan<GameState> plan_rename_player = StateStream(GameState.RenamePlayer)
					.And(_buttons)
					.Then((st, bt) =>
						   {
							   switch (bt)
							   {
								   case Ok:
									   // Blank input keeps the rename box open; valid input is
									   // trimmed, saved and shown in the refreshed list before
									   // popping back.
									   if (_inputPopup.Username.NotNullOrEmpty())
									   {
										   var newName = _inputPopup.Username.Trim();
										   RenamePlayer(newName);
										   UpdatePlayersList();
										   return Pop();
									   }
									   return st;
								   case Cancel:
									   return Pop();

								   default:
									   return st.Trace(bt);
							   }
						   }
					);

		// GameState.DeletePlayerPopup
		Plan<GameState> plan_player_delete = StateStream(GameState.DeletePlayerPopup)
					.And(_buttons)
					.Then((st, bt) =>
						   {
							   switch (bt)
							   {
								   case Ok:
									   // Removes the profile selected in the manager window and
									   // both of its save keys.
									   DeleteSelectedSlot();
									   UpdatePlayersList();
									   // Deleting the last profile can't return to a manager list
									   // that is now empty, so the new-player prompt comes up on
									   // empty stacks.
									   if (_players.Count == 0)
									   {
										   ClearUIStacks();
										   _inputPopup.Username = string.Empty;
										   Push(()=>_inputPopup.OnGUI(NewPlayerHeader, NewPlayerText));
										   return GameState.NamePlayer;
									   }
									   return Pop();

								   case Cancel:
									   return Pop();

								   default:
									   return st.Trace(bt);
							   }
						   }
					);

		// States handled by plan_popups; Quit isn't here because plan_quit handles its own Ok.
		GameState[] popups = new[] {GameState.Options, GameState.Pause, GameState.Credits, GameState.Help};

		Plan<GameState> plan_play = StateStream(GameState.PlayGame)
					.And(_buttons)
					.Then((st, bt) =>
						   {
							   switch (bt)
							   {
								   case Pause:
									   GamePause();
									   Push(()=>_popupWindow.OnGUI("Game paused ..."));
									   return GameState.Pause;

								   case Menu:
									   GamePause();
									   Push(()=>_optionsWindow.OnGUI());
									   return GameState.Options;

								   // Matches the literal "MainMenu", which differs from the
								   // MainMenu constant's text handled in plan_popups.
								   case "MainMenu":
									   Pop();
									   Application.LoadLevel("menu");
									   return GameState.PreGame;
								   default:          // for game
									   // Unhandled buttons go to Commands for game code and leave
									   // the state unchanged.
									   _outerCommands.OnNext(Tuple.Create(st, bt));
									   return st.Trace(bt);
							   }
						   }
					);

		// when popups are visible
		Plan<GameState> plan_quit = StateStream(GameState.Quit)
					.And(_buttons)
					.Then((st, bt) =>
						   {
							   switch (bt)
							   {
								   case Ok:
									   // Resets the active player's game and re-checks the label
									   // visibility; both the Quit and NewGame popups lead here.
									   Player.NewGame();
									   RefreshNewGameButton();
									   return Pop();
								   case Cancel:
									   return Pop();
								   default:
									   return st.Trace(bt);
							   }
						   }
					);
		// Options, Pause, Credits and Help share one plan. Every way out unpauses; MainMenu also
		// clears the stacks, because PreGame pushes a fresh layer.
		var plan_popups = _gameStates.Where(st => popups.Contains(st)).And(_buttons)
					.Then((st, bt) =>
						   {
							   switch (bt)
							   {
								   case MainMenu:
									   GameUnpause();
									   ClearUIStacks();
									   Application.LoadLevel("menu");
									   return GameState.PreGame;
								   case BackToGame:
									  GameUnpause();
									   return Pop();
								   case Ok:
									   GameUnpause();
									   return Pop();
								   case Cancel:
									   GameUnpause();
									   return Pop();
								   default:
									   return st.Trace(bt);
							   }
						   }
					);

		// a master stream, that runs and runs in an infinite loop controlled by the state machine
		var statestream = Observable.When(
								plan_pregame,
								plan_name,
								plan_rename_player,
								plan_welcome,
								plan_players,
								plan_player_delete,
								plan_popups,
								plan_play,
								plan_quit
									 );

		// Emitting the returned state on _gameStates is what arms the next plan, so the machine
		// advances one step per plan result.
		_subscriptions.Add(
				statestream.Subscribe(
								st =>
									{
										_currentState = st;
										_gameStates.OnNext(st);
									}
									  )
						   );


		// This should go as a first call prior to UI kicks in
		LoadAllSavegames();


	// KONGREGATE BEGINS
		_subscriptions.Add(
			Username.UnityTimeout(7.Sec(), Observable.Return("Disconnected")).Take(1).Subscribe(KongPlayerManagement));
	}

	/// <summary>
	/// Waits 0.1 seconds, then shows the "mainmenu/mainQuit/label" mesh only when the active
	/// player's GameScore is above 1; the label is left alone when the object isn't found.
	/// </summary>
	public static void RefreshNewGameButton()
	{
		NewGameSubscription.Disposable = UnityRx.UnityTimer(0.1.Sec()).Subscribe(_ =>
		{
			var go = GameObject.Find("mainmenu/mainQuit/label");
			if (go != null)
			{
				go.GetComponent<MeshRenderer>().enabled = Player.GameScore > 1;
			}
		});
	}

    /// <summary>
    /// Only the top of _guiStack is drawn each GUI pass, with the skin applied and depth 0.
    /// </summary>
    private void OnGUI()
    {
        if (_guiStack.Count > 0)
        {
            GUI.skin = skin;
            GUI.depth = 0;
            try
            {
                // A failing layer is logged by message and the layer stays on the stack, so it is
                // retried on the next pass.
                _guiStack.Peek()();
            }
            catch (Exception e)
            {
                Debug.LogError("GameManager.OnGUI: " + e.Message);
            }
        }
    }

    /// <summary>
    /// Adds at most one profile per slot, in slot order, and tracks the one with the newest
    /// SaveTime.
    /// </summary>
    public void LoadAllSavegames()
    {
        DateTimeOffset maxTime = DateTimeOffset.MinValue;
        _activePlayerIndex = 0;

        for (int i = 0; i < MaxSaves; i++)
        {
            PlayerState even = SaveState<PlayerState>.LoadState(i.EvenKey());
            PlayerState odd = SaveState<PlayerState>.LoadState(i.OddKey());
            // Between the two keys of a slot, the greater one by PlayerState's ordering wins;
            // LINQ's Max skips nulls, so a slot with neither key stays empty.
            var save = new[] { even, odd }.Max();
            if (save != null)
            {
                _players.Add(save);

                if (save.SaveTime > maxTime)
                {
                    maxTime = save.SaveTime;
                    _activePlayerIndex = _players.Count - 1;
                }
            }
        }

        // Ends with no active profile, so Player is null until KongPlayerManagement picks one.
        _activePlayerIndex = -1;

    }

    /// <summary>
    /// Handles the first username (or "Disconnected") and always ends by emitting PreGame.
    /// </summary>
    private void KongPlayerManagement(string username)
    {
        // The nickname comparison is exact, so a case difference creates a new profile.
        var index = _players.FindIndex(p => p.Nickname == username);
        if (index >= 0)
        {
            _activePlayerIndex = index;
            _gameStates.OnNext(GameState.PreGame);
            return;
        }

        // The new profile isn't saved here; it takes the even key of its slot until a later save.
        var player = new PlayerState { Nickname = username };
        if (_players.Count < MaxSaves)
        {
            player.SaveIndex = FreeSlot.SlotToFirstIndex();
            _players.Add(player);
            _activePlayerIndex = _players.Count - 1;
        }
        else if (_players.Count >= MaxSaves)
        {
            // With all five slots full, the smallest profile by PlayerState's ordering is evicted
            // and both of its save keys are deleted before the new player takes its list position
            // and its slot.
            var oldPlayer = _players.Min();
            // Example: an evicted SaveIndex of 7 deletes keys "7" and "6", and the new player gets
            // 7 / 2 = slot 3, index 6.
            var slot = oldPlayer.SaveIndex;
            var delslot = slot.FlipOdd();
            SaveState<PlayerState>.DeleteState(slot.ToString());
            SaveState<PlayerState>.DeleteState(delslot.ToString());
            var oldIndex = _players.IndexOf(oldPlayer);
            player.SaveIndex = (slot / 2).SlotToFirstIndex();
            _players[oldIndex] = player;
            _activePlayerIndex = oldIndex;
        }

        _gameStates.OnNext(GameState.PreGame);
    }

    /// <summary>
    /// The second argument is true while fewer than five profiles exist.
    /// </summary>
    private void UpdatePlayersList()
    {
        _managerWindow.SetPlayers(_players.Select(p => p.Nickname).ToArray(), _players.Count < MaxSaves);
    }


    /// <summary>
    /// Does nothing when FreeSlot is -1, although the Ok case in plan_name still clears the stacks
    /// and goes to PreGame.
    /// </summary>
    private static void CreateNewPlayer(string nick)
    {
        var slot = FreeSlot;
        if (slot >= 0)
        {
			int firstIndex = slot.SlotToFirstIndex();
			var player = new PlayerState { Nickname = nick, SaveIndex = firstIndex };
            // The first save goes to the slot's even key, matching SaveIndex; the next SavePlayer
            // switches to the odd key.
            player.Save(slot.EvenKey());
            _players.Add(player);
			_activePlayerIndex = _players.Count - 1;
        }
    }

    /// <summary>
    /// Renames the profile selected in the manager window, not necessarily the active one, and
    /// saves through SavePlayer.
    /// </summary>
    public void RenamePlayer(string newName)
    {
        var index = _managerWindow.Index;
        var player = _players[index];
        player.Nickname = newName;
        player.SavePlayer();
    }



    /// <summary>
    /// Deletes both keys of the selected profile's slot so LoadAllSavegames can't bring it back
    /// from either.
    /// </summary>
    private void DeleteSelectedSlot()
    {
        var index = _managerWindow.Index;
        var player = _players[index];
        var slot = player.SaveIndex;
        var delslot = slot.FlipOdd();
        SaveState<PlayerState>.DeleteState(slot.ToString());
        SaveState<PlayerState>.DeleteState(delslot.ToString());
        _players.Remove(player);

        // The active index is shifted so it still points at the same profile after removal. If the
        // active profile itself was deleted, it moves to the previous entry, or stays on the first.
        if (_activePlayerIndex >= _managerWindow.Index && _activePlayerIndex > 0)
            _activePlayerIndex--;

        // The selection moves up one row unless it is already on the first. For example, with
        // three profiles and row 2 deleted, it goes to row 1 of the remaining two.
        if (_managerWindow.Index != 0)
            _managerWindow.Index--;
    }

   }
