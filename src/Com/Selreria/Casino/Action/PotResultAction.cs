/*
 * Applies a pot result. On success it updates the player's chip values and removes from
 * GameInfo.potList every pot whose code is in the response. On failure for the chair of the player
 * looked up with long.MinValue, it clears that player's bet flag and shows the bet button again.
 */
namespace Com.Selreria.Casino.Action
{
	using Com.Selreria.Casino;
	using Com.Selreria.Casino.Common;
	using Com.Selreria.Casino.MessageSet;
	using Com.Selreria.Casino.Support;
    using DG.Tweening;
    using UnityEngine;

	public class PotResultAction : BaseAction
	{
		public override void Action(BaseMessage message)
		{
			base.Action(message);

			RES_PotResult res = message as RES_PotResult;
			Player player = GameMaster.GetPlayer(res.userId);


			if (res.isSuccess)
			{
				player.SetChip(res.potChip);
				player.UserChipText.text = Helper.FormatComma(res.userChip);
				// Iterates backwards so RemoveAt does not shift pots that are still unchecked.
				for (int i = GameInfo.potList.Count - 1; i >= 0; i--)
				{
					bool flag = false;
					Pot pot = GameInfo.potList[i];
					foreach (int potCode in res.potCodeList)
					{
						if (pot.code == potCode)
						{
							flag = true;
							break;
						}
					}

					if (flag)
					{
						GameInfo.potList.RemoveAt(i);
					}
				}
				return;
			}
			if (!res.isSuccess && res.chairNumber == GameMaster.GetPlayer(long.MinValue).chairNumber)
			{
				player.IS_Bet = false;
				SelreriaChain.SetActive(GameMaster.BetButton, true);
				MasterAgent.Log("ServerStatus ======> " + res.serverStatus);
				MasterAgent.Log("ServerMessage ======> " + res.localeMessage);
			}
		}
	}
}
