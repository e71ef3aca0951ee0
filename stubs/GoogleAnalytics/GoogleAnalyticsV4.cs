// Stands in for the Google Analytics V4 plug-in's component: sends nothing; logs each hit and keeps it in `hits`.
using System.Collections.Generic;
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
	public List<string> hits = new List<string>();

	void Keep(string hit)
	{
		hits.Add(hit);
		Debug.Log("GA hit: " + hit);
	}

	public void StartSession()
	{
		Keep("session start");
	}

	public void StopSession()
	{
		Keep("session stop");
	}

	public void DispatchHits()
	{
	}

	public void LogScreen(string title)
	{
		Keep("screen " + title);
	}

	public void LogEvent(EventHitBuilder builder)
	{
		Keep(builder.ToString());
	}

	public void LogTransaction(TransactionHitBuilder builder)
	{
		Keep(builder.ToString());
	}
}
