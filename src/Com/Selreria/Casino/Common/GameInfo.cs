/*
 * Static state for the current card table, shared without any instance: phase flags, draw and turn
 * timers, bet chips, chip limits, pots and mission cards. Clear resets part of it. Fields it does
 * not touch, such as isSit, potList, turnTime and the mission fields, keep their values.
 */
using System.Collections.Generic;
using Com.Selreria.Casino.MessageSet;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace Com.Selreria.Casino.Common
{
	public class GameInfo
	{
		/// <summary>
		/// 새판
		/// </summary>
		public static bool isNewPot;
		/// <summary>
		/// 드로우
		/// </summary>
		public static bool isDraw;
		/// <summary>
		/// 셔플
		/// </summary>
		public static bool isShuffle;
		/// <summary>
		/// 게임결과
		/// </summary>
		public static bool isGameResult;

		public static bool isRoom;

		public static bool isJoin;
		public static bool isSit;

		public static int drawTime = 30;
		public static string cardName = "PLAIN";
		public static int missionMultiFly;

		public static bool isMeld;

		public static bool isReconnection;

		public static long betChip;

		private static string _tableId = string.Empty;

		/// <summary>
		/// On DEV and LOCAL, an empty id is replaced by a fixed default on read and kept; on other
		/// targets an empty id is returned as is.
		/// </summary>
		public static string tableId {
			get {
                if (Global.TargetServer == Global.TargetServerType.DEV || Global.TargetServer == Global.TargetServerType.LOCAL)
                {
					if (string.IsNullOrEmpty(_tableId))
                    {
						_tableId = "t1_10_46";
					}
				} 
                return _tableId;
			}
			set {
				_tableId = value;
			}
		}

		public static List<Pot> potList;

		public static bool isMeldAction;

		public static int turnTime;

		public static int deckCardCount;

		public static long minUserChip;
		public static long maxUserChip;

		private static int _chairNumber = int.MinValue;

		public static void Clear()
		{
			isDraw = false;
			isJoin = false;
			isRoom = false;
			isShuffle = false;
			isMeld = false;
			betChip = int.MinValue;
			// Setting the id to empty here means the next read on DEV or LOCAL gives the default
			// table again.
			tableId = string.Empty;
		}

		/* 미션.
         * */
		public static bool isMission;

		/// <summary>
		/// 미션카드 리스트
		/// </summary>
		public static string[] missionCards;
	}
}
