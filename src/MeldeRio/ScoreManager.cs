/*
 * Keeps achievement progress and leaderboard scores for the game, stores achievement progress in
 * PlayerPrefs, and reports both to Google Play Games through Unity's Social API, sending each to
 * the web service at BaseServiceUrl first when that is set. StartScoreManager makes sure one
 * instance exists and calls Init, which loads stored progress and logs in; a successful login sets
 * the user id, starts the server achievement download, and merges platform progress and texts into
 * the local stores. AchievementStore changes and ReportScore calls feed two queues that
 * ScoreManager sends one item at a time, each callback removing the head and starting the next.
 */
using UnityEngine;
using System.Collections;
using System;
using GooglePlayGames;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;
using System.Linq;
using System.Globalization;

namespace MeldeRio
{
	/// <summary>
	/// Serialized settings for one leaderboard plus the last score handed to it, which the send
	/// queue reads by reference.
	/// </summary>
	[Serializable]
	public class LeaderboardStore
	{
		public string Id;
		public string Title;
		/// <summary>
		/// Already in platform units; a queued entry sends whatever this holds when its turn comes,
		/// so a newer report made before then replaces the older value in both sends.
		/// </summary>
		public long Score;
		/// <summary>
		/// Lookups take the first entry for a platform. Each leaderboard needs one for the main
		/// platform, and one for Selrinia when BaseServiceUrl is set.
		/// </summary>
		public List<LeaderboardScoreId> ScoreIds = new List<LeaderboardScoreId>();

		public LeaderboardScoreFormats ScoreFormat;
		/// <summary>
		/// The int and float ReportScore overloads scale by ten to this power, so with 2 places a
		/// score of 7 is stored as 700.
		/// </summary>
		public int ScoreFormatDecimalPlaces;
		public LeaderboardSortOrders SortOrder;

		public bool PlatformFoldout = false;
	}

	/// <summary>
	/// Progress is a count out of CompletedAtValue; Set and both Increment overloads clamp it, save
	/// it to PlayerPrefs and queue a remote report whenever they change it.
	/// </summary>
	[Serializable]
	public class AchievementStore
	{
		public string Id;
		public string Title;
		public string AchievedDescription;
		public string UnachievedDescription;

		/// <summary>
		/// FindAchievement matches a remote id against every entry here, whatever its platform.
		/// </summary>
		public List<BaseScoreId> ScoreIds = new List<BaseScoreId>();
		[SerializeField]
		private int _completed;
		/// <summary>
		/// The divisor of every percentage; at zero the double division in PercentageComplete
		/// yields NaN or infinity instead of throwing.
		/// </summary>
		public int CompletedAtValue;

		public Sprite UnachievedSprite;
		public Sprite AchievedSprite;

		public bool HiddenAchievement = false;

		public bool PlatformFoldout = false;

		/// <summary>
		/// Leaves progress at zero without reading PlayerPrefs; Init later calls LoadData on every
		/// configured store.
		/// </summary>
		public AchievementStore()
		{
			Id = string.Empty;
			_completed = 0;
			CompletedAtValue = 0;

			Title = string.Empty;
			AchievedDescription = string.Empty;
			UnachievedDescription = string.Empty;
		}

		/// <summary>
		/// LoadData runs last, so stored progress and texts replace the defaults just set, while a
		/// missing key keeps zero or empty. With the default max of 1 the achievement completes on
		/// its first step.
		/// </summary>
		public AchievementStore(string id, int max = 1)
		{
			Id = id;
			_completed = 0;
			CompletedAtValue = max;
			Title = string.Empty;
			AchievedDescription = string.Empty;
			UnachievedDescription = string.Empty;
			LoadData();
		}

		/// <summary>
		/// For example 3 of 4 gives 75.0; both report paths send this value.
		/// </summary>
		public double PercentageComplete()
		{
			return (_completed / (double)CompletedAtValue) * 100.0;
		}

