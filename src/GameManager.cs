using UnityEngine;
using Prime31;

/// <summary>
/// Game manager.
/// 
/// Stores the current game instance, 
/// </summary>
public static class GameManager
{
		/// <summary>
		/// A single shared instance holds all state; replacing it through the setter swaps every
		/// setting and record at once.
		/// </summary>
		private static GameAA aa = new GameAA ();

		public static GameAA AA {
				get { return aa; }
				set { aa = value; }
		}	
}
