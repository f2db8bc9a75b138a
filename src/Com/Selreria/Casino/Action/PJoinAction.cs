/*
 * Handles the server's join reply. On success it hides the loading panel and records the table id
 * and bet limits in PGameInfo. It also updates the limit and shoe texts, configures the betting
 * chips and fills each empty chair listed in the reply with its occupant. PGameInfo.isJoin is read
 * before it is set, so the play-now panel opens only while isJoin is still false and the table's
 * state is neither READY nor END. The private chip helpers turn server BetChip lists into
 * chair-keyed ChipSet dictionaries for a chair's bet, pair and insurance chip stacks.
 */
using Com.Selreria.Casino.Common;
using Com.Selreria.Casino.MessageSet;
using Com.Selreria.Casino.Support;
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Com.Selreria.Casino.Action
{
    public class PJoinAction : BaseAction
    {
        public PJoinAction()
        {
           
        }

        public override void Action(BaseMessage message)
        {
            base.Action(message);

            // The message must really be a PRES_Join; any other BaseMessage makes this cast throw
            // InvalidCastException.
            PRES_Join res = (PRES_Join)message;

            PGameAgent _agent = PGameAgent.Instance;

            // A failed join changes nothing: the loading panel stays up and no state is written.
            if (!res.isSuccess)
                return;

            _agent.LoadingPanel.SetActive(false);
            Master.audioAgent.PlayAudio("EC_Join", 1.0f);

            // This must run before isJoin is set true below, or the panel could never open.
            if (!PGameInfo.isJoin && !res.gameState.Equals(P_GAMESTATE.READY) && !res.gameState.Equals(P_GAMESTATE.END))
            {
                PGameMaster.PlayNowPanel.SetActive(true);
            }

            PGameInfo.isJoin = true;
            PGameInfo.tableId = res.tableId;
            // Only the formatted amount sits inside the color tag, so the MIN and MAX labels keep
            // the default text color.
            PGameMaster.MinBetText.text = "MIN <color=#8080ff>" + Support.Helper.FormatComma(res.baseBetChip) + "</color>";
            PGameMaster.MaxBetText.text = "MAX <color=#8080ff>" + Support.Helper.FormatComma(res.maxBetChip) + "</color>";
            PGameMaster.ShoeCountText.text = res.shoeCardCount.ToString();

            // The numeric limits are stored here; the texts above are for display only.
            PGameInfo.minChip = res.baseBetChip;
            PGameInfo.maxChip = res.maxBetChip;
            // The arguments go max first, then base, which is the reverse of the fields above.
            PGameMaster.bettingManager.BettingChipSetting(res.maxBetChip, res.baseBetChip);

            // A null list leaves every chair as it was.
            if (res.tableUserInfoList != null)
            {
                for (int i = 0; i < res.tableUserInfoList.Count; i++)
                {
                    P_TableUserInfo sitInfo = res.tableUserInfoList[i];

                   // Entries whose chair GetChair does not return are skipped, as are chairs
                   // already marked Is_Sit, so a join never overwrites an occupied chair.
                   Chair chair = PGameMaster.GetChair(sitInfo.chairNumber);

                    if (chair != null && !chair.Is_Sit)
                    {
                        chair.UserId = sitInfo.userId;
                        chair.UserName = sitInfo.userName;
                        chair.UserChip = sitInfo.userChip;
                        chair.ImageUrl = sitInfo.imageUrl;

                        // Only the seat whose turn it is becomes PlayingChairNumber and gets its
                        // remaining turn time; every other seat is reset with no turn and zero
                        // time.
                        if (sitInfo.isTurn)
                        {
                            PGameInfo.PlayingChairNumber = sitInfo.chairNumber;
                            chair.SetChairInfo(sitInfo.isTurn, sitInfo.remainTurnTime);
                        }
                        else
                        {
                            chair.SetChairInfo(false, 0);
                        }

                        // This hides the sit area and shows the bet area, the same pair of
                        // switches the sit handler applies.
                        chair.SitArea.SetActive(false);
                        chair.BetArea.SetActive(true);

                    }
                }
            }
        }

        /// <summary>
        /// Builds four chair-keyed dictionaries: the main bet from betChip, plus up to three double
        /// chips from doubleChipList positions 0, 1 and 2. Any fourth or later entry is ignored.
        /// Dictionary.Add throws ArgumentException if two list entries share a chairNumber.
        /// </summary>
        private void SetChip(List<BetChip> list, Chair chair)
        {
            Dictionary<int, ChipSet> GetChip = new Dictionary<int, ChipSet>();
            Dictionary<int, ChipSet> GetChip_Double_01 = new Dictionary<int, ChipSet>();
            Dictionary<int, ChipSet> GetChip_Double_02 = new Dictionary<int, ChipSet>();
            Dictionary<int, ChipSet> GetChip_Double_03 = new Dictionary<int, ChipSet>();

            for (int i = 0; i < list.Count; i++)
            {
                ChipSet chip = new ChipSet();
                chip.ChipValue = list[i].betChip;

                int _chairNumber = list[i].chairNumber;
                GetChip.Add(_chairNumber, chip);

                // A null or empty doubleChipList adds nothing to the three double dictionaries for
                // that entry.
                if (list[i].doubleChipList != null && list[i].doubleChipList.Count != 0)
                {
                    int _doubleChipCount = list[i].doubleChipList.Count;

                    for (int j = 0; j < list[i].doubleChipList.Count; j++)
                    {
                        if (j == 0)
                        {
                            ChipSet doubleChip_01 = new ChipSet();
                            doubleChip_01.ChipValue = list[i].doubleChipList[0];

                            GetChip_Double_01.Add(_chairNumber, doubleChip_01);

                        }
                        else if (j == 1)
                        {
                            ChipSet doubleChip_02 = new ChipSet();
                            doubleChip_02.ChipValue = list[i].doubleChipList[1];
                            GetChip_Double_02.Add(_chairNumber, doubleChip_02);

                        }
                        else if (j == 2)
                        {
                            ChipSet doubleChip_03 = new ChipSet();
                            doubleChip_03.ChipValue = list[i].doubleChipList[2];
                            GetChip_Double_03.Add(_chairNumber, doubleChip_03);

                        }

                    }
                }

                // The main bet goes to stack 0 of BetChip; the three double dictionaries go to the
                // three stacks of DoubleBetChip_01.
                chair.BetChip[0].AddChipBundle(GetChip, false);
                chair.DoubleBetChip_01[0].AddChipBundle(GetChip_Double_01, false);
                chair.DoubleBetChip_01[1].AddChipBundle(GetChip_Double_02, false);
                chair.DoubleBetChip_01[2].AddChipBundle(GetChip_Double_03, false);

            }
        }

        /// <summary>
        /// Builds the dictionaries the same way as SetChip, but the target depends on cardIndex. A
        /// cardIndex of 1 fills BetChip[1] and DoubleBetChip_01. A cardIndex of 2 fills BetChip[2]
        /// and DoubleBetChip_02 and shows the second double area. Any other cardIndex places
        /// nothing.
        /// </summary>
        private void SetSplitChip(List<BetChip> list, int cardIndex, Chair chair)
        {
            Dictionary<int, ChipSet> GetChip = new Dictionary<int, ChipSet>();
            Dictionary<int, ChipSet> GetChip_Double_01 = new Dictionary<int, ChipSet>();
            Dictionary<int, ChipSet> GetChip_Double_02 = new Dictionary<int, ChipSet>();
            Dictionary<int, ChipSet> GetChip_Double_03 = new Dictionary<int, ChipSet>();

            for (int i = 0; i < list.Count; i++)
            {
                ChipSet chip = new ChipSet();
                chip.ChipValue = list[i].betChip;

                int _chairNumber = list[i].chairNumber;
                GetChip.Add(_chairNumber, chip);

                if (list[i].doubleChipList != null && list[i].doubleChipList.Count != 0)
                {
                    int _doubleChipCount = list[i].doubleChipList.Count;

                    for (int j = 0; j < list[i].doubleChipList.Count; j++)
                    {
                        if (j == 0)
                        {
                            ChipSet doubleChip_01 = new ChipSet();
                            doubleChip_01.ChipValue = list[i].doubleChipList[0];

                            GetChip_Double_01.Add(_chairNumber, doubleChip_01);

                        }
                        else if (j == 1)
                        {
                            ChipSet doubleChip_02 = new ChipSet();
                            doubleChip_02.ChipValue = list[i].doubleChipList[1];
                            GetChip_Double_02.Add(_chairNumber, doubleChip_02);

                        }
                        else if (j == 2)
                        {
                            ChipSet doubleChip_03 = new ChipSet();
                            doubleChip_03.ChipValue = list[i].doubleChipList[2];
                            GetChip_Double_03.Add(_chairNumber, doubleChip_03);
                        }

                    }
                }

                if (cardIndex == 1)
                {
                    chair.BetChip[1].AddChipBundle(GetChip, false);
                    chair.DoubleBetChip_01[0].AddChipBundle(GetChip_Double_01, false);
                    chair.DoubleBetChip_01[1].AddChipBundle(GetChip_Double_02, false);
                    chair.DoubleBetChip_01[2].AddChipBundle(GetChip_Double_03, false);
                }
                else if (cardIndex == 2)
                {
                    chair.BetChip[2].AddChipBundle(GetChip, false);
                    chair.DoubleBetChip_02[0].AddChipBundle(GetChip_Double_01, false);
                    chair.DoubleBetChip_02[1].AddChipBundle(GetChip_Double_02, false);
                    chair.DoubleBetChip_02[2].AddChipBundle(GetChip_Double_03, false);
                    chair.DoubleBetArea_02_Object.SetActive(true);
                }
            }
        }

        /// <summary>
        /// Makes one chair-keyed ChipSet per list entry and adds them as a single bundle to the
        /// chair's PairChip; duplicate chair numbers make Add throw.
        /// </summary>
        private void SetPairChip(List<BetChip> list, Chair chair)
        {
            Dictionary<int, ChipSet> GetChip = new Dictionary<int, ChipSet>();

            for (int i = 0; i < list.Count; i++)
            {
                ChipSet chip = new ChipSet();
                chip.ChipValue = list[i].betChip;

                int _chairNumber = list[i].chairNumber;
                GetChip.Add(_chairNumber, chip);
            }

            chair.PairChip.AddChipBundle(GetChip, false);
        }

        /// <summary>
        /// Builds the same chair-keyed dictionary as SetPairChip; besides the chair's own stack, it
        /// is added to the InsuranceChipList slot for the chair.
        /// </summary>
        private void SetInsuranceChip(List<BetChip> list, Chair chair)
        {
            Dictionary<int, ChipSet> GetChip = new Dictionary<int, ChipSet>();

            for (int i = 0; i < list.Count; i++)
            {
                ChipSet chip = new ChipSet();
                chip.ChipValue = list[i].betChip;

                int _chairNumber = list[i].chairNumber;
                GetChip.Add(_chairNumber, chip);
            }

            chair.PairChip.AddChipBundle(GetChip, false);
            // ChairNumber is 1-based and the list is 0-based, so chair 3 uses element 2.
            PGameMaster.InsuranceChipList[chair.ChairNumber - 1].AddChipBundle(GetChip, false);
        }
    }
}