		/// <summary>
		/// Merges a remote percentage: a higher one raises the count, truncated, so 60% of 4
		/// becomes 2; a lower one keeps the local count and queues a report so the remote side
		/// catches up; an equal one does nothing. The raised count isn't saved here, only at the
		/// next SaveData, such as in OnApplicationQuit.
		/// </summary>
		public void UpdateAchievement(double completion)
		{
			if (completion > (_completed / (float)CompletedAtValue) * 100f)
			{
				_completed = (int)(completion * CompletedAtValue / 100D);
			}
			else if (completion < (_completed / (float)CompletedAtValue) * 100f)
			{
				UpdateRemote();
			}
		}

		/// <summary>
		/// Can lower progress as well as raise it, but once full nothing changes it; with
		/// CompletedAtValue 5, Set(8) stores 5.
		/// </summary>
		public void Set(int amount)
		{
			if (_completed == amount)
			{
				return;
			}

			if (_completed == CompletedAtValue)
			{
				return;// Achievement already on the max
			}

			_completed = Math.Min(amount, CompletedAtValue);

			SaveData();
			UpdateRemote();
		}

		/// <summary>
		/// Adds one step; a full achievement is left alone and nothing is saved or queued.
		/// </summary>
		public void Increment()
		{
			if (_completed == CompletedAtValue)
			{
				return;// Achievement already on the max
			}

			_completed++;

			SaveData();
			UpdateRemote();
		}

		/// <summary>
		/// Clamps the sum, so 3 of 5 plus 4 stores 5.
		/// </summary>
		public void Increment(int amount)
		{
			if (_completed == CompletedAtValue)
			{
				return;// Achievement already on the max
			}

			_completed = Math.Min(_completed + amount, CompletedAtValue);

			SaveData();
			UpdateRemote();
		}

		public bool IsComplete()
		{
			return _completed == CompletedAtValue;
		}

		/// <summary>
		/// Keys are built from Id, such as AC_{Id}_Completed; absent keys give 0 and empty strings.
		/// </summary>
		public void LoadData()
		{
			_completed = PlayerPrefs.GetInt(string.Format("AC_{0}_Completed", Id), 0);
			Title = PlayerPrefs.GetString(string.Format("AC_{0}_Title", Id), string.Empty);
			AchievedDescription = PlayerPrefs.GetString(string.Format("AC_{0}_AchievedDescription", Id), string.Empty);
			UnachievedDescription = PlayerPrefs.GetString(string.Format("AC_{0}_UnachievedDescription", Id), string.Empty);
		}

		/// <summary>
		/// Writes all four keys and flushes them with PlayerPrefs.Save on each call.
		/// </summary>
		public void SaveData()
		{
			PlayerPrefs.SetInt(string.Format("AC_{0}_Completed", Id), _completed);
			PlayerPrefs.SetString(string.Format("AC_{0}_Title", Id), Title);
			PlayerPrefs.SetString(string.Format("AC_{0}_AchievedDescription", Id), AchievedDescription);
			PlayerPrefs.SetString(string.Format("AC_{0}_UnachievedDescription", Id), UnachievedDescription);
			PlayerPrefs.Save();
		}

		/// <summary>
		/// Needs a live ScoreManager, since it reaches it through Instance.
		/// </summary>
		private void UpdateRemote()
		{
			ScoreManager.Instance.QueueAchievementUpdate(this);
		}
	}

	public class ScoreContainer
	{
		public string id;
		public GameObject Prefab;
		public RectTransform Parent;
	}

	/// <summary>
	/// Ties one id to one platform; achievements and leaderboards hold a list of these.
	/// </summary>
	[Serializable]
	public class BaseScoreId
	{
		public ScorePlatforms Platform;
		public string Id;
	}

	[Serializable]
	public class LeaderboardScoreId : BaseScoreId
	{
		/// <summary>
		/// Read only from the main-platform entry, by ReportScore(TimeSpan), to choose the unit.
		/// </summary>
		public LeaderboardScoreTimeFormats TimeFormat;
	}

	/// <summary>
	/// Shape that JsonUtility fills from the getAchievements reply; progress is merged only when
	/// response is present.
	/// </summary>
	[Serializable]
	public class AchievementsResponse
	{
		public AchievementsResponseDetail response;
		public ErrorResponse error;
	}

	[Serializable]
	public class AchievementsResponseDetail
	{
		public List<ServerAchievments> achievements;
	}

