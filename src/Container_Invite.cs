/*
 * Shows one row of a friend-invite list. It looks up a friend by id, shows a name, and keeps a
 * checkbox whose on and off states add or remove that id in Panel_FBRequest. After a send,
 * InviteDone greys out the rows that were checked and stops them from being checked again.
 */
using UnityEngine;


public class Container_Invite : MonoBehaviour
{
	public string ID
	{ 
		get; 
		set;
	}
	
	public UISprite image;
	public UIButton checkButton;
	public UILabel nameLabel;
	public UISprite bg;

	private bool isChecked = false;
	private bool isInvited = false;

	private FacebookFriend friend;

	public void SetFriend(string id)
	{
		Debug.Log(id);
			
		isChecked = false;
		
		ID = id;
		
		// Takes the first friend with this id; when none matches, friend stays null and the label
		// keeps its previous text.
		friend = FacebookManager.Friends.Find(item => item.id == id);

		if (friend != null)
		{
			if (friend.firstName != string.Empty) 
			{
				nameLabel.text = friend.firstName;
			}
			else 
			{
				nameLabel.text = friend.lastName;
			}
		}
	}
	
	public void SetInvitableFriend(string id)
	{		
		isChecked = false;
		
		ID = id;

		friend = FacebookManager.InvitableFriends.Find(item => item.id == id);
		
		if (friend != null)
		{
			if (friend.firstName != string.Empty) 
			{
				nameLabel.text = friend.firstName;
			}
			else 
			{
				nameLabel.text = friend.lastName;
			}
		}
	}
	
	/// <summary>
	/// Needs a friend found by SetFriend or SetInvitableFriend first, because the sprite name is
	/// that friend's id.
	/// </summary>
	public void SetImage(UIAtlas atlas)
	{
		image.atlas = atlas;
		image.spriteName = friend.id;
	}
	
	public void ToggleButton()
	{
		isChecked = !isChecked;
		
		if (isChecked) 
		{
			CheckButtonOn();
		} 
		else 
		{
			CheckButtonOff();
		}
	}
	
	public void CheckButtonOn()
	{
		// Once InviteDone has marked the row invited, checking changes neither the sprite nor
		// Panel_FBRequest's ids.
		if (!isInvited) 
		{
			isChecked = true;
			checkButton.normalSprite = "checkbox_on";
			checkButton.hoverSprite = "checkbox_on";
		
			Panel_FBRequest.instance.AddID(ID);
		}
	}
	
	public void CheckButtonOff()
	{
		isChecked = false;
		checkButton.normalSprite = "checkbox_off";
		checkButton.hoverSprite = "checkbox_off";
		
		Panel_FBRequest.instance.RemoveID(ID);
	}
	
	/// <summary>
	/// Resets only the checkbox look and flag, so the id stays in Panel_FBRequest.
	/// </summary>
	public void CheckButtonOff_OnlyImage()
	{
		isChecked = false;
		checkButton.normalSprite = "checkbox_off";
		checkButton.hoverSprite = "checkbox_off";
	}
	
	public void InviteDone()
	{
		if (isChecked) 
		{
			isInvited = true;
			isChecked = false;
			
			checkButton.normalSprite = "checkbox_off";
			checkButton.hoverSprite = "checkbox_off";
			
			bg.color = Color.gray;
		
			checkButton.isEnabled = false;
		}
	}
}
