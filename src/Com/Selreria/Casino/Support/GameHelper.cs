/*
 * Rearranges a card-table screen around three seats (left user, right user and the player) by
 * moving UI objects between parent panels. SetPlayerCardMove(int) is the public entry: it moves
 * the "MeldPanel"-tagged card lists between the three meld panels, rotates the hand-card panels
 * one seat over, then sorts each meld panel. The private overloads differ in geometry: the
 * three-argument one turns a horizontal list vertical, the two-argument one mirrors a vertical
 * list to the other side, and the one-argument one turns a vertical list back to horizontal under
 * the player panel. SetChairRestore(int) applies the reverse rotation for the same chair number.
 */
using Com.Selreria.Casino.Common;
using UnityEngine;
using UnityEngine.UI;

namespace Com.Selreria.Casino.Support
{
    public class GameHelper
    {
        /// <summary>
        /// 누구의 BlackJack 창인지에 따라 카드배틀창 Layout을 Setting 한다.
        /// -> 시계방향 : 왼쪽사람, 중앙사람, 오른쪽사람(기본적으로 나)
        /// -> 반시계방향 : 왼쪽사람, 중앙사람, 오른쪽사람(기본적으로 나)
        /// </summary>
        /// <param name="chairNumber">BlackJack 참여자, 나</param>
        public static void SetPlayerCardMove(int chairNumber)
        {
            // All three arrays are collected before any object is reparented; otherwise a list
            // moved in an earlier call could be found again under its new parent and moved twice.
            GameObject[] leftTagList = SelreriaChain.findGameObjectsWithTag(GameAgent.Instance.LeftUserMeldPanel, "MeldPanel");
            GameObject[] rightTagList = SelreriaChain.findGameObjectsWithTag(GameAgent.Instance.RightUserMeldPanel, "MeldPanel");
            GameObject[] playerTagList = SelreriaChain.findGameObjectsWithTag(GameAgent.Instance.PlayerMeldPanel, "MeldPanel");
            // Chair 1: left's lists go to the player panel, the player's lists turn vertical on
            // the right, and right's lists are mirrored to the left. Any chair number other than 1
            // or 2 moves nothing, but the sorts below still run.
            if (chairNumber == 1)
            {
                SetPlayerCardMove(leftTagList);
                SetPlayerCardMove(playerTagList, "RIGHT", 1);
                SetPlayerCardMove(rightTagList, "LEFT");
            }
            else if (chairNumber == 2)
            {
                // Chair 2 is the opposite rotation: left's lists are mirrored to the right, the
                // player's lists turn vertical on the left, and right's lists return to the player
                // panel.
                SetPlayerCardMove(leftTagList, "RIGHT");
                SetPlayerCardMove(playerTagList, "LEFT", 2);
                SetPlayerCardMove(rightTagList);
            }

            SetHandCardPanelMove(chairNumber);

            // Sorting runs last, once every list is under its final parent, so each panel orders
            // its full new set of children.
            GameAgent.Instance.MeldPanelSort(GameAgent.Instance.LeftUserMeldPanel.tag);
            GameAgent.Instance.MeldPanelSort(GameAgent.Instance.RightUserMeldPanel.tag);
            GameAgent.Instance.MeldPanelSort(GameAgent.Instance.PlayerMeldPanel.tag);
        }
        /// <summary>
        /// Turns a horizontal card list from the player panel into a vertical column on a side
        /// panel. Any position other than "RIGHT" is treated as the left side.
        /// </summary>
        private static void SetPlayerCardMove(GameObject[] list, string position,int chairNumber)
        {
            GameObject meldPanel = null;
            Vector3 eulerAngles = Vector3.zero;
            Vector3 buttonAnchoredPosition = Vector3.zero;
            float cardMeldPanelPosX = 0f;
            float chairPosition = 0f;
            if (position == "RIGHT")
            {
                meldPanel = GameAgent.Instance.RightUserMeldPanel;
                eulerAngles = new Vector3(0, 0, 90);
                cardMeldPanelPosX = 50f;
                buttonAnchoredPosition = Helper.BottomCenter;
                chairPosition = 1f;
            }
            else
            {
                meldPanel = GameAgent.Instance.LeftUserMeldPanel;
                eulerAngles = new Vector3(0, 0, -90);
                cardMeldPanelPosX = -50f;
                buttonAnchoredPosition = Helper.TopCenter;
                chairPosition = -1f;
            }

            foreach (var meldPanelObject in list)
            {
                float posX = meldPanelObject.anchoredPosition().x;
                float posY = meldPanelObject.anchoredPosition().y;
                float sizeX = meldPanelObject.sizeDelta().x;
                float sizeY = meldPanelObject.sizeDelta().y;

                meldPanelObject.SetParent(meldPanel);
                // The old x becomes a negated y from a top-center anchor, so lists laid out left
                // to right now stack downward. Example: a panel at x=120 ends at (50, -120) on the
                // right or (-50, -120) on the left.
                meldPanelObject.anchoredPosition(cardMeldPanelPosX, posX * -1);
                meldPanelObject.sizeDelta(sizeY, sizeX);//Panel의 가로세로를 뒤집음
                meldPanelObject.anchorMax(Helper.TopCenter);
                meldPanelObject.anchorMin(Helper.TopCenter);

                Button[] buttons = meldPanelObject.GetComponentsInChildren<Button>();//카드List의 Button 객체 가져옴
                foreach (var button in buttons)
                {
                    float btnPosX = button.anchoredPosition().x;
                    float btnPosY = button.anchoredPosition().y;
                    button.gameObject.anchorMin(buttonAnchoredPosition);
                    button.gameObject.anchorMax(buttonAnchoredPosition);
                    // The button's x offset becomes its y offset, with the sign chosen by the
                    // side. Example: a button at x=40 becomes (0, 40) above bottom-center on the
                    // right, or (0, -40) below top-center on the left.
                    button.gameObject.anchoredPosition(0f, btnPosX * chairPosition);
                    button.transform.eulerAngles = eulerAngles;
                }
            }
        }