	/// <summary>
	/// percent_completed is on the 0 to 100 scale that UpdateAchievement expects.
	/// </summary>
	[Serializable]
	public class ServerAchievments
	{
		public string achievement_id;
		public double percent_completed;
	}

	[Serializable]
	public class ErrorResponse
	{
		public int code;
		public string message;
	}

	/// <summary>
	/// Both report endpoints parse into this; a send counts as accepted only when error is present
	/// with code 0, and a null error counts as a failure.
	/// </summary>
	[Serializable]
	public class ScoreResponse
	{
		public ErrorResponse error;
	}

	public class ScoreManager : SingletonMonoBehaviour<ScoreManager>
	{
		/// <summary>
		/// Empty means scores and achievements go straight to Google Play; set means each is posted
		/// to this service first and forwarded only if it accepts.
		/// </summary>
		public string BaseServiceUrl;
		private MeldeRioUi _meldeRioUi;
		/// <summary>
		/// True while a send chain for the achievement queue runs; meanwhile new items are only
		/// enqueued and the callback chain reaches them.
		/// </summary>
		private bool _achievementWaitingComplete = false;
		/// <summary>
		/// The same flag for the leaderboard queue.
		/// </summary>
		private bool _scoreWaitingComplete = false;
		/// <summary>
		/// Posted as user_id; comes from Social.localUser.id after login.
		/// </summary>
		private string _userId;
		/// <summary>
		/// Gates server achievement sends; stays false until a download, started only after a
		/// successful login with BaseServiceUrl set, has finished or failed.
		/// </summary>
		private bool _achievementsDownloaded;

		private ScorePlatforms _mainPlatform;

		public List<AchievementStore> Achievements = new List<AchievementStore>();
		/// <summary>
		/// Its head is the item being sent; the same store can be queued more than once, and each
		/// send reads its progress at that moment.
		/// </summary>
		private readonly Queue<AchievementStore> _achievementQueue = new Queue<AchievementStore>();

		public List<LeaderboardStore> Leaderboards = new List<LeaderboardStore>();
		private readonly Queue<LeaderboardStore> _leaderboardQueue = new Queue<LeaderboardStore>();

		/// <summary>
		/// Loads the ScoreManager prefab from Resources only when no instance exists and keeps it
		/// across scenes, but calls Init every time, so a second call runs loading and login again.
		/// </summary>
		static public void StartScoreManager()
		{
			if (ScoreManager.DoesInstanceExist() == null)
			{
				GameObject g = Resources.Load<GameObject>("ScoreManager");
				if (g != null)
				{
					GameObject scoreManagerGameObject = Instantiate(g);
					scoreManagerGameObject.name = "ScoreManager";
					ScoreManager.SetSingletonAutoCreate(scoreManagerGameObject);
					DontDestroyOnLoad(scoreManagerGameObject);
				}
				else
				{
					Debug.LogError("Missing Score Manager Resource");
				}
			}

			ScoreManager.Instance.Init();
		}

		/// <summary>
		/// PlayerPrefs are loaded before login, so the merges in the login callbacks compare remote
		/// progress with stored progress rather than with default values.
		/// </summary>
		public void Init()
		{
			// init UI
			if (transform.childCount > 0)
			{
				// The first child must carry MeldeRioUi, because TransitionOut is called on it at
				// once.
				_meldeRioUi = transform.GetChild(0).GetComponent<MeldeRioUi>();
				_meldeRioUi.TransitionOut(false);
			}

			// Makes Google Play Games the backend of the Social calls in this class.
			PlayGamesPlatform.Activate();

			// Every Social report and time-format lookup uses the entries for this platform.
			_mainPlatform = ScorePlatforms.GooglePlay;

			foreach (var ac in Achievements)
			{
				ac.LoadData();
			}

			Social.localUser.Authenticate(AuthenticateCallback);


		}

		/// <summary>
		/// Without BaseServiceUrl no download starts, and nothing waits for one, because server
		/// achievement sends are skipped too.
		/// </summary>
		public void SetUserId(string userId)
		{
			_userId = userId;
			if (!string.IsNullOrEmpty(BaseServiceUrl))
			{
				StartCoroutine(DownloadAchievementList());
			}
		}

