/*
 * Sends a user question from two input fields to the server and closes the popup on success. Awake
 * looks up the master agent and the canvas by object name. Send posts the request and destroys the
 * popup only when the reply code is OK, while Close destroys it without sending anything.
 */
using Com.Selreria.Casino.Exception;
using Com.Selreria.Casino.MessageSet;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 자주 받은 질문 관련 팝업
/// </summary>
public class QandAPopup : MonoBehaviour
{
    // ====================================================================
    // *                           [  Field  ]                            *
    // ====================================================================

    private MasterAgent Master;

    /// <summary>
    /// This is the parent for error messages raised while handling the server reply.
    /// </summary>
    private GameObject Canvas;

    public InputField Target_Inputfield;
    public InputField Content_Inputfield;

    // ====================================================================
    // *                     [  Initialization Method  ]                  *
    // ====================================================================

    private void Awake()
    {
        // Master Setting
        Master = GameObject.Find( "MasterAgent" ).gameObject.GetComponent<MasterAgent>();

        // Canvas GameObject Setting
        Canvas = GameObject.Find( "Canvas" ).gameObject;
    }

    void Start ()
    {

    }
	
	void Update ()
    {

    }



    // ====================================================================
    // *                         [  Custom Method  ]                      *
    // ====================================================================

    /// <summary>
    /// 자주 받은 질문 - 전송 버튼 클릭시 호출
    /// </summary>
    public void Send()
    {
        // The title comes from Target_Inputfield and the body from Content_Inputfield, and both
        // are sent with the current user id; empty fields are sent as they are.
        REQ_OptionQnA req = new REQ_OptionQnA();

        req.userId = Com.Selreria.Casino.Common.UserInfo.userId;
        req.title = Target_Inputfield.text;
        req.content = Content_Inputfield.text;

        Master.HttpSend<RES_PlayNow>( "option/QnA", true, req, ( res ) =>
        {
            try
            {
                // Any other code leaves the popup open so the text can be sent again; the reply is
                // parsed as RES_PlayNow, and only its code is read.
                if( res.code == "OK" )
                {
                    Destroy( gameObject );
                }
            }
            catch( System.Exception e )
            {
                // Exceptions thrown in the reply handler are shown on the canvas instead of
                // escaping the callback.
                SelreriaException.ShowMessage( e, Canvas.transform, string.Empty );
            }
        } );
    }

    /// <summary>
    /// 자주 받은 질문 - 닫기 버튼 클릭시 호출
    /// </summary>
    public void Close()
    {
        Destroy( gameObject );
    }
}