        /// <summary>
        /// Mirrors an already vertical list from one side panel to the other. The size is not
        /// swapped because the list is already vertical.
        /// </summary>
        private static void SetPlayerCardMove(GameObject[] list, string position)
        {
            GameObject meldPanel = null;
            Vector2 buttonAnchoredPosition = Vector2.zero;
            Vector3 eulerAngles = Vector3.zero;

            if (position == "RIGHT")
            {
                meldPanel = GameAgent.Instance.RightUserMeldPanel;
                buttonAnchoredPosition = Helper.BottomCenter;
                eulerAngles = new Vector3(0, 0, 90);
            }
            else if (position == "LEFT")
            {
                meldPanel = GameAgent.Instance.LeftUserMeldPanel;
                buttonAnchoredPosition = Helper.TopCenter;
                eulerAngles = new Vector3(0, 0, -90);
            }

            foreach (var meldPanelObject in list)
            {
                float posX = meldPanelObject.anchoredPosition().x;
                float posY = meldPanelObject.anchoredPosition().y;

                meldPanelObject.SetParent(meldPanel);
                // Only x is mirrored. Example: a list at (50, -120) on the right becomes (-50,
                // -120) on the left, which matches the x the three-argument overload uses for each
                // side.
                meldPanelObject.anchoredPosition(posX * -1, posY);

                Button[] buttons = meldPanelObject.GetComponentsInChildren<Button>();//카드List의 Button 객체 가져옴
                foreach (var button in buttons)
                {
                    float btnPosX = button.anchoredPosition().x;
                    float btnPosY = button.anchoredPosition().y;
                    button.gameObject.anchorMin(buttonAnchoredPosition);
                    button.gameObject.anchorMax(buttonAnchoredPosition);
                    // The y sign flips as the anchor switches between bottom-center and
                    // top-center. Example: a button at (0, 40) from the bottom becomes (0, -40)
                    // from the top.
                    button.gameObject.anchoredPosition(btnPosX, btnPosY * -1);
                    button.transform.eulerAngles = eulerAngles;
                }
            }
        }
        /// <summary>
        /// 처음 게임에 입장할 때 playerTag, meldPanel은 센터로 가게된다.
        /// </summary>
        /// <param name="list"></param>
        private static void SetPlayerCardMove(GameObject[] list)
        {
            // Reverses the three-argument overload: width and height are swapped back and
            // everything is anchored middle-left. This works from either side because only
            // absolute values are used.
            foreach (var meldPanelObject in list)
            {
                //RectTransform과 Vector3 간의 데이터형식 변경
                float posX = meldPanelObject.anchoredPosition().x;
                float posY = meldPanelObject.anchoredPosition().y;
                float sizeX = meldPanelObject.sizeDelta().x;
                float sizeY = meldPanelObject.sizeDelta().y;

                //처음 게임에 CardList가 Right로 돌아가있는 상태를 원래로 호출함
                meldPanelObject.SetParent(GameAgent.Instance.PlayerMeldPanel);
                meldPanelObject.sizeDelta(sizeY, sizeX);
                meldPanelObject.anchorMax(Helper.MiddleLeft);
                meldPanelObject.anchorMin(Helper.MiddleLeft);
                // Example: a list at (50, -120) or (-50, -120) returns to (120, 0).
                meldPanelObject.anchoredPosition(Mathf.Abs(posY), 0);

                Button[] buttons = meldPanelObject.GetComponentsInChildren<Button>();

                foreach (var button in buttons)
                {
                    float btnPosX = button.anchoredPosition().x;
                    float btnPosY = button.anchoredPosition().y;
                    button.gameObject.anchorMin(Helper.MiddleLeft);
                    button.gameObject.anchorMax(Helper.MiddleLeft);
                    // Example: a button at (0, 40) or (0, -40) returns to (40, 0) with no
                    // rotation.
                    button.gameObject.anchoredPosition(Mathf.Abs(btnPosY), 0);
                    button.transform.eulerAngles = new Vector3(0, 0, 0);
                }
            }
        }
        /// <summary>
        /// 위치가 변경된 이후 카드를 받은 후 캐릭터 카드가 개조식으로 배열됨을 각 멤버에 맞게 Layout 변경
        /// </summary>
        private static void SetHandCardPanelMove(int chairNumber)
        {
            // Moves each seat's "HandCard_Panel" to the next seat panel.
            GameObject leftLayout = SelreriaChain.FindChild(GameAgent.Instance.LeftUserPanel, "HandCard_Panel").gameObject;
            GameObject rightLayout = SelreriaChain.FindChild(GameAgent.Instance.RightUserPanel, "HandCard_Panel").gameObject;
            GameObject centerLayout = SelreriaChain.FindChild(GameAgent.Instance.CenterUserPanel, "HandCard_Panel").gameObject;

            // All three positions are read before anything moves, so each panel takes the original
            // position of the seat it moves into, not one already overwritten.
            Vector3 leftPosition = leftLayout.anchoredPosition();
            Vector3 rightPostion = rightLayout.anchoredPosition();
            Vector3 centerPosition = centerLayout.anchoredPosition();

            // Chair 1 cycle: left to center, right to left, center to right. Chair 2 below is the
            // reverse cycle.
            if (chairNumber == 1)
            {
                leftLayout.SetParent(GameAgent.Instance.CenterUserPanel);
                leftLayout.anchoredPosition(centerPosition);

                rightLayout.SetParent(GameAgent.Instance.LeftUserPanel);
                rightLayout.anchoredPosition(leftPosition);

                centerLayout.SetParent(GameAgent.Instance.RightUserPanel);
                centerLayout.anchoredPosition(rightPostion);
            }
            else if(chairNumber == 2)
            {
                leftLayout.SetParent(GameAgent.Instance.RightUserPanel);
                leftLayout.anchoredPosition(rightPostion);

                rightLayout.SetParent(GameAgent.Instance.CenterUserPanel);
                rightLayout.anchoredPosition(centerPosition);

                centerLayout.SetParent(GameAgent.Instance.LeftUserPanel);
                centerLayout.anchoredPosition(leftPosition);
            }
        }