		/// <summary>
		/// Also saves counts that UpdateAchievement raised without saving.
		/// </summary>
		void OnApplicationQuit()
		{
			foreach (var ac in Achievements)
			{
				ac.SaveData();
			}
		}

		/// <summary>
		/// After this every id lookup returns null, so reports and achievement calls are ignored
		/// until the lists are filled again.
		/// </summary>
		public void Reset()
		{
			_achievementQueue.Clear();
			_leaderboardQueue.Clear();
			
			Achievements.Clear();
			Leaderboards.Clear();
		}

#region Leaderboards

		public void ShowLeaderboardsUi()
		{
			Social.ShowLeaderboardUI();
		}

		/// <summary>
		/// Stored as given, with no format check or scaling.
		/// </summary>
		public void ReportScore(string id, long score)
		{
			var leaderboard = GetLeaderboard(id);
			if (leaderboard == null)
			{
				return;
			}

			leaderboard.Score = score;
			QueueLeaderboardUpdate(leaderboard);
		}

		/// <summary>
		/// Only for Numerical leaderboards; 7 with 2 decimal places is stored as 700.
		/// </summary>
		public void ReportScore(string id, int score)
		{
			var leaderboard = GetLeaderboard(id);
			if (leaderboard == null)
			{
				return;
			}

			if (leaderboard.ScoreFormat != LeaderboardScoreFormats.Numerical)
			{
				Debug.LogError(string.Format("Leaderboard Format for {0} must be numerical, not {1}", leaderboard.Id, leaderboard.ScoreFormat));
				return;
			}

			leaderboard.Score =  (long)(score * Math.Pow(10, leaderboard.ScoreFormatDecimalPlaces));
			QueueLeaderboardUpdate(leaderboard);
		}

		/// <summary>
		/// Rounds half to even, as Math.Round does by default: 0.25f with 1 decimal place gives 2.5
		/// and is stored as 2.
		/// </summary>
		public void ReportScore(string id, float score)
		{
			var leaderboard = GetLeaderboard(id);
			if (leaderboard == null)
			{
				return;
			}

			if (leaderboard.ScoreFormat != LeaderboardScoreFormats.Numerical)
			{
				Debug.LogError(string.Format("Leaderboard Format for {0} must be numerical, not {1}", leaderboard.Id, leaderboard.ScoreFormat));
				return;
			}

			leaderboard.Score = (long)Math.Round(score * Math.Pow(10, leaderboard.ScoreFormatDecimalPlaces));
			QueueLeaderboardUpdate(leaderboard);
		}

		/// <summary>
		/// The unit comes from the main-platform entry and fractions are cut off: 83.456 seconds
		/// becomes 8345 as Centiseconds and 83 as Seconds. ScoreFormat isn't checked here.
		/// </summary>
		public void ReportScore(string id, TimeSpan score)
		{
			var leaderboard = GetLeaderboard(id);
			if (leaderboard == null)
			{
				return;
			}

			long finalScore;


			var leaderboardScoreId = leaderboard.ScoreIds.Find(s => s.Platform == _mainPlatform);

			switch (leaderboardScoreId.TimeFormat)
			{
				case LeaderboardScoreTimeFormats.Minutes:
					finalScore = (long)score.TotalMinutes;
					break;
				case LeaderboardScoreTimeFormats.Seconds:
					finalScore = (long)score.TotalSeconds;
					break;
				case LeaderboardScoreTimeFormats.Centiseconds:
					finalScore = (long)(score.TotalSeconds * 100.0);
					break;
				case LeaderboardScoreTimeFormats.Milliseconds:
					finalScore = (long)score.TotalMilliseconds;
					break;
				default:
					Debug.LogError("Unsuported LeaderboardScoreTimeFormat: " + leaderboardScoreId.TimeFormat);
					return;
			}

			leaderboard.Score = finalScore;
			QueueLeaderboardUpdate(leaderboard);
		}

		public LeaderboardStore GetLeaderboard(string id)
		{
			// Returns null for an unknown id, which every ReportScore overload treats as a silent
			// no-op.
			return Leaderboards.FirstOrDefault(l => l.Id == id);
		}

