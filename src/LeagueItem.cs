/*
 * Holds one league row's UI elements, its id, its end date and the JSON it came from.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Boomlagoon.JSON;

public class LeagueItem : MonoBehaviour {
	
	public long Id;
	public Image PrivateImage;
	public Text NameText;
	public Text PlayersText;
	public Text TimeLeftText;
	
	public DateTime EndDate;
	public JSONObject JsonObj;
}
