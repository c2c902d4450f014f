using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Heyzap;

/// <summary>
/// Wraps Heyzap banner, interstitial and rewarded video calls.
/// </summary>
public class AdManager : SingletonMonoBehaviour<AdManager>
{
	private Action<bool> _callback = null;

	[NonSerialized]
	public int LocalGamesPlayed;//The amount of local games played by the player

	[NonSerialized]
	public int LiveGamesPlayed;//The amount of live games played by the player

	[NonSerialized]
	public int SocialGamesPlayed;//The amount of social games played by the player

	public RectTransform AdWatchedPrefab;

	private int _localGamesNeeded;
	private int _liveGamesNeeded;
	private int _socialGamesNeeded;

	private void Start()
	{
		HeyzapAds.Start("YOUR_HEYZAP_PUBLISHER_ID", 0);

		// Reports the result to the callback set last. Other ad states are ignored.
		HZIncentivizedAd.AdDisplayListener listener = delegate (string adState, string adTag) {
			if (adState.Equals("incentivized_result_complete"))
			{
				_callback(true);
			}
			if (adState.Equals("incentivized_result_incomplete"))
			{
				_callback(false);
			}
		};

		HZIncentivizedAd.SetDisplayListener(listener);
		RequestVideo ();
	}

	public void RemoveAds()
	{
		DestroyBanner();
	}

	public void CreateAndShowBanner ()
	{
		ShowBannerView();
	}

	public void HideBanner()
	{
		HideBannerView();
	}
		
	public void ShowBanner()
	{
		ShowBannerView();
	}

	public void ShowInsterstitialAd()
	{
		ShowInterstitial();
	}

	public void RequestAndShowVideoAd(Action<bool> callback)
	{
		_callback = callback;
		RequestVideo();
		// Stopping by name first keeps a single polling loop when a video is requested again.
		StopCoroutine("ShowVideoLoop");
		StartCoroutine("ShowVideoLoop");
	}

	private void RequestVideo()
	{
		HZIncentivizedAd.Fetch();
	}

	/// <summary>
	/// Polls every 0.5 s until a video is ready, with no time limit, unless the panel that asked
	/// for it is destroyed meanwhile.
	/// </summary>
	private IEnumerator ShowVideoLoop()
	{
		while (!HZIncentivizedAd.IsAvailable())
		{
			yield return new WaitForSeconds(0.5f);
			if (_callback.Target is UnityEngine.Object requester && requester == null)
			{
				yield break;
			}
		}
		HZIncentivizedAd.Show();
	}

	private void ShowBannerView()
	{
		HZBannerShowOptions showOptions = new HZBannerShowOptions();
		showOptions.Position = HZBannerShowOptions.POSITION_BOTTOM;
		HZBannerAd.ShowWithOptions(showOptions);
	}

	private void HideBannerView()
	{
		HZBannerAd.Hide();
	}
		
	private void DestroyBanner()
	{
		HZBannerAd.Destroy();
	}

	private void ShowInterstitial()
	{
		HZInterstitialAd.Show();
	}
}
