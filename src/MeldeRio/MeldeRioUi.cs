using UnityEngine;

namespace MeldeRio
{
	/// <summary>
	/// The achievements panel, the first child of the ScoreManager prefab. It lists each
	/// achievement with its progress.
	/// </summary>
	public class MeldeRioUi : MonoBehaviour
	{
		/// <summary>
		/// Hides the panel; Init calls it with false, so there is nothing to animate.
		/// </summary>
		public void TransitionOut(bool animate)
		{
			gameObject.SetActive(false);
		}

		public void ShowAchievements()
		{
			gameObject.SetActive(true);
			Debug.Log(string.Format("Achievements: {0} of {1} unlocked", ScoreManager.Instance.AchievementsUnlocked, ScoreManager.Instance.TotalAchievements));
			foreach (var achievement in ScoreManager.Instance.GetAchievements())
			{
				Debug.Log(string.Format("  {0}: {1:0.#}%", achievement.Id, achievement.PercentageComplete()));
			}
		}
	}
}
