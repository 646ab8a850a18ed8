/*
 * Steps one ConnectMenu setting, round duration or max players depending on type, as an index into
 * its options list. Next and Previous move the index by one, staying within 0 to Count−1, then
 * Feed shows the option at that index. With 4 time options, for example, Next stops at index 3.
 */
using UnityEngine;
using UnityEngine.UI;

public class IntegerSettingController : MonoBehaviour {
	public SettingType type;
	public Text text;

	public void Next()
	{
		if(type == SettingType.Minutes)
		{
			if(ConnectMenu.instance.roundDuration+1<=ConnectMenu.instance.timeOptions.Count-1)
				ConnectMenu.instance.roundDuration++;
		}
		else
		{
			if(ConnectMenu.instance.maxPlayers+1<=ConnectMenu.instance.maxPlayersOptions.Count-1)
				ConnectMenu.instance.maxPlayers++;
		}
		Feed();
	}

	public void Previous()
	{
		if(type == SettingType.Minutes)
		{
			if(ConnectMenu.instance.roundDuration-1>=0)
				ConnectMenu.instance.roundDuration--;
		}
		else
		{
			if(ConnectMenu.instance.maxPlayers-1>=0)
				ConnectMenu.instance.maxPlayers--;
		}
		Feed();
	}

	public void Feed()
	{
		if(type == SettingType.Minutes)
		{
			text.text = ConnectMenu.instance.timeOptions[ConnectMenu.instance.roundDuration].ToString();
		}
		else
		{
			text.text = ConnectMenu.instance.maxPlayersOptions[ConnectMenu.instance.maxPlayers].ToString();
		}
	}
}
