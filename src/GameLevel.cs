/*
 * Base for game levels, which drives session setup, frame-rate measurement and level completion.
 * Start caches the level id and sets the text line height. DoLevelStart opens a session when none
 * exists, starts counting frames and logs the start. Update counts frames only while the counter
 * runs. DoLevelEnd stops the counter, adds up the score, uploads the session and loads the summary
 * scene. Subclasses supply the API, the uploader and the logging hooks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GameCommon;
using GameCommon.Dialogs;
using GameMetricsApi;
using UnityEngine.SceneManagement;

public abstract class GameLevel : MonoBehaviour {

	public const float LOADING_WAIT_SECONDS = 2f;

	public MessageDialog LevelErrorDialog;

	protected string levelId;

	/// <summary>
	/// Incremented by Update only while frameCountStartTime is set, that is, between
	/// StartFPSCounter and StopFPSCounter.
	/// </summary>
	private int totalFrames;
	private float? frameCountStartTime;
	protected float? averageLevelFps;

	public virtual 	void Start() {
		// cache this once
		levelId = LevelUtils.GetCurrentLevelId();

		// Set the line height.
		SetLineheight();
	}

	protected abstract void LogLevelFPS();
	protected abstract IAPI GetApi();
	protected abstract SessionUploader GetSessionUploader();

	public void Update()
	{
		if (frameCountStartTime != null)
		{
			totalFrames++;
		}
	}

	protected IEnumerator DoLevelStart()
	{
		IAPI api = GetApi();
		// A session is validated and created only while the game has not started; otherwise the
		// method goes straight to the counter and the logging.
		if (api.gameStarted == false)
		{
			INetworkResponse response = api.ValidateSession("hello", string.Empty, string.Empty);
			// Polls every 0.1 seconds. If the response is not ok, no session is created and the
			// level still proceeds.
			while (response.isFinished == false)
			{
				yield return new WaitForSeconds(0.1f);
			}
			if (response.ok)
			{
				api.CreateSession("hello", (string)response.serverResponse["session_key"], string.Empty);
			}
		}
		{
			StartFPSCounter();
			LogLevelStart();

			//is_fullscreen API call will fire both before and after any level which can go fullscreen
			SCAPI.LogBoth("is_fullscreen", LevelUtils.GetCurrentLevelId(), Screen.fullScreen == true ? 1 : 0);
		}

		yield return null;
	}

	protected abstract void LogLevelStart();

	private void StartFPSCounter()
	{
		totalFrames = 0;
		frameCountStartTime = Time.time;
		averageLevelFps = null;
	}

	private void StopFPSCounter()
	{
		float? levelDuration = Time.time - frameCountStartTime;
		// Average over game time: 600 frames in 20 seconds gives 30. If StartFPSCounter never ran,
		// the nullable arithmetic yields null.
		averageLevelFps = totalFrames / levelDuration;
		frameCountStartTime = null;
	}

	protected IEnumerator DoLevelEnd(GameObject loadingIndicator, List<SessionInfo.LevelScoreItem> levelScoreItems)
	{
		StopFPSCounter();
		LogLevelFPS();

		IAPI api = GetApi();

		loadingIndicator.SetActive(true);

		LogLevelEnd();

		// Record that this level has been completed, and then upload session results.
		SessionInfo.instance.RecordLevelCompleted(levelId);
		SessionInfo.instance.currentLevelScoreItems = levelScoreItems;

		// Sums the score items; for example, a single item of 1000 adds 1000 to gameScore.
		int levelScore = 0;
		foreach (var item in levelScoreItems) {
			levelScore += item.score;
		}
		SessionInfo.instance.gameScore += levelScore;
		api.Log("level_score", levelId, levelScore);
		api.Log("game_score", levelId, SessionInfo.instance.gameScore);

		var sessionUploader = GetSessionUploader();
		System.Exception exceptionThrown = null;
		// The callback stores any exception passed to it, and the check below reads it.
		yield return CoroutineUtils.StartCoroutine(this, sessionUploader.UploadSession(), (exception) => exceptionThrown = exception);

		if (exceptionThrown != null)
		{
			Debug.LogException (exceptionThrown);
			var errorMessage = string.IsNullOrEmpty(SessionInfo.instance.supportEmail) ? string.Format(I18n._("msg", "An error has occurred (code {0}). Please contact the support email address provided in your invitation."), "U001") : string.Format(I18n._("msg", "An error has occurred (code {0}). Please contact support on {1}."), "U001", SessionInfo.instance.supportEmail);
			yield return StartCoroutine(DisplayErrorAndReturnToTitleScreen(errorMessage));
		}

		SessionInfo.instance.lastSessionUploadSuccessful = sessionUploader.uploadSuccessful;

		yield return SceneManager.LoadSceneAsync("LevelSummary");
	}

	protected abstract void LogLevelEnd();

	protected void SetLineheight() {
		var locale = I18n.currentLocale;

		// Set everything to the default first, just in case.
		TMPro.TMP_Settings.defaultFontAsset.fontInfo.LineHeight = GlobalConsts.DEFAULT_LINEHEIGHT;

		// No lineheights for analysis or research.
		if (this.levelId == "analysis" || this.levelId == "research") {
			return;
		}

		// The reset above means a locale with no entry keeps the default; if several entries
		// match, the last one wins.
		foreach (var lineheight in GlobalConsts.LINEHEIGHT) {
			if (lineheight.key == locale ) {
				TMPro.TMP_Settings.defaultFontAsset.fontInfo.LineHeight = lineheight.value;	
			}
		}
	}

	protected IEnumerator DisplayErrorAndReturnToTitleScreen(string errorMessage)
	{
		// The dialog is optional; without one, the player returns to the title screen directly.
		if (LevelErrorDialog != null)
		{
			yield return StartCoroutine (LevelErrorDialog.DisplayMessage (errorMessage));
		}
		yield return StartCoroutine (LevelUtils.ReturnToTitleScreen ());
	}
}