		/// <summary>
		/// If a send is already running, the item just waits; with A in flight and B reported, the
		/// queue holds A then B, and B goes out from A's callback.
		/// </summary>
		public void QueueLeaderboardUpdate(LeaderboardStore leaderboard)
		{
			_leaderboardQueue.Enqueue(leaderboard);

			if (_scoreWaitingComplete == false)
			{
				_scoreWaitingComplete = true;
				StartCoroutine(ReportScoreToServer(leaderboard, ReportScoreCallback));
			}
		}

		/// <summary>
		/// Each path ends by calling callback, directly or from the Social report, which is what
		/// keeps the queue moving.
		/// </summary>
		private IEnumerator ReportScoreToServer(LeaderboardStore leaderboard, Action<bool, string> callback)
		{
			if (string.IsNullOrEmpty(BaseServiceUrl))
			{
				UpdateScore(leaderboard, callback);
				yield break;
			}

			string url = string.Format("{0}/scores/reportScore", BaseServiceUrl);

			WWWForm postForm = new WWWForm();
			postForm.AddField("user_id", _userId);
			// Server ids come from the Selrinia entry.
			var scoreId = leaderboard.ScoreIds.Find(s => s.Platform == ScorePlatforms.Selrinia);
			postForm.AddField("leaderboard_id", scoreId.Id);
			postForm.AddField("score", leaderboard.Score.ToString());

			var www = new WWW(url, postForm);

			yield return www;

			// A transport error stops here, so that score never reaches Google Play.
			if (!string.IsNullOrEmpty(www.error))
			{
				callback(false, www.error);
				yield break;
			}
			ScoreResponse response = JsonUtility.FromJson<ScoreResponse>(www.text);

			if (response != null)
			{
				if (response.error != null)
				{
					if (response.error.code != 0)
					{
						callback.Invoke(false, response.error.message);
					}
					else
					{
						UpdateScore(leaderboard, callback);
					}
				}
				else
				{
					callback(false, "error is null");
				}
			}
			else
			{
				callback(false, "response is null");
			}
		}

		/// <summary>
		/// Needs an authenticated user; the platform's success flag is passed on with an empty
		/// message.
		/// </summary>
		private void UpdateScore(LeaderboardStore leaderboard, Action<bool, string> callback)
		{
			// Report the score to google
			if (Social.localUser.authenticated)
			{
				var leaderboardScoreId = leaderboard.ScoreIds.Find(s => s.Platform == _mainPlatform);

				Social.ReportScore(leaderboard.Score, leaderboardScoreId.Id, (bool success) =>
				{
					if (success)
						callback(true, string.Empty);
					else
						callback(false, string.Empty);
				});
				return;
			}
			else
			{
				callback(false, "Not Authenticated");
			}
		}

#endregion

#region Achievements

		/// <summary>
		/// Server ids are matched against entries for any platform, and each match can only raise
		/// local progress. The flag is set also after a transport error, so that sends don't wait
		/// for a list that won't come.
		/// </summary>
		private IEnumerator DownloadAchievementList()
		{
			string url = string.Format("{0}/scores/getAchievements", BaseServiceUrl);

			WWWForm postForm = new WWWForm();
			postForm.AddField("user_id", _userId);

			var www = new WWW(url, postForm);

			yield return www;

			if (!string.IsNullOrEmpty(www.error))
			{
				Debug.LogError(string.Format("URL: {0} - Error: {1}", url, www.error));
				_achievementsDownloaded = true;
				yield break;
			}

			AchievementsResponse result = JsonUtility.FromJson<AchievementsResponse>(www.text);

			// A reply without response merges nothing, yet the flag below is still set so waiting
			// sends go on.
			if (result.response != null)
			{
				foreach (ServerAchievments serverAchievment in result.response.achievements)
				{
					var achievement = FindAchievement(serverAchievment.achievement_id);
					if (achievement != null)
					{
						achievement.UpdateAchievement(serverAchievment.percent_completed);
					}
					else
					{
						Debug.LogError("Missing Achievement: " + serverAchievment.achievement_id);
					}
				}
			}
			_achievementsDownloaded = true;
		}

