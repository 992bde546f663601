/*
 * Holds one shared instance of the class, reached through Instance, alongside two static integers
 * that start at zero.
 */
using UnityEngine;

namespace A
{
	public class IgawGUI
	{
		const string sampleLorem = @"Lorem ipsum dolor sit amet, consectetur adipisicing elit";
		
		public static int IgawPromotionIdx = 0;
		public static int IgawPromotionMission = 0;
		
		public static IgawGUI Instance
		{
			get
			{
				return SingletonHolder.instance;
			}
		}
		
		private class SingletonHolder
		{
			internal static readonly IgawGUI instance;
			
			/// <summary>
			/// The holder's static constructor runs once, on first access to Instance, so the
			/// instance is built lazily.
			/// </summary>
			static SingletonHolder()
			{
				instance = new IgawGUI(); 
			}           
		}
	}
}
