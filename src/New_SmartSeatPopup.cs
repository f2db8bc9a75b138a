/*
 * Lists smart-seat rooms as chip buttons and joins the one chosen. Awake opens the popup and
 * fetches the list; entry i sets up Chips[i], graying out disabled rooms and wiring enabled ones
 * to show a cover and call SmartSeatJoinButtonClick. A successful join clears GameInfo, stores the
 * server url and table id, opens a game socket, and loads the Room scene once it connects. A
 * failed join removes the cover and shows a modal.
 */
using Com.Selreria.Casino.Agent;
using Com.Selreria.Casino.Common;
using Com.Selreria.Casino.MessageSet;
using Com.Selreria.Casino.Support;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using I2.Loc;

public class New_SmartSeatPopup : PopupManager
{
    public GameObject[] Chips;
    MasterAgent Master;

    void Awake()
    {
        open();
        Master = MasterAgent.Instance;

        Master.HttpSend<RES_SmartSitList>("smartseat/list", false, new REQ_SmartSitList(), (res) =>
        {
            // Chips needs at least as many entries as the list; any extra chips keep their
            // inspector state.
            for (int i = 0; i < res.smartSeatList.Count; i++)
            {
                GameObject chip = Chips[i];
                Button chipButton = chip.GetComponent<Button>();

                string currRoomId = res.smartSeatList[i].id;
                // Copying i and the id into locals gives each listener its own values; a C#
                // for-loop variable is shared across iterations, so capturing i would give every
                // listener the final value.
                int chipIndex = i;
                if (res.smartSeatList[i].isEnabled)
                {
                    chipButton.onClick.AddListener(delegate
                    {
                        SelreriaChain.SetActive(chip.transform.FindChild("Cover_Image"), true);
                        SmartSeatJoinButtonClick(currRoomId, chipIndex);
                    });

                    chip.transform.FindChild("Chip_Image").GetComponent<Image>().color = new Color(1, 1, 1, 1);
                }
                else
                {
                    // A disabled room is tinted gray and gets no listener, so clicking it does
                    // nothing.
                    chip.transform.FindChild("Chip_Image").GetComponent<Image>().color = new Color(0.5f, 0.5f, 0.5f, 1);
                }
            }
        });
    }

    private void SmartSeatJoinButtonClick(string id, int index)
    {
        // Loading
        Master.OpenLoading();
        Master.HttpSend<RES_SmartSeatJoin>("smartseat/join", true, new REQ_SmartSeatJoin(id), (resMessage) =>
        {
            if (resMessage.code == "OK")
            {
                //==>Destroy Game Info
                GameInfo.Clear();


                UserInfo.gameServerUrl = resMessage.gameServerUrl;
                GameInfo.tableId = resMessage.tableId;

                var key = UserInfo.userId.ToString();

                // The socket key is the user id as text, except on the PUBLISH server, where the
                // access token is used.
                if (Global.TargetServer == Global.TargetServerType.PUBLISH)
                {
                    key = UserInfo.accessToken;
                }


                // The socket is created before the connect call that uses it.
                Master.GameSoecketCreate();
                Master.GameSocketConnect(UserInfo.gameServerUrl, key, delegate
                {
                    Master.audioAgent.stopAudio();
                    StartCoroutine(LoadGame());
                });
                // Popup state is cleared right after the connect starts, without waiting for the
                // connect callback.
                PopupController.IsPopup = false;
                PopupController.PopupList.Clear();
            }
            else
            {
                // The loading screen is closed only on failure; on success it stays up until
                // LoadGame closes it.
                Master.CloseLoading();
                SelreriaChain.SetActive(Chips[index].transform.FindChild("Cover_Image"), false);
                if (resMessage.code == "NOT_FOUND_TABLE")
                {
                    Helper.ShowModalPopup("NOT_FOUND_TABLE", "ERROR", MODAL_TYPE.OK_ONLY);

                }

                else if (resMessage.code == "NOT_ENOUGH_CHIP")
                {
                    Helper.ShowModalPopup(ScriptLocalization.Get("modal.unableJoin"),ScriptLocalization.Get("modal.notice"), MODAL_TYPE.OK_ONLY);
                }

            }
        });
    }

    /// <summary>
    /// Waits one second, then loads the Room scene asynchronously, yielding a frame at a time until
    /// it is done, and then closes the loading screen.
    /// </summary>
    private IEnumerator LoadGame()
    {
        Master.OpenLoading();
        yield return new WaitForSeconds(1f);
        AsyncOperation async = SceneManager.LoadSceneAsync("Room");

        while (!async.isDone)
        {
            yield return true;
        }
        if (async.isDone)
        {
            Master.CloseLoading();
            yield return async;
        }
    }
}