		/// <summary>
		/// Zero for a null or empty list, otherwise the configured count, complete or not.
		/// </summary>
		public int TotalAchievements
		{
			get
			{
				if (Achievements == null || Achievements.Count == 0)
				{
					return 0;
				}
				else
				{
					return Achievements.Count;
				}
			}
		}

		/// <summary>
		/// Counts stores whose count equals CompletedAtValue.
		/// </summary>
		public int AchievementsUnlocked
		{
			get
			{
				if (Achievements == null || Achievements.Count == 0)
				{
					return 0;
				}
				else
				{
					return Achievements.Count(item => item.IsComplete());
				}
			}
		}

		/// <summary>
		/// Uses the custom panel found on the first child in Init, otherwise the platform's own
		/// achievements UI.
		/// </summary>
		public void ShowAchievementsUi()
		{
			if (_meldeRioUi != null)
			{
				_meldeRioUi.ShowAchievements();
			}
			else
			{
				Social.ShowAchievementsUI();
			}
		}

		/// <summary>
		/// Unknown ids are ignored; the store itself saves and queues the report.
		/// </summary>
		public void IncrementAchievement(string id)
		{
			var achievement = GetAchievement(id);
			if (achievement == null) return;
			achievement.Increment();
		}

		public void IncrementAchievement(string id, int amount)
		{
			var achievement = GetAchievement(id);
			if (achievement == null) return;
			achievement.Increment(amount);
		}

		/// <summary>
		/// Can lower progress, as AchievementStore.Set allows.
		/// </summary>
		public void SetAchievment(string id, int amount)
		{
			var achievement = GetAchievement(id);
			if (achievement == null) return;
			achievement.Set(amount);
		}

		/// <summary>
		/// A new list, so adding or removing here leaves Achievements alone, but the stores in it
		/// are the same objects.
		/// </summary>
		public List<AchievementStore> GetAchievements()
		{
			return Achievements.ToList();
		}

		/// <summary>
		/// Matches the configured Id, unlike FindAchievement, which matches platform ids.
		/// </summary>
		public AchievementStore GetAchievement(string id)
		{
			return Achievements.FirstOrDefault(a => a.Id == id);
		}

		/// <summary>
		/// Same single-chain scheme as QueueLeaderboardUpdate.
		/// </summary>
		public void QueueAchievementUpdate(AchievementStore achievement)
		{
			_achievementQueue.Enqueue(achievement);

			if (_achievementWaitingComplete == false)
			{
				_achievementWaitingComplete = true;
				StartCoroutine(ReportAchievementToServer(achievement, ReportAchievementCallback));
			}
		}

		/// <summary>
		/// Sends the 0 to 100 percentage for the main-platform id, so 3 of 4 goes out as 75.0;
		/// without a logged-in user it fails at once.
		/// </summary>
		private void ReportAchievement(AchievementStore achievement, Action<bool, string> callback)
		{
			if (Social.localUser.authenticated)
			{
				var baseScore = achievement.ScoreIds.Find(s => s.Platform == _mainPlatform);

				Social.ReportProgress(baseScore.Id, achievement.PercentageComplete(), (bool success) =>
				{
					callback(success, string.Empty);
				});
			}
			else
			{
				callback(false, "Not authenticated");
			}
		}

		/// <summary>
		/// Server sends wait in 0.1 s steps until the server list has been merged into local
		/// counts, or its download has failed.
		/// </summary>
		private IEnumerator ReportAchievementToServer(AchievementStore achievement, Action<bool, string> callback)
		{
			if (string.IsNullOrEmpty(BaseServiceUrl))
			{
				ReportAchievement(achievement, callback);
				yield break;
			}

			while (_achievementsDownloaded == false)
			{
				yield return new WaitForSeconds(0.1f);
			}

			string url = string.Format("{0}/scores/reportAchievement", BaseServiceUrl);

			WWWForm postForm = new WWWForm();
			postForm.AddField("user_id", _userId);
			var scoreId = achievement.ScoreIds.Find(s => s.Platform == ScorePlatforms.Selrinia);
			postForm.AddField("achievement_id", scoreId.Id);
			// InvariantCulture keeps the decimal point a dot on every device locale, so 62.5 never
			// goes out as 62,5.
			postForm.AddField("percent_complete", achievement.PercentageComplete().ToString(CultureInfo.InvariantCulture));

			var www = new WWW(url, postForm);

			yield return www;

			if (!string.IsNullOrEmpty(www.error))
			{
				callback(false, www.error);
				yield break;
			}
			ScoreResponse response = JsonUtility.FromJson<ScoreResponse>(www.text);

			if (response != null)
			{
				if (response.error != null)
				{
					if (response.error.code != 0)
					{
						callback.Invoke(false, response.error.message);
					}
					else
					{
						ReportAchievement(achievement, callback);
					}
				}
				else
				{
					callback(false, "error is null");
				}
			}
			else
			{
				callback(false, "response is null");
			}
		}

