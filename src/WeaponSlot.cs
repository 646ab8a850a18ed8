/*
 * Represents one weapon in a loadout picker. At Start it binds to the GameWeapons entry at index
 * WeaponId, unlocks it by rank, and marks it selected if the loadout already holds a weapon of
 * that name. Each frame it shows the selected, unselected or locked sprite. A click adds or
 * removes the weapon in ConnectMenu's loadout, which is capped at three.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class WeaponSlot : MonoBehaviour, IPointerClickHandler {
	
	public Sprite selected;
	public Sprite unselected;
	public Sprite locked;
	
	public Image Ico;
	public GameObject Lock;
	
	public bool IsSelected;
	
	public int WeaponId;
	
	private Weapon weapon;
	
	void Start()
	{
		// Picks the element whose index equals WeaponId, giving null when WeaponId is out of
		// range.
		weapon = GameResources.instance.GameWeapons.Find(w => GameResources.instance.GameWeapons.IndexOf(w) == WeaponId);
		
		if(weapon != null)
		{
			if(AccountUtility.IsEnoughLevel(Authentication.instance.MyAccount, GetComponent<LevelRequirement>().Level)) weapon.IsUnlocked = true;
			else weapon.IsUnlocked = false;
			
			if(weapon.IsUnlocked) Lock.SetActive(false);
			else Lock.SetActive(true);
			
			Ico.sprite = weapon.Icon;
			
			Weapon current = ConnectMenu.instance.Loadout.Find(w => w.Name == weapon.Name);
			
			if(current != null) IsSelected = true;
		}
		else
		{
			// Deactivating the slot also stops Update, which reads weapon without a null check.
			gameObject.SetActive(false);
		}
	}
	
	void Update()
	{
		if(weapon.IsUnlocked)
		{
			if(IsSelected) GetComponent<Image>().sprite = selected;
			else GetComponent<Image>().sprite = unselected;
		}
		else
		{
			GetComponent<Image>().sprite = locked;
		}
	}
	
	public void OnPointerClick(PointerEventData data)
	{
		// With three weapons equipped, a click on one of them still passes through so it can be
		// removed; any other weapon is refused.
		if(ConnectMenu.instance.Loadout.Count == 3)
		{
			Weapon current = ConnectMenu.instance.Loadout.Find(w => w.Name == weapon.Name);
			
			if(current == null)
			{
				IngameFeedback.instance.ShowFeedback("You can't equip more than 3 weapons at the same time!", 4f);
				return;
			}
		}
		
		if(GetComponent<DemoRequirement>() == null)
		{
			if(weapon != null && weapon.IsUnlocked)
			{
				if(!IsSelected)
				{
					IsSelected = true;
					ConnectMenu.instance.Loadout.Add(weapon);
				}
				else
				{
					IsSelected = false;
					// Removes by name, so every loadout entry sharing this weapon's name is
					// dropped.
					ConnectMenu.instance.Loadout.RemoveAll(w => w.Name == weapon.Name);
				}
			}
			else
			{
				if(!weapon.IsUnlocked)
					IngameFeedback.instance.ShowFeedback("Requirement:\nRank " + GetComponent<LevelRequirement>().Level, 1f);
				
				Debug.Log("Weapon is null or is locked");
			}
		}
		else
		{
			IngameFeedback.instance.ShowFeedback("Requirement:\n" + GetComponent<DemoRequirement>().Requirement, 1f);
		}
	}
}
