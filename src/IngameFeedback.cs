/*
 * Shows a timed message panel. ShowFeedback stores the text and duration, and Update counts the
 * time down, keeping the Image and child Text visible until it reaches zero. It then hides both
 * and clears IsOpened.
 */
using UnityEngine;
using UnityEngine.UI;

public class IngameFeedback : MonoBehaviour {
	public static IngameFeedback instance;
	float timer;
	string msg;
	
	public bool IsOpened;
	
	void Awake()
	{
		instance = this;
	}
	
	void Update()
	{
		timer -= Time.deltaTime;
		if(timer<=0)
		{
			GetComponent<Image>().enabled = false;
			GetComponentInChildren<Text>().enabled = false;
			timer = 0;
			IsOpened = false;
		}
		else
		{
			GetComponent<Image>().enabled = true;
			GetComponentInChildren<Text>().enabled = true;
			GetComponentInChildren<Text>().text = msg;
		}
	}
	
	public void ShowFeedback(string msg, float duration)
	{
		this.msg = msg;
		timer = duration;
		IsOpened = true;
	}

	/// <summary>
	/// The panel is hidden on the next Update, when the timer is found to be zero.
	/// </summary>
	public void CloseFeedback()
	{
		timer = 0;
	}
}
