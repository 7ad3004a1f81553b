/*
 * Singleton hub that routes ad, share, invite and purchase callbacks to the game and menu
 * controllers. ShowRewardedVideoAd stores a reward type and asks AdsManager to play;
 * OnShowRewardedVideoAd then dispatches on that stored type and clears it, so the two must be
 * called as a pair in that order. One-time rewards, invite timing and ad flags persist through
 * PlayerPrefs.
 */
using UnityEngine;
using System;

public class Extension : MonoBehaviour
{
	private static Extension instance;

	public GiftAnimation gift;
	
	public GameController gc;

	public MenuController mc;

	private string type = "null";

	public static Extension Instance
	{
		get {return instance;}
	}

	void Awake()
	{
		// Each Awake overwrites instance, so the most recently awakened Extension is the one
		// returned.
		instance = this;
	}

	void Start()
	{
	}
    /////////////////video

    public void ShowRewardedVideoAd(string type) {
		this.type = type;

		if(type.Equals("Continue")){
			// AdsContinue stays 1 until the reward callback sets it back to 0.
			PlayerPrefs.SetInt("AdsContinue", 1);
		}

		AdsManager.Instance.ShowVideo();
	}

	public void OnShowRewardedVideoAd()
	{
		PlayerPrefs.SetInt("AdsContinue", 0);
				
		Log.Instance.AdCount();
		FireBaseManager.Instance.LogWatchAd(type);

		if(type == "Continue"){
			gc.Ads_Continue();
		} 
		else if(type == "Double"){
			gc.DoubleCoin();
		}
		else if(type == "Reward"){
			mc.Reward();
		}
		else if(type == "FreeCoin"){
			mc.FreeCoin();	
		} 
		else if(type == "Unlock"){
			mc.gameObject.GetComponent<GameModeSelector>().UnlockModeByAds();
		}
		else if(type == "Quest"){
			Quest.Instance.Reset();
		}

		// After clearing, a second callback with no new request matches no branch and grants
		// nothing.
		type = string.Empty;
	}
	/////////////////facebook

	public void Share()
	{
	}
	
	public void OnShare()
	{
		// The share gift is granted at most once, since SHARED? persists after the first share.
		if(PlayerPrefs.GetInt("SHARED?", 0) == 0){
			gift.Set(10);
			
			PlayerPrefs.SetInt("SHARED?", 1);
			PlayerPrefs.Save();
		}
	}
	
	public void Invite()
	{
		FBManager.Instance.Invite();
	}

	public void OnInvite()
	{
		DateTime time = DateTime.Now;

		if(PlayerPrefs.HasKey("LastTimeInvite")){
			DateTime lastTime = DateTime.Parse(PlayerPrefs.GetString("LastTimeInvite"));			

			TimeSpan span = time.Subtract(lastTime);

			// Invites within 20 minutes of the last rewarded one return early, with no reward and
			// no count increase.
			if(span.TotalMinutes < 20){
				return;
			}
		}

		PlayerPrefs.SetString("LastTimeInvite", DateTime.Now.ToString());

		int count = Log.Instance.totalInviteCount;

		// Reward tapers with earlier invites: 0 gives 30, 1 gives 20, 2 gives 10, 3 to 10 give 2,
		// and above 10 nothing, though the count still rises.
		if(count == 0){
			gift.GetComponent<GiftAnimation>().Set(30);
		} 
		else if(count == 1){
			gift.GetComponent<GiftAnimation>().Set(20);
		}
		else if(count == 2){
			gift.GetComponent<GiftAnimation>().Set(10);
		}
		else if(count > 2 && count <= 10){
			gift.GetComponent<GiftAnimation>().Set(2);
		}
		
		Log.Instance.InviteCount();
	}

	///////////////Leaderboard
	public void ShowLeaderBoard()
	{
	}

	public void SubmitScore(int mode, int score)
	{
	}
	
	///////////////IAP
	public void RestorePurchase()
	{
	}
	
	public void Purchase(string item)
	{
		Purchaser.Instance.Buy(item);
	}
	
	public void OnPurchase(string item)
	{
		FireBaseManager.Instance.LogPurchaseItem(item);

		// The fifth child of the menu's misc object is closed for coin packs before the gift
		// plays.
		GameObject store = mc.misc.transform.GetChild(4).gameObject;
		
		if(item.Equals("rr_2000coins")){
			store.active = false;
			mc.holder.active = true;
			gift.GetComponent<GiftAnimation>().Set(200);
		}
		else if(item.Equals("rr_5000coins")){
			store.active = false;
			mc.holder.active = true;
			gift.GetComponent<GiftAnimation>().Set(500);
		}
		else if(item.Equals("rr_15000coins")){
			store.active = false;
			mc.holder.active = true	;
			gift.GetComponent<GiftAnimation>().Set(1500);
		}
		else if(item.Equals("rr_remove_ads")){
			if(PlayerPrefs.GetInt("NoAds", 0) == 0){
				PlayerPrefs.SetInt("NoAds", 1);
			}			
		}
		else if(item.Equals("rr_fury_mode")){
			// Mode items map to PurchaseMode indices 1 through 5.
			mc.gameObject.GetComponent<GameModeSelector>().PurchaseMode(1);
		}
		else if(item.Equals("rr_dark_mode")){
			mc.gameObject.GetComponent<GameModeSelector>().PurchaseMode(2);
		}
		else if(item.Equals("rr_eye_mode")){
			mc.gameObject.GetComponent<GameModeSelector>().PurchaseMode(3);
		}
		else if(item.Equals("rr_invisible_mode")){
			mc.gameObject.GetComponent<GameModeSelector>().PurchaseMode(4);
		}
		else if(item.Equals("rr_end_mode")){
			mc.gameObject.GetComponent<GameModeSelector>().PurchaseMode(5);
		}
	}

	public void RateGame()
	{
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.examplestudio.Challenge.Freegame");
	}
}
