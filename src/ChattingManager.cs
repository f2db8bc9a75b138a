/*
 * Runs the in-game chat box. Text from the input field is sent to the game server as a chat
 * request. Both the reply to that send and chat pushed by the server pass through one handler,
 * which shows a reply only if its status is in an allow-list chosen by the scene. Each shown
 * message becomes a new row under the list panel and, while the box is collapsed, also fills a
 * one-line preview. Open and close tween the panel's height and position, and change the other
 * panels only when a tween ends.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;
using Com.Selreria.Casino.MessageSet;
using Com.Selreria.Casino.Support;

public class ChattingManager : MonoBehaviour
{
	private MasterAgent Master;
	public InputField input;
	public GameObject ListPanel;
	public GameObject ChattingPanel;

	// 채팅 창이 열렸을때 배경이 되는 패널
	public GameObject BackgroundPanel;
	public GameObject ChattingMessageBoxPanel;
	public GameObject ChatText_Image;
	public GameObject LastChatMessageText;


	public GameObject OpenPanel;
	public GameObject ClosePanel;

	private Hashtable ht;

	//채팅창 도킹 지점
	public Vector2 OpenPosVec;
	public Vector2 ClosePosVec;
	//채팅이 있는지 없는지
	private bool IS_ChatMessage = false;

	void Awake ()
	{
		Master = MasterAgent.Instance;
		ht = new Hashtable();

		// The scene name picks the accepted statuses; any other scene leaves ht empty, so every
		// chat reply is dropped there.
		if(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Room")
		{
			ht.Add("TCHS0", "TCHS0");
			ht.Add("TCHS1", "TCHS1");
			ht.Add("TCHS2", "TCHS2");
			ht.Add("TCHS3", "TCHS3");
			ht.Add("TCHS4", "TCHS4");
			ht.Add("TCHS5", "TCHS5");
			ht.Add("TCHS6", "TCHS6");
			ht.Add("TCHS7", "TCHS7");
			ht.Add("TCHS8", "TCHS8");
			ht.Add("TCHS9", "TCHS9");
		}
		else if(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Pontoon")
		{
			ht.Add("PCHS0", "PCHS0");
			ht.Add("PCHS1", "PCHS1");
			ht.Add("PCHS8", "PCHS8");
			ht.Add("PCHS9", "PCHS9");
		}

		Master.ChattingMessageCallBack = new MasterAgent.ServerCallbackMessage(ServerChattingResponse);

		//모바일에서는 채팅을 보내면 키보드가 작아지면서 다시 채팅 관련 키가 보여진다.
		//이걸 막기위한 옵션을 AddListener로 우회했다.

		if(Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
		{
			input.onEndEdit.AddListener(OnEndEdit);
		}
	}

	void Start()
	{
		input.onEndEdit.AddListener(delegate(string text)
		{
			// onEndEdit also fires when focus is lost, so this listener sends only when Enter is
			// pressed in that same frame.
			if(Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
			{
				if(string.IsNullOrEmpty(input.text)) return;

				MasterAgent.Instance.GameSocketSend(new REQ_Chat(input.text), (string res) =>
				{
					// The field is cleared only once the server answers.
					input.text = string.Empty;
					ServerChattingResponse(res);
				});
			}

		});
	}

	void OnEndEdit(string msg)
	{
		if(string.IsNullOrEmpty(input.text)) return;

		Master.GameSocketSend(new REQ_Chat(input.text), (string res) =>
		{
			input.text = string.Empty;
			ServerChattingResponse(res);
		});
	}

	void ServerChattingResponse(string json)
	{
		var res = Newtonsoft.Json.JsonConvert.DeserializeObject<RES_Chat>(json);

		if(res == null || string.IsNullOrEmpty(res.serverStatus) || !ht.ContainsKey(res.serverStatus))
		{
			return;
		}

		SetChatMessage(res.userId, res.message, res.userName);
	}

	//내부에서 채팅을 할때
	//내부에서 채팅을 입력하게 되면 채팅을 보낸다.
	//채팅을 보냈다는 응답이 오게 되면 채팅을 클라이언트 쪽에서 처리한다.

	public void SetChatMessage(long userId, string message, string userName = "")
	{
		// Rows are only added here and nothing in this class removes them, so the list keeps
		// growing.
		var o = Helper.PrefabLoad("Prefabs/Game/ChattingMessage_Text", ListPanel);

		string t = string.Empty;
		
		// Example: userName "P1" and message "hi" give "P1 : hi"; an empty name shows just "hi".
		if(string.IsNullOrEmpty(userName))
		{
		 	t = message;
		}
		else
		{
			t = userName + " : " + message;
		}
		

		o.GetComponent<Text>().font = (Font)Resources.Load("Font/ALLER_RG");
		o.GetComponent<Text>().text = t;
		
		//채팅창에 대화가 있는것을 표시하기 위해
		IS_ChatMessage = true;
		
		input.text = string.Empty;
		
		ChatText_Image.SetActive(false);
		
		// OpenPanel is active only while the box is collapsed; when the box is open,
		// ChatPanelClose fills the preview from the newest row instead.
		if(OpenPanel.activeSelf)
		{
			LastChatMessageText.SetActive(true);
			LastChatMessageText.GetComponent<Text>().text = t;
		}
	}

	public void ChatPanelOpen()
	{
		OpenPanel.SetActive(false);

		// Height grows to 455 while the move to OpenPosVec starts in OnStart; both take 0.3 s, so
		// they end together.
		SelreriaChain.rectTransform(ChattingPanel).DOSizeDelta(new Vector2(SelreriaChain.sizeDelta(ChattingPanel).x, 455), 0.3f).OnStart(() =>
		{
			//안읽은 채팅 읽었다고 표시함
			//당연한 거지만 이폼에 더이상 표시하지 않아도 된다.
			LastChatMessageText.SetActive(false);
			SelreriaChain.rectTransform(ChattingPanel).DOAnchorPos(OpenPosVec, 0.3f);
		}).OnComplete(() => 
		{
			ClosePanel.SetActive(true);
			ChattingMessageBoxPanel.SetActive(true);
			BackgroundPanel.SetActive(true);
		});
	}

	public void ChatPanelClose()
	{
		ClosePanel.SetActive(false);

		SelreriaChain.rectTransform(ChattingPanel).DOAnchorPos(ClosePosVec, 0.3f).OnStart(() =>
		{
			SelreriaChain.rectTransform(ChattingPanel).DOSizeDelta(new Vector2(SelreriaChain.sizeDelta(ChattingPanel).x, 55), 0.3f);
		}).OnComplete(() => 
		{
			OpenPanel.SetActive(true);

			if(IS_ChatMessage)
			{
				ChatText_Image.SetActive(false);
				
				LastChatMessageText.SetActive(true);

				// The last Text under ListPanel is the newest row, because SetChatMessage appends
				// rows in order.
				var messages = ListPanel.GetComponentsInChildren<Text>();
				LastChatMessageText.GetComponent<Text>().text = messages[messages.Length - 1].text;
			}

			ChattingMessageBoxPanel.SetActive(false);
			BackgroundPanel.SetActive(false);
		});
	}
}
