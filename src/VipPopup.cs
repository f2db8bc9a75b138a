/*
 * Fills the VIP grade screen from one user/vip request made on wake. It sets the name, points and
 * grade label, moves a highlight with a scale tween behind the current grade's column, adds a
 * shine to that grade's icon, and fills a per-grade reward table. Grades map to column indexes 0
 * to 5 from bronze to vvip, and that index picks the expiry cell, highlight position and icon. A
 * NOT_FOUND_USER reply shows an error; other non-OK codes change nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using DG.Tweening;
using Com.Selreria.Casino.Common;
using Com.Selreria.Casino.Support;
using Com.Selreria.Casino.MessageSet;

public class VipPopup : PopupManager
{
	private MasterAgent Master;
	public Image UserImage;
	public Text UserNameText;
	public Text GradeText;
	public Text PointText;
	public Image MyGradeBGImage;
	public Sprite ShineSprite;

	public GameObject[] VIPIconList;

	public Text[] VipPointsRequiredList;
	public Text[] ExpirationDateList;
	public Text[] ExtraBonusChipList;
	public Text[] BonusChipsTimeList;
	public Text[] BonusChipsLimitList;
	public Text[] LoginBonusCouponList;
	public Text[] LoginVipPointList;

	/// <summary>
	/// One highlight position per grade column, indexed by BonusGrade.
	/// </summary>
	private Vector3[] BGPositionList = new Vector3[] {	
		new Vector3(-280f, 42f, 0f),
		new Vector3(-112f, 42f, 0f),
		new Vector3( 52f, 42f, 0f),
		new Vector3(220, 42f, 0f),
		new Vector3(385, 42f, 0f),
		new Vector3(549, 42f, 0f)
	};

	void Awake()
	{
		Master = MasterAgent.Instance;
		Request_VIP();
		open ();
	}

	private void Request_VIP()
	{
		Master.HttpSend<RES_Vip>("user/vip", true, new REQ_Vip(),
			res =>
			{
				if (res.code == "OK")
				{
					UserNameText.text = res.name;
					PointText.text = Helper.FormatComma(res.vipPoint);
					// Every expiry cell starts as "-" so only the current grade's cell shows a
					// date, and vvip shows none.
					foreach(Text text in ExpirationDateList)
					{
						text.text = "-";
					}

					// An unknown grade string keeps index 0 and leaves GradeText unchanged, so the
					// bronze column is highlighted.
					int BonusGrade = 0;
					switch(res.grade)
					{
						case "bronze":
							BonusGrade = 0;
							GradeText.text = "Bronze";
							break;
						case "silver":
							BonusGrade = 1;
							GradeText.text = "Silver";
							break;
						case "gold":
							BonusGrade = 2;
							GradeText.text = "Gold";
							break;
						case "platinum":
							BonusGrade = 3;
							GradeText.text = "Platinum";
							break;
						case "vip":
							BonusGrade = 4;
							GradeText.text = "Vip";
							break;
						case "vvip":
							BonusGrade = 5;
							GradeText.text = "VVip";
							break;
					}
					if (res.grade != "vvip")
					{
						ExpirationDateList[BonusGrade].text = "<color=#FF0000FF>" + Helper.ChangeDate(res.expirationDate, "MM/dd/yyyy") + "</color>";
					}
					MyGradeBGImage.transform.localPosition = BGPositionList[BonusGrade];
					MyGradeBGImage.transform.DOScale(Helper.DefaultScale, 0.3f).SetEase(Ease.InOutBack);

					VIPIconList[BonusGrade].AddComponent<ComponentShine>();
					ComponentShine componentShine = VIPIconList[BonusGrade].GetComponent<ComponentShine>();
					componentShine.ShineWidth = 10f;
					componentShine.ShineAngle = 325;
					componentShine.Speed = 4f;
					componentShine.OscillationDelay = 1.5f;
					componentShine.ShineSprite = ShineSprite;
					componentShine.ShineColor.a = 0.3f;

					// gradeList entry i fills column i, so each Text array needs at least
					// gradeList.Count entries.
					for (int i=0; i<res.gradeList.Count; ++i)
					{
						VipPointsRequiredList[i].text = Helper.FormatComma(res.gradeList[i].vipPointsRequired);
						ExtraBonusChipList[i].text = "+" + res.gradeList[i].bonusChip.ToString() + " Chip";
						// bonusChipTime is split by 60 into parts shown with H and Min labels: 90
						// gives "1H 30Min", 45 gives "45Min" and 120 gives "2H". Zero matches no
						// branch and leaves the cell unchanged.
						int BonusMinutes = res.gradeList[i].bonusChipTime / 60;
						int BonusSeconds = (res.gradeList[i].bonusChipTime % 60);
						if (BonusMinutes == 0 && BonusSeconds != 0)
						{
							BonusChipsTimeList[i].text = BonusSeconds.ToString() + "Min";
						}
						else if (BonusMinutes != 0)
						{
							if (BonusSeconds == 0)
							{
								BonusChipsTimeList[i].text = BonusMinutes.ToString() + "H";
							}
							else
							{
								BonusChipsTimeList[i].text = BonusMinutes.ToString() + "H " + BonusSeconds.ToString() + "Min";
							}
						}
						BonusChipsLimitList[i].text = res.gradeList[i].bonusChipLimit.ToString() + " Times";

						// Zero amounts show "-" rather than a +0 entry.
						if(res.gradeList[i].loginBonusCoupon == 0)
						{
							LoginBonusCouponList[i].text = "-"; 
						}
						else
						{
							LoginBonusCouponList[i].text = "+"+res.gradeList[i].loginBonusCoupon.ToString() + " Chip";
						}

						if (res.gradeList[i].loginVipPoint == 0)
						{
							LoginVipPointList[i].text = "-";
						}
						else
						{
							LoginVipPointList[i].text = Helper.FormatComma(res.gradeList[i].loginVipPoint) + " Points";
						}

					}

					Helper.ImageLoad(UserImage, res.imageUrl);
				}
				else if (res.code == "NOT_FOUND_USER")
				{
					Helper.ShowModalPopup("NOT_FOUND_USER", "ERROR", MODAL_TYPE.OK_ONLY, null);
				}
			});
	}
}
