/*
 * Runs xUnit tests that drive the game through Program and Engine. Each test clicks named objects,
 * advances frames or waits for a scene, then checks on-screen text, the scene, SessionInfo values
 * and the sessions held by Program.server. The constructor calls Program.Setup before each test,
 * and Dispose stops the server afterwards. The assembly attribute turns off parallel runs because
 * the tests share static state, such as Program.sequences, SessionInfo.instance and
 * Application.persistentDataPath.
 */
using System;
using System.IO;
using System.Linq;
using GameCommon;
using LitJson;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests : IDisposable {
	/// <summary>
	/// xUnit builds a new instance for each test, so Setup and the English locale are applied again
	/// before every test, and the English texts asserted below depend on that.
	/// </summary>
	public GameTests() {
		Program.Setup();
		I18n.currentLocale = "en";
	}

	/// <summary>
	/// Tests that stop the server themselves still reach this call once they end.
	/// </summary>
	public void Dispose() => Program.server.Stop();

	static void Play(params string[] clicks) {
		// Stops at the first click that Program.Click reports as false and names that object in
		// the failure message, so later clicks never run.
		foreach (var name in clicks) Assert.True(Program.Click(name), name);
	}

	/// <summary>
	/// First throws if no object has that name yet, so callers wait for objects that may appear
	/// late.
	/// </summary>
	static string Text(string name) => Engine.objects.First(o => o.name == name).GetComponent<TMP_Text>().text;

	static string Shown(string dialog) {
		// Fails if Program.Await returns null, and only then reads the dialog's text.
		Assert.NotNull(Program.Await(dialog));
		return Text(dialog);
	}

	// The named events of a session, each as "name value".
	static string[] Events(string session, params string[] names) =>
		JsonMapper.ToObject(session)["events"].Cast<JsonData>().Where(e => names.Contains((string) e["event"]))
			.Select(e => $"{e["event"]} {e["value"]}").ToArray();

	static void PlayOneRound(string face) {
		// Builds a one-round sequence, for example "1" gives [[1]]; the clicks pass both
		// instruction screens and answer Happy.
		Program.sequences = new TextAsset($"[[{face}]]");
		Play("Instructions1", "Instructions2", "Happy");
	}

	[Fact]
	public void FocusGroupLevelLogsEveryRoundAndGoesToTheSummary() {
		// Two rounds show images 3 and 1, so the remaining count starts at 2; Happy on image 3 is
		// logged as 3 and Neutral on image 1 as -1.
		Program.sequences = new TextAsset("[[3, 1]]");
		Play("Instructions1", "Instructions2");
		Assert.Equal("Remaining: 2", Text("RemainingText"));
		Play("Happy");
		// The remaining count is read only after one more frame has run following the press.
		Engine.Frame();
		Assert.Equal("Remaining: 1", Text("RemainingText"));
		Play("Neutral");
		// The limit of 30 ends the wait even if the scene never changes, and the next assertion
		// then fails.
		Program.RunUntil(() => Program.Scene == "LevelSummary", 30);
		Assert.Equal("LevelSummary", Program.Scene);
		Assert.Equal(1000, SessionInfo.instance.gameScore);
		Assert.Equal(new[] { "new_round 1", "image 3", "answer_pressed 3", "image_response 3", "new_round 2", "image 1", "answer_pressed -1", "image_response -1" },
			Events(Program.server.sessions.Values.Single(), "new_round", "image", "answer_pressed", "image_response"));
	}

	[Fact]
	public void SummaryUploadsThanksShowsTheScoreAndOpensTheSurvey() {
		var data = Application.persistentDataPath;
		// Plants a saved login and an aptitude_images folder so the test can check that the
		// summary deletes both.
		File.WriteAllText(Path.Combine(data, SavedLogin.FILE_NAME), "{}");
		Directory.CreateDirectory(Path.Combine(data, "aptitude_images"));
		SessionInfo.instance.hasPersonalityLevels = true;
		SessionInfo.instance.gameScore = 1000;
		SessionInfo.instance.surveyUrl = "http://localhost/survey";
		SceneManager.LoadSceneAsync("LevelSummary");
		Assert.Contains("Skyrise Corporation", Shown("ThankYouDialog"));
		Assert.Equal(new[] { "gameend " }, Events(Program.server.sessions["/personality/"], "gameend"));
		Assert.False(File.Exists(Path.Combine(data, SavedLogin.FILE_NAME)));
		Assert.False(Directory.Exists(Path.Combine(data, "aptitude_images")));
		Play("ThankYouDialog", "Continue");
		Assert.Equal("1000", Text("Score"));
		Play("SurveyDialog");
		Program.RunUntil(() => Program.Scene == "TitleScreen", 30);
		Assert.Equal("TitleScreen", Program.Scene);
		Assert.Equal("http://localhost/survey", Application.openedUrl);
	}

	[Fact]
	public void SummaryResendsTheSavedSessionAfterEachFailure() {
		// With the server down, the first upload shows a connection message; after the restart,
		// failUploads = 1 fails the second try as well, and H500 is shown with the support email.
		Program.server.Stop();
		SessionInfo.instance.hasPersonalityLevels = true;
		SessionInfo.instance.supportEmail = "help@localhost";
		SceneManager.LoadSceneAsync("LevelSummary");
		Assert.Contains("check your internet connection", Shown("MessageDialog"));
		Program.server.Start();
		Program.server.failUploads = 1;
		Play("MessageDialog");
		Engine.Frame();
		Assert.Equal("An error has occurred (code H500). Please contact support on help@localhost.", Shown("MessageDialog"));
		Play("MessageDialog", "ThankYouDialog");
		// The third try succeeds, so one session arrives and no saved session files remain.
		Assert.Single(Program.server.sessions);
		Assert.Empty(Directory.GetFiles(Path.Combine(Application.persistentDataPath, "personality_sessions")));
	}

	[Theory]
	[InlineData(null, "the support email address provided in your invitation")]
	[InlineData("help@localhost", "contact support on help@localhost")]
	public void MissingFaceShowsL100AndGoesToTheTitleScreen(string supportEmail, string contact) {
		// A null email gives the invitation wording, and the sequence's second entry, 404, is
		// expected to raise L100.
		SessionInfo.instance.supportEmail = supportEmail;
		Program.sequences = new TextAsset("[[1, 404]]");
		var message = Shown("ErrorDialog");
		Assert.Contains("(code L100)", message);
		Assert.Contains(contact, message);
		Play("ErrorDialog");
		Program.RunUntil(() => Program.Scene != "FocusGroupLevel", 10);
		Assert.Equal("TitleScreen", Program.Scene);
	}

	[Fact]
	public void HelpTurnsTheAnswersOffAndOnlyTheFirstPressOfARoundCounts() {
		Program.sequences = new TextAsset("[[2]]");
		// While help is open, Happy can't be found; after HelpPanel is clicked, only the Happy
		// press (3) is logged, and the Sad invoked later is not.
		Play("Instructions1", "Instructions2", "Help");
		Assert.Null(Program.Find("Happy"));
		Play("HelpPanel", "Happy");
		Program.Find("Sad").onClick.Invoke();
		Program.RunUntil(() => Program.Scene == "LevelSummary", 30);
		Assert.Equal(new[] { "answer_pressed 3", "image_response 3" },
			Events(Program.server.sessions.Values.Single(), "answer_pressed", "image_response"));
	}

	[Fact]
	public void ShuffledButtonsStandOnTheEllipseOfASlotOfTheirOwn() {
		// Slots are the positions after the first frame; after shuffling, each button must sit on
		// the ellipse of a different slot; for example, an x offset of 360 gives (360/360)² + 0 −
		// 1 = 0.
		Engine.Frame();
		var level = Engine.objects.First(o => o.name == "Level").GetComponent<FocusGroupLevelController>();
		var buttons = level.emotionButtons.values.Select(b => b.transform).ToList();
		var slots = buttons.Select(b => b.localPosition).ToList();
		Engine.Frame();
		level.ShuffleButtonPositions();
		// Bounds of 800x600 less a button of 80x40 give half-axes of 360 and 280. Offsets come in whole
		// degrees, none of which falls within this tolerance of a neighbouring slot's ellipse.
		var used = buttons.Select(b => slots.FindIndex(s =>
			Math.Abs(Math.Pow((b.localPosition.x - s.x) / 360, 2) + Math.Pow((b.localPosition.y - s.y) / 280, 2) - 1) < 1e-4)).ToList();
		Assert.DoesNotContain(-1, used);
		Assert.Equal(buttons.Count, used.Distinct().Count());
		// Passing true puts every button back on exactly its original slot.
		level.ShuffleButtonPositions(true);
		Assert.Equal(slots, buttons.Select(b => b.localPosition));
	}

	[Fact]
	public void UploadThatThrowsShowsU001AndGoesToTheTitleScreen() {
		PlayOneRound("1");
		Program.server.Stop();
		// GetTempFileName creates a file, so paths below it can't be created, and the upload's
		// failure is expected to show U001.
		Application.persistentDataPath = Path.GetTempFileName();
		Assert.Contains("(code U001)", Shown("ErrorDialog"));
		Play("ErrorDialog");
		Program.RunUntil(() => Program.Scene != "FocusGroupLevel", 10);
		Assert.Equal("TitleScreen", Program.Scene);
	}

	[Fact]
	public void LevelPlaysWithoutASessionWhenTheServerIsDown() {
		// Without a server, the level still reaches the summary, but gameStarted stays false.
		Program.server.Stop();
		PlayOneRound("1");
		Program.RunUntil(() => Program.Scene == "LevelSummary", 30);
		Assert.Equal("LevelSummary", Program.Scene);
		Assert.False(SCAPI.personalityInstance.gameStarted);
	}

	[Fact]
	public void FullScreenTurnsOnAndEscapeLogsToBothSessions() {
		// Waits for the personality session, creates an aptitude session by hand, and then Escape
		// must log one exit_fullscreen to each session.
		Play("Fullscreen");
		Assert.True(Screen.fullScreen);
		Program.RunUntil(() => SCAPI.personalityInstance.gameStarted, 60);
		SCAPI.aptitudeInstance.CreateSession("hello", "aptitude", "");
		Play("Escape");
		Assert.Equal(new[] { "exit_fullscreen " }, Events(SCAPI.personalityInstance.SerializeSession(), "exit_fullscreen"));
		Assert.Equal(new[] { "exit_fullscreen " }, Events(SCAPI.aptitudeInstance.SerializeSession(), "exit_fullscreen"));
	}

	[Theory]
	[InlineData("FocusGroupLevel", "ja", 1.3f)]
	[InlineData("FocusGroupLevel", "fr", GlobalConsts.DEFAULT_LINEHEIGHT)]
	[InlineData("analysis", "ja", GlobalConsts.DEFAULT_LINEHEIGHT)]
	public void LineHeightFollowsTheLocaleButNotInAnalysisOrResearch(string level, string locale, float lineHeight) {
		I18n.currentLocale = locale;
		// Zeroing the line height shows what the scene load sets; the analysis case loads the
		// FocusGroupLevel builder under that name, and a never-true condition makes RunUntil run
		// to its limit of 0.1.
		TMP_Settings.defaultFontAsset.fontInfo.LineHeight = 0;
		Engine.builders[level] = Scenes.FocusGroupLevel;
		SceneManager.LoadSceneAsync(level);
		Program.RunUntil(() => false, 0.1f);
		Assert.Equal(lineHeight, TMP_Settings.defaultFontAsset.fontInfo.LineHeight);
	}

	[Fact]
	public void StickyNoteSwapsItsSprite() {
		var note = new GameObject("Note");
		var image = note.AddComponent<Image>();
		var button = note.AddComponent<StickyNotesAnswerButton>();
		button.highlightedSprite = new Sprite();
		button.normalSprite = new Sprite();
		// The Image and the button share one GameObject, and a frame runs before the sprite calls.
		Engine.Frame();
		button.SetHighlighted();
		Assert.Same(button.highlightedSprite, image.sprite);
		button.SetNormal();
		Assert.Same(button.normalSprite, image.sprite);
	}

	[Fact]
	public void OppositeSwapsTheLevelTypes() {
		// Opposite must map each of the two types to the other.
		Assert.Equal(LevelType.PERSONALITY, LevelType.APTITUDE.Opposite());
		Assert.Equal(LevelType.APTITUDE, LevelType.PERSONALITY.Opposite());
	}
}
