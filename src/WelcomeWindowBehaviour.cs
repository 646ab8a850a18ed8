/*
 * Fills the welcome panel from the current account. It shows the greeting, the name, an experience
 * bar whose maximum is baseExp times level, the level number and the rank sprite. It then waits on
 * a ranking coroutine before writing the statistics text. Start runs again after each scene load,
 * so the panel refreshes.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class WelcomeWindowBehaviour : MonoBehaviour {
	public static WelcomeWindowBehaviour instance;
	
	public Text Welcome;
	public Text Username;
	public Slider experience;
	public Text Level;
	public Text Statistics;
	
	public Image Rank;
	
	void Awake()
	{
		instance = this;
	}
	
	void OnLevelWasLoaded()
	{
		Start();
	}
	
	void Start()
	{
		AccountUtility.GenerateGuest();
		instance.SetUserInfo(Authentication.instance.MyAccount.username, Authentication.instance.MyAccount.experience, Authentication.instance.MyAccount.level);

	}
	
	public void SetUserInfo(string username, float experience, int level)
	{
		Welcome.text = "Welcome back, " + username + "!";
		Username.text = username;
		
		// The bar's maximum grows linearly with level; with a baseExp of 100 at level 3 the bar
		// fills at 300.
		this.experience.maxValue = GameResources.instance.baseExp * level;
		this.experience.value = experience;
		
		Level.text = level.ToString();
		// Blank until the ranking coroutine finishes and fills it in.
		Statistics.text = string.Empty;
		
		Rank.sprite = GameResources.instance.GetRankSpriteByLevel(level);
		
		StartCoroutine(GetPositionInRanking());
	}
	
	IEnumerator GetPositionInRanking()
	{
		// Yielding on the nested coroutine delays the text until the ranking request has
		// completed.
		yield return StartCoroutine(Authentication.instance._GetPositionInRanking());
		
		Statistics.text = "Ranking: " + Authentication.instance.MyAccount.level + "\nKills: " + Authentication.instance.MyAccount.kills + "\nDeaths: " + Authentication.instance.MyAccount.deaths;
	}
}
