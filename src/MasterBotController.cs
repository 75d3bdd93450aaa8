///\brief Central Bot Controller for aggregating bot ids.
///
///Central bot controller for managing bot references by id
using UnityEngine;
using System.Collections.Generic;

///Central Bot Controller, represents a class that
///aggregates bot ids so that they may be referenced across the network
public class MasterBotController : MonoBehaviour
{
	/// <summary>
	/// IDs start at 0 and are never reused; each registration takes the next one.
	/// </summary>
	int botIdCounter_;
	Dictionary<int, SimpleBot> botList_ = new Dictionary<int, SimpleBot>();
	 
	/*Segments out logic such that only the MasterBotController needs to deal
	 *with individual references of bots.  On creation, register bot with
	 *master bot controller, which returns a botid for that bot, and then store it.
	 */ 
	public int RegisterBot(SimpleBot bot)
	{
	    botList_[botIdCounter_]  = bot;
	    return botIdCounter_++;
	}
	
	//Can be used if bots are killed.
	public void UnregisterBot(int botId)
	{
		// The key stays with a null value, so GetBot returns null for a removed bot as well as for
		// an unknown ID.
		botList_[botId] = null;
	}
	
	public SimpleBot GetBot(int botId)
	{
		if (botList_.ContainsKey(botId))
		{
			return botList_[botId];
		}
		return null;
	}
}
