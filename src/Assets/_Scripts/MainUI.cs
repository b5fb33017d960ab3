/*
 * Drives the main menu and in-game overlay through a single static instance: it switches between
 * menu, HUD, settings, quests and stats panels, and turns keyboard and swipe input into those
 * switches. Awake restores the saved quality choice and Start sets up ads and a one-time Google
 * Play Games sign-in. Panel changes and game start also write pause and start flags on
 * Game.manager. The settings, quality, save-data and money actions persist through PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainUI : MonoBehaviour 
{
	/// <summary>
	/// Set in Awake, so other scripts can only reach it after this object has awoken.
	/// </summary>
	public static MainUI manager = null;

	/// <summary>
	/// Blocks StartGame through canStart while true, and makes Escape before the game starts close
	/// the settings instead of quitting.
	/// </summary>
	bool isShowingSettings;

	public GameObject darkBG;
	public GameObject panelHUD;
	public GameObject panelMenu;
	public GameObject panelQuests;
	public GameObject panelStats;
	public GameObject panelSettings;
	public Text shadowsText;
	public Animation panelQuestsAnim;
	public Animation panelStatsAnim;
	
	public GameObject giftReward;
	public Text giftRewardText;

	/// <summary>
	/// Static, so it survives scene reloads and sign-in is attempted once per application run.
	/// </summary>
	public static bool hadChanceToLogin;

	void Awake (){
		manager = this;
		panelQuestsAnim = panelQuests.GetComponent<Animation>();
		panelStatsAnim = panelStats.GetComponent<Animation>();

		// A stored 1 means the low setting was chosen last time. SwitchQuality flips
		// standardQuality from its initial true, which applies Fastest and sets the matching
		// label.
		if(PlayerPrefs.GetInt("QualitySettings") == 1){
			SwitchQuality();
		}
		else shadowsText.text = LanguageDictionary.stringList["DISABLE\nSHADOWS"];
	}
	// Use this for initialization
	void Start ()
	{
		AdManager.Start();
		AdManager.LoadRewardVideo();
		Time.timeScale = 1;

		
		// Activation and the authentication prompt happen only on the first Start of the run;
		// later loads of this scene skip them.
		if(!hadChanceToLogin){
			GooglePlayGames.PlayGamesPlatform.Activate();
			
			GooglePlayGames.PlayGamesPlatform.Instance.Authenticate(
				(bool success) => {
					Debug.Log("Player authenticated!");
				});
			hadChanceToLogin = true;
		}
	}
	private bool canStart = true;
	public Vector2 startPos, direction;
	public bool directionChosen;

	bool showingQuests;
	
	void Update () 
	{
		// Game-over input is ignored while the second-chance offer is on screen.
		if(Game.manager.isOver && !Game.manager.isShowingSecondChance){
			if(Input.GetKeyDown(KeyCode.Escape))
			{
				LoadScene(0);
			}
			if(Input.GetKeyDown(KeyCode.A)){
				ShowQuests();
			}
			else if(Input.GetKeyDown(KeyCode.D)){
				ShowStats();
			}
			
			if( Input.touchCount == 1 ) // user is touching the screen with a single touch
			{
				Touch touch = Input.GetTouch(0); // get the touch
				// Touches in the bottom sixth of the screen are not tracked. For example, with a
				// 1200-pixel-high screen, only touches above y = 200 count.
				if(Input.GetTouch(0).position.y > Screen.height/6){
					if( touch.phase == TouchPhase.Began ) // check for the first touch
					{
						startPos = touch.position;
						directionChosen = false;
					}
					else if( touch.phase == TouchPhase.Moved ) // update the last position based on where they moved
					{
						direction = touch.position - startPos;
					}
					if(touch.phase == TouchPhase.Ended)
						directionChosen = true;
				}
				// A finished swipe with negative x, a leftward drag, opens stats; a positive one
				// opens quests. A purely vertical swipe leaves x at 0 and opens nothing. The state
				// is then cleared so one swipe acts once.
				if(directionChosen){
					if(direction.x < 0){
						ShowStats();
					}
					else if (direction.x > 0) {
						ShowQuests();
					}
					directionChosen = false;
					direction = Vector2.zero;
				}
			}
		}

		if(!Game.manager.hasStarted){
			if(Input.GetKeyDown(KeyCode.Escape))
			{
				if(!isShowingSettings){
					QuitApplication();
				}
				else{
					HideSettings();
				}
			}
		}
	}
	void QuitApplication() 
	{
		Debug.Log("Closing application...", gameObject);
		Application.Quit();
	}
	public void StartGame()
	{
		// canStart is false while settings are open, so a start request made behind the settings
		// panel is ignored.
		if(canStart){
			GameEvents.manager.GameStart();
			Debug.Log("<color=green><b>GAME STARTED!</b></color>");
			// hasStarted and isPaused change only 0.25 s later. Until then the pre-start Escape
			// handling in Update still applies.
			Invoke ("enableStart", 0.25f);
			Game.manager.bgMenus.SetActive(false);
			panelHUD.SetActive(true);
			panelMenu.SetActive(false);
		}
	}
	void enableStart(){
		Game.manager.hasStarted = true;
		Game.manager.isPaused = false;
	}
	public void LoadScene(int sceneNumber = 0)
	{
		Debug.Log("Loading scene " + sceneNumber, gameObject);
		SceneManager.LoadScene(sceneNumber);
	}
	public void GoToMenu(int sceneNumber = 0)
	{
		// Stats are saved before the scene change so that progress is written to storage first.
		Stats.manager.SaveStats();
		SceneManager.LoadScene(sceneNumber);
	}
	public void LoadAchievements(){
		// When the player is not signed in, the call only starts a new sign-in. The achievements
		// UI is not opened afterwards, so the player has to press again.
		if(GooglePlayGames.PlayGamesPlatform.Instance.IsAuthenticated()){
			Social.ShowAchievementsUI();
		}
		else{
			GooglePlayGames.PlayGamesPlatform.Instance.Authenticate(
				(bool success) => {
					Debug.Log("Player authenticated!");
				});
		}
	}
	public void LoadLeaderboards(){
		if(GooglePlayGames.PlayGamesPlatform.Instance.IsAuthenticated())
			Social.ShowLeaderboardUI();
		else{
			GooglePlayGames.PlayGamesPlatform.Instance.Authenticate(
				(bool success) => {
					Debug.Log("Player authenticated!");
				});
		}
	}
	public void Reset(){
		// This also erases the saved quality choice, so the next Awake falls back to the default
		// quality label.
		PlayerPrefs.DeleteAll();
		Stats.manager.CheckStats();
		
		Debug.Log("<color=red><b>WIPED SAVE DATA!</b></color>");
		
		Audio.manager.Play("pianoFall");
	}
	public void Money(){
		// The balance is stored multiplied by CharDetails.standardSaveMultiplier, so it is divided
		// out, raised by 50, and scaled back. With a multiplier of m, a stored 300m reads as 300
		// and is rewritten as 350m. Integer division drops any remainder.
		int cachedMoney = PlayerPrefs.GetInt(CharDetails.bankBalance)/CharDetails.standardSaveMultiplier;
		PlayerPrefs.SetInt(CharDetails.bankBalance, (cachedMoney+50)*CharDetails.standardSaveMultiplier);
		Stats.manager.CheckStats();
		
		Debug.Log("<color=red><b>EXTRA MONEY!</b></color>");
		
		Audio.manager.Play("coins");
	}
	public void SwitchSettings()
	{
		if(isShowingSettings)
			HideSettings();
		else
			ShowSettings();
	}
	private void ShowSettings(){
		canStart = false;
		isShowingSettings = true;
		darkBG.gameObject.SetActive(true);
		// Shows the panel by playing its slide-in animation; HideSettings plays the reverse clip.
		panelSettings.GetComponent<Animation>().Play("PanelRightCenter");
		Game.manager.isPaused = true;
	}
	public void HideSettings(){
		canStart = true;
		isShowingSettings = false;
		darkBG.gameObject.SetActive(false);
		panelSettings.GetComponent<Animation>().Play("PanelCenterRight");
		Game.manager.isPaused = false;
	}
	/// <summary>
	/// Tracks which of the two levels is active. Its value at startup must be true for the Awake
	/// restore to switch to Fastest.
	/// </summary>
	bool standardQuality = true;
	public void SwitchQuality(){
		if(standardQuality){
			QualitySettings.currentLevel = QualityLevel.Fastest;
			shadowsText.text = LanguageDictionary.stringList["ENABLE\nSHADOWS"];
			PlayerPrefs.SetInt("QualitySettings",1);
			standardQuality = false;
		}
		else{
			QualitySettings.currentLevel = QualityLevel.Fast;
			shadowsText.text = LanguageDictionary.stringList["DISABLE\nSHADOWS"];
			PlayerPrefs.SetInt("QualitySettings",0);
			standardQuality = true;
		}
	}
	public void SwitchQuestAndStats(){
		// The flag is set before either path, so Quests sees it for both the quests view and the
		// stats view.
		Quests.manager.justShowQuests = true;
		if(!showingQuests){
			HideStats();
			ShowQuests();
		}
		else{
			HideQuests();
			ShowStats();
		}
	}
	public Transform papers;
	/// <summary>
	/// 0 means no paper is shown, 1 means quests and 2 means stats. The Show and Hide methods
	/// compare against it so that repeat calls do not replay the animation or the page-turn sound.
	/// </summary>
	int currentPaper;
	public void ShowQuests(bool onlyQuests = false){
		if(currentPaper!=1){
			panelQuests.SetActive(true);
			Game.manager.bgMenus.SetActive(true);
			if(onlyQuests)
				panelStats.SetActive(false);
			papers.GetComponent<Animation>().Play("ShowQuests");
			showingQuests = true;
			Audio.manager.Play("pageTurn");
			StartCoroutine(Quests.manager.RefreshQuestStatus());
			Debug.Log("<color=cyan>Showing Quests</color>", gameObject);
			currentPaper = 1;
		}
	}
	public void HideQuests(){
		if(currentPaper==1){
			showingQuests = false;
			panelQuests.SetActive(false);
			Game.manager.bgMenus.SetActive(false);
			papers.GetComponent<Animation>().Play("ShowStats");
			currentPaper = 0;
		}
	}
	public void ShowStats(){
		if(currentPaper!=2){
			// The quests panel is enabled for stats too, so both share the papers animation.
			panelQuests.SetActive(true);
			panelStats.SetActive(true);
			Game.manager.bgMenus.SetActive(true);
			Stats.manager.ShowStats();
			showingQuests = false;
			papers.GetComponent<Animation>().Play("ShowStats");
			Audio.manager.Play("pageTurn");
			Debug.Log("<color=cyan>Showing Stats</color>", gameObject);
			currentPaper = 2;
		}
	}
	public void HideStats(){
		Game.manager.bgMenus.SetActive(false);
	}
	public void StartRecording()
	{
		// These recording and replay handlers only write log messages.
		Debug.Log("Recording gameplay for Everyplay");
	}
	public void StopRecording()
	{
		Debug.Log("Stop Everyplay's gameplay recording");

	}
	
	public void PauseRecording()
	{
		Debug.Log("Pause Everyplay's gameplay recording");
	}
	
	public void ShowReplay()
	{
		Debug.Log("Show Everyplay's footage");
	}

	public void OpenURL(string url){
		Application.OpenURL(url);
	}
}