		/// <summary>
		/// The first store that has the id under any platform wins, so server and Google ids both
		/// resolve.
		/// </summary>
		private AchievementStore FindAchievement(string achievementId)
		{
			return Achievements.FirstOrDefault(achievement => achievement.ScoreIds.Any(a => a.Id == achievementId));
		}

		/// <summary>
		/// The head is removed, on failure without retry, and the new head is sent; the flag is
		/// cleared once the queue is empty.
		/// </summary>
		private void ReportScoreCallback(bool success, string errorMessage)
		{
			if (success)
			{
				_leaderboardQueue.Dequeue();

				if (_leaderboardQueue.Count > 0)
				{
					LeaderboardStore leaderboard = _leaderboardQueue.Peek();
					StartCoroutine(ReportScoreToServer(leaderboard, ReportScoreCallback));
				}
				else
				{
					_scoreWaitingComplete = false;
				}
			}
			else
			{
				Debug.LogError(errorMessage);
				// Dropped without retry, as a sent head is, so that the items behind it go on.
				ReportScoreCallback(true, string.Empty);
			}
		}

		/// <summary>
		/// Same remove-then-send-next chain as ReportScoreCallback, over the achievement queue.
		/// </summary>
		private void ReportAchievementCallback(bool success, string errorMessage)
		{
			if (success)
			{
				_achievementQueue.Dequeue();

				if (_achievementQueue.Count > 0)
				{
					AchievementStore achievement = _achievementQueue.Peek();
					StartCoroutine(ReportAchievementToServer(achievement, ReportAchievementCallback));
				}
				else
				{
					_achievementWaitingComplete = false;
				}
			}
			else
			{
				Debug.LogError(errorMessage);
				// Dropped without retry, as a sent head is, so that the items behind it go on.
				ReportAchievementCallback(true, string.Empty);
			}
		}

#endregion

		/// <summary>
		/// A failed login does nothing, so no user id is set and no download starts.
		/// </summary>
		private void AuthenticateCallback(bool success)
		{
			if (success)
			{
				SetUserId(Social.localUser.id);
				Social.LoadAchievements(LoadAchievmentsCallback);
				Social.LoadAchievementDescriptions(LoadAchievementDescriptionsCallback);
			}
		}

		/// <summary>
		/// Through UpdateAchievement, a Google value above local progress raises it and one below
		/// queues a report; ids with no local store are skipped.
		/// </summary>
		private void LoadAchievmentsCallback(IAchievement[] achievements)
		{
			foreach (var achievement in achievements)
			{
				var achievementLocal = FindAchievement(achievement.id);
				if (achievementLocal != null)
				{
					achievementLocal.UpdateAchievement(achievement.percentCompleted);
				}
			}
		}

		/// <summary>
		/// Texts change only in memory and reach PlayerPrefs at the next SaveData.
		/// </summary>
		private void LoadAchievementDescriptionsCallback(IAchievementDescription[] achievements)
		{
			foreach (var achievement in achievements)
			{
				var storedAchievement = FindAchievement(achievement.id);
				if (storedAchievement != null)
				{
					storedAchievement.Title = achievement.title;
					storedAchievement.AchievedDescription = achievement.achievedDescription;
					storedAchievement.UnachievedDescription = achievement.unachievedDescription;
				}
			}
		}
	}
}