        /// <summary>
        /// Reverses SetPlayerCardMove for the same chair number. It moves both the profile panel
        /// and the hand-card panel of each seat in the inverse cycle, then moves the meld lists
        /// back.
        /// </summary>
        public static void SetChairRestore(int chairNumber)
        {
            GameObject leftPanel = SelreriaChain.FindChild(GameAgent.Instance.LeftUserPanel, "UserProfile_Panel").gameObject;
            GameObject leftLayout = SelreriaChain.FindChild(GameAgent.Instance.LeftUserPanel, "HandCard_Panel").gameObject;
            GameObject rightPanel = SelreriaChain.FindChild(GameAgent.Instance.RightUserPanel, "UserProfile_Panel").gameObject;
            GameObject rightLayout = SelreriaChain.FindChild(GameAgent.Instance.RightUserPanel, "HandCard_Panel").gameObject;
            GameObject centerPanel = SelreriaChain.FindChild(GameAgent.Instance.CenterUserPanel, "UserProfile_Panel").gameObject;
            GameObject centerLayout = SelreriaChain.FindChild(GameAgent.Instance.CenterUserPanel, "HandCard_Panel").gameObject;

            // Every profile panel takes the left profile's anchored position, so all three seats
            // share one profile offset. Hand-card panels use the center position only when they
            // move into the center seat, and the left position otherwise.
            Vector3 leftPosition = leftPanel.anchoredPosition();
            Vector3 leftlayoutPosition = leftLayout.anchoredPosition();
            Vector3 centerlayoutPosition = centerLayout.anchoredPosition();

            #region Player가 시계방향 (옆,앞,자기)

            if (chairNumber == 1)
            {
                // Chair 1 inverse cycle: left to right, right to center, center to left. This
                // undoes the chair-1 rotation in SetHandCardPanelMove.
                leftPanel.SetParent(GameAgent.Instance.RightUserPanel);
                leftLayout.SetParent(GameAgent.Instance.RightUserPanel);

                leftPanel.anchoredPosition(leftPosition);
                leftLayout.anchoredPosition(leftlayoutPosition);

                // The VIP badge sits at x=77 only for the panel placed in the right seat. The
                // other two seats use the mirrored x=-77, with the same y.
                leftPanel.transform.FindChild("VIP_Panel").localPosition = new Vector2(77f, -96.3f);

                rightPanel.SetParent(GameAgent.Instance.CenterUserPanel);
                rightLayout.SetParent(GameAgent.Instance.CenterUserPanel);

                rightPanel.anchoredPosition(leftPosition);
                rightLayout.anchoredPosition(centerlayoutPosition);

                rightPanel.transform.FindChild("VIP_Panel").localPosition = new Vector2(-77f, -96.3f);


                centerPanel.SetParent(GameAgent.Instance.LeftUserPanel);
                centerLayout.SetParent(GameAgent.Instance.LeftUserPanel);

                centerPanel.anchoredPosition(leftPosition);
                centerLayout.anchoredPosition(leftlayoutPosition);

                centerPanel.transform.FindChild("VIP_Panel").localPosition = new Vector2(-77f, -96.3f);



                // After the chair-1 move, the right meld panel holds the player's lists, the left
                // holds right's, and the player panel holds left's. These calls send each group
                // back to where it started.
                GameObject[] leftTagList = SelreriaChain.findGameObjectsWithTag(GameAgent.Instance.LeftUserMeldPanel, "MeldPanel");
                GameObject[] rightTagList = SelreriaChain.findGameObjectsWithTag(GameAgent.Instance.RightUserMeldPanel, "MeldPanel");
                GameObject[] playerTagList = SelreriaChain.findGameObjectsWithTag(GameAgent.Instance.PlayerMeldPanel, "MeldPanel");

                SetPlayerCardMove(leftTagList, "RIGHT");
                SetPlayerCardMove(playerTagList, "LEFT", 1);
                SetPlayerCardMove(rightTagList);
            }

            #endregion
            #region Player가 반시계방향 (자기,앞,옆)

            else if (chairNumber == 2)
            {
                // Chair 2 inverse cycle: left to center, right to left, center to right. This
                // undoes the chair-2 rotation.
                leftPanel.SetParent(GameAgent.Instance.CenterUserPanel);
                leftLayout.SetParent(GameAgent.Instance.CenterUserPanel);

                leftPanel.anchoredPosition(leftPosition);
                leftLayout.anchoredPosition(centerlayoutPosition);

                leftPanel.transform.FindChild("VIP_Panel").localPosition = new Vector2(-77f, -96.3f);


                rightPanel.SetParent(GameAgent.Instance.LeftUserPanel);
                rightLayout.SetParent(GameAgent.Instance.LeftUserPanel);

                rightPanel.anchoredPosition(leftPosition);
                rightLayout.anchoredPosition(leftlayoutPosition);

                rightPanel.transform.FindChild("VIP_Panel").localPosition = new Vector2(-77f, -96.3f);


                centerPanel.SetParent(GameAgent.Instance.RightUserPanel);
                centerLayout.SetParent(GameAgent.Instance.RightUserPanel);

                centerPanel.anchoredPosition(leftPosition);
                centerLayout.anchoredPosition(leftlayoutPosition);

                // The center panel moves into the right seat here, so it receives the x=77 badge
                // position.
                centerPanel.transform.FindChild("VIP_Panel").localPosition = new Vector2(77f, -96.3f);

                GameObject[] leftTagList = SelreriaChain.findGameObjectsWithTag(GameAgent.Instance.LeftUserMeldPanel, "MeldPanel");
                GameObject[] rightTagList = SelreriaChain.findGameObjectsWithTag(GameAgent.Instance.RightUserMeldPanel, "MeldPanel");
                GameObject[] playerTagList = SelreriaChain.findGameObjectsWithTag(GameAgent.Instance.PlayerMeldPanel, "MeldPanel");

                // Inverse of the chair-2 meld move: left meld lists return to the player panel,
                // the player panel's lists turn vertical on the right, and right's lists are
                // mirrored left.
                SetPlayerCardMove(leftTagList);
                SetPlayerCardMove(playerTagList, "RIGHT", 2);
                SetPlayerCardMove(rightTagList, "LEFT");

                #endregion
            }
        }
        /// <summary>
        /// Performs the same side-to-side mirroring as the two-argument SetPlayerCardMove: x is
        /// mirrored, button y is flipped and the rotation is set by the side.
        /// </summary>
        private static void SetChairRestore(GameObject[] list, string position)
        {
            GameObject meldPanel = null;
            Vector2 buttonAnchoredPosition = Vector2.zero;
            Vector3 eulerAngles = Vector3.zero;

            if (position == "RIGHT")
            {
                meldPanel = GameAgent.Instance.RightUserMeldPanel;
                buttonAnchoredPosition = Helper.BottomCenter;
                eulerAngles = new Vector3(0, 0, 90);
            }
            else if (position == "LEFT")
            {
                meldPanel = GameAgent.Instance.LeftUserMeldPanel;
                buttonAnchoredPosition = Helper.TopCenter;
                eulerAngles = new Vector3(0, 0, -90);
            }

            foreach (var meldPanelObject in list)
            {
                //RectTransform과 Vector3 간의 데이터형식 변경
                float posX = meldPanelObject.anchoredPosition().x;
                float posY = meldPanelObject.anchoredPosition().y;

                //처음 게임에 CardList가 Right로 돌아가있는 상태를 원래로 호출함
                meldPanelObject.SetParent(meldPanel);
                meldPanelObject.anchoredPosition(posX * -1, posY);

                Button[] buttons = meldPanelObject.GetComponentsInChildren<Button>();

                foreach (var button in buttons)
                {
                    float btnPosX = button.anchoredPosition().x;
                    float btnPosY = button.anchoredPosition().y;
                    button.gameObject.anchorMin(buttonAnchoredPosition);
                    button.gameObject.anchorMax(buttonAnchoredPosition);
                    button.gameObject.anchoredPosition(btnPosX, btnPosY * -1);
                    button.transform.eulerAngles = eulerAngles;
                }
            }
        }

