/*
 * Static state for a dealer table game: join, sit, deal and betting-phase flags, the insurance,
 * split, surrender and double options, timers, and the chair lists of seated and betting players.
 * Clear(isOut) resets the round. With isOut true, the default, it also forgets the table by
 * clearing isJoin and tableId; with false it keeps both, so the player stays at the same table.
 */
using System.Collections.Generic;
using Com.Selreria.Casino.MessageSet;
using Com.Selreria.Casino.Support;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace Com.Selreria.Casino.Common
{
	public class PGameInfo
	{
		private static string _tableId;



		public static bool isJoin;
		public static bool isSit;
		public static bool isDeal;
		public static bool isRebet;

		public static long minChip;
		public static long maxChip;

        public static bool Is_Play;
        public static bool Is_Bet;
        public static bool Is_FirstBet;
        public static bool Is_BettingTime;
        public static bool Is_ShuffleTime;
        public static bool Is_DealerTurnTime;
        public static bool Is_Insurance;

        public static bool Is_LeaveRequest;

        public static bool Is_BettingTimeStand;

        public static bool Is_SplitON;
        public static bool Is_SurrenderON;
        public static bool Is_DoubleON;

        /// <summary>
        /// As in GameInfo, DEV and LOCAL substitute a fixed default id on read while the stored id
        /// is empty.
        /// </summary>
        public static string tableId
		{
			get {
				if (Global.TargetServer == Global.TargetServerType.DEV || Global.TargetServer == Global.TargetServerType.LOCAL)
				{
					if (string.IsNullOrEmpty(_tableId))
                    {
						_tableId = "pontoon_1";
					}
				}
				return _tableId;
			}
			set
			{
				_tableId = value;
			}
		}

		public static float betTime = 0f;
        public static float totalBetTime = 0f;
        public static int turnTime = 10;
        public static int mainChairNumber = 0;
        public static int PlayingChairNumber;

        public static List<int> sitChairList = new List<int>();
        public static List<int> betChairList = new List<int>();

		public static void Clear(bool isOut = true)
		{
			if (isOut)
			{
				isJoin = false;
				tableId = string.Empty;
			}
            // Clear leaves Is_BettingTime, Is_LeaveRequest, Is_BettingTimeStand, the chip limits,
            // the bet and turn timers and PlayingChairNumber as they are.
            isRebet = false;
			isDeal = false;
			isSit = false;

            Is_Play = false;
            Is_ShuffleTime = false;
            Is_DealerTurnTime = false;
            Is_Insurance = false;
            Is_FirstBet = false;
            Is_Bet = false;

            Is_SplitON = false;
            Is_SurrenderON = false;
            Is_DoubleON = false;

            mainChairNumber = 0;

            // The lists are emptied in place rather than replaced, so any other reference to them
            // sees them empty too.
            sitChairList.Clear();
            betChairList.Clear();
        }
	}
}
