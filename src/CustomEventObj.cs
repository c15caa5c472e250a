/*
 * An event object carrying a string type, plus the UI event type names as static strings.
 */
using UnityEngine;

public class CustomEventObj : CustomEvent
{
	/// <summary>
	/// The base gets an empty string and type is set afterwards; with no argument the type stays
	/// empty.
	/// </summary>
	public CustomEventObj(string eventType = "") : base(string.Empty)
	{
		this.type = eventType;
	}
	
	/// <summary>
	/// Event types are compared as strings; AndroidManager dispatches UI_UPDATE after a verified
	/// purchase changes cash.
	/// </summary>
	public static string UI_UPDATE              		= "UI_UPDATE";
	public static string UI_OPEN_SHOP           		= "UI_OPEN_SHOP";
	public static string UI_ENCHANT_RESULT      		= "UI_ENCHANT_RESULT";
	public static string UI_RANDOM_LEVELUP      		= "UI_RANDOM_LEVELUP";
	public static string UI_EQUIP	            		= "UI_EQUIP";
	public static string UI_PARTY_CHANGED       		= "UI_PARTY_CHANGED";
	public static string UI_OPEN_FRIEND_TAB     		= "UI_OPEN_FRIEND_TAB";
	public static string UI_SELECT_HISTORY_SLOT    		= "UI_SELECT_HISTORY_SLOT";

	public static string UI_MSG_NEW_UPDATE      		= "UI_MSG_NEW_UPDATE";
	public static string UI_MISSION_NEW_UPDATE      	= "UI_MISSION_NEW_UPDATE";
	public static string UI_FRIEND_TAP_NEW				= "UI_FRIEND_TAP_NEW";
	public static string UI_CLICK_CHARACTER		      	= "UI_CLICK_CHARACTER";
	public static string UI_SELECT_CHARACTER_SLOT	    = "UI_SELECT_CHARACTER_SLOT";
	public static string UI_SELL_CHARACTER		      	= "UI_SELL_CHARACTER";
	public static string UI_REPOSITION_CHARACTERLIST  	= "UI_REPOSITION_CHARACTERLIST";
	public static string UI_GAME_MODE			      	= "UI_GAME_MODE";
}