        /// <summary>
        /// Performs the same vertical-to-horizontal return as the one-argument SetPlayerCardMove,
        /// then sorts the player meld panel once after all lists have moved.
        /// </summary>
        private void SetChairRestore(GameObject[] list)
        {
            foreach (var meldPanelObject in list)
            {
                //RectTransform과 Vector3 간의 데이터형식 변경
                float posX = meldPanelObject.anchoredPosition().x;
                float posY = meldPanelObject.anchoredPosition().y;
                float sizeX = meldPanelObject.sizeDelta().x;
                float sizeY = meldPanelObject.sizeDelta().y;

                //처음 게임에 CardList가 Right로 돌아가있는 상태를 원래로 호출함
                meldPanelObject.SetParent(GameAgent.Instance.PlayerMeldPanel);
                meldPanelObject.sizeDelta(sizeY, sizeX);
                meldPanelObject.anchorMax(Helper.MiddleLeft);
                meldPanelObject.anchorMin(Helper.MiddleLeft);
                meldPanelObject.anchoredPosition(Mathf.Abs(posY), 0);

                Button[] buttons = meldPanelObject.GetComponentsInChildren<Button>();

                foreach (var button in buttons)
                {
                    float btnPosX = button.anchoredPosition().x;
                    float btnPosY = button.anchoredPosition().y;
                    button.gameObject.anchorMin(Helper.MiddleLeft);
                    button.gameObject.anchorMax(Helper.MiddleLeft);
                    button.gameObject.anchoredPosition(Mathf.Abs(btnPosY), 0);
                    button.transform.eulerAngles = new Vector3(0, 0, 0);
                }
            }
            GameAgent.Instance.MeldPanelSort(GameAgent.Instance.PlayerMeldPanel.tag);
        }
    }
}
