using UnityEngine;
using UnityEngine.UI;
using Com.Selreria.Casino.MessageSet;
using Com.Selreria.Casino.Support;

/// <summary>
/// A tile in the recommended friends strip; Data holds the server record it was built from.
/// </summary>
public class FriendRecommendInfo : MonoBehaviour {
    /// <summary>이름 텍스트</summary>
    public Text UserNameText;

    /// <summary>ID 텍스트</summary>
    public Text UserIdText;

    /// <summary>이미지 오브젝트</summary>
    public Image UserPhotoImage;

    /// <summary>RecommendFriend가 반환하는 정보가 들어가있는 변수</summary>
    public RecommendList Data;

    /// <summary>
    /// 프로필 버튼을 클릭했을 때 호출되는 함수
    /// </summary>
    /// <param name="obj"></param>
    public void ShowProfileButtonAct(Text obj) {
        // The text passed in is the user ID label, which the profile popup reads.
        Helper.ShowProfilePopup(obj);
    }
}
