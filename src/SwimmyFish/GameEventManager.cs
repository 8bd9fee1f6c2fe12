/*
 * Static publish/subscribe hub: listeners subscribe to the four parameterless events, and each
 * Trigger method raises its event only when it has a subscriber, since invoking a null event would
 * throw. ClearEvents drops every subscriber at once.
 */
using UnityEngine;

namespace SwimmyFish
{
	public static class GameEventManager
	{
		public delegate void GameEvent();
		
		public static event GameEvent PlayerCrash;
		
		public static event GameEvent UpdateScore;
		
		public static event GameEvent ChangeGameState;
		
		public static event GameEvent AddLife;
		
		public static void TriggerPlayerCrash()
		{
			if(PlayerCrash != null)
			{
				PlayerCrash();
			}
		}
		
		public static void TriggerUpdateScore()
		{
			if(UpdateScore != null)
			{
				UpdateScore();
			}
		}
		
		public static void TriggerChangeState()
		{
			if(ChangeGameState != null)
			{
				ChangeGameState();
			}
		}
		
		public static void TriggerAddLife()
		{
			if(AddLife != null)
			{
				AddLife();
			}
		}
		
		public static void ClearEvents()
		{
			PlayerCrash = null;
			UpdateScore = null;
			ChangeGameState = null;
			AddLife = null;
		}
		
	}
}
