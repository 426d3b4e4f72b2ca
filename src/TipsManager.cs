/*
 * Serves random tips. The constructor seeds from the current millisecond and picks a starting
 * index. Next draws a fresh index each time, so repeats are possible, and Current returns the last
 * pick.
 */
using System;
using UnityEngine;

public class TipsManager
{
	private string[] tipsList;
	private int tipsIndex;
	private System.Random rand;
	
	public TipsManager (string[] tips)
	{
		rand = new System.Random ((DateTime.Now.Millisecond));
		tipsList = tips;
		tipsIndex = rand.Next (tipsList.Length);
	}
	
	public string Next {
		get {
			if (tipsList == null)
				return null;
			
			tipsIndex = rand.Next (tipsList.Length);
			return tipsList [tipsIndex];
		}
	}
	
	public string Current {
		get {
			if (tipsList == null)
				return null;
			
			return tipsList [tipsIndex];
		}
	}
}
