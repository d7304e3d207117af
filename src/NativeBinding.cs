using UnityEngine;

#region enum
public enum NativeMessageType
{
	Unknown,
	Message,
	ImageMessage
}

public enum NativeAction
{
	//Market Action : 베이스 및 아이템 구매
	Unknown,
	LoasdStore,
	
	//무기 구입
	InAppPurchase001,
	InAppPurchase002,
	InAppPurchase003,
	InAppPurchase004,
	
	//황금 총알 구입
	InAppPurchaseC01,
	InAppPurchaseC02,
	InAppPurchaseC03,
	
	//무기 인게임 구입
	InAppBuyWeapon2,
	InAppBuyWeapon3,
	InAppBuyWeapon4,
	InAppBuyWeapon5,
	InAppBuyWeapon6,
	
	//총알 인게임 구입
	InAppBuyInGameBullet1,
	InAppBuyInGameBullet2,
	InAppBuyInGameBullet3,
	InAppBuyInGameBullet4,
	
	//기능성 아이템
	InAppWakePetInGame,
	InAppCallFoxInGame,
	
	InAppRebirth,
	InAppBySlingshot5,
	InAppBySlingshot30,
	InAppBySlingshotMax,
	
	InAppBuyGift,
	InAppBuyTool,
	
	InAppBuyGift2,
	InAppBuyGift3,
	
	//스킬 구매
	InAppUpgradeSkill1,
	InAppUpgradeSkill2,
	InAppUpgradeSkill3,
	InAppUpgradeSkill4,
	
	//보너스 모드 진행
	InAppBuyAnnie,
	InAppBuyAuto,

	Rating,
	MoreGame,
	ShowGameCenter,

	Init,
	Authorized,
	Login,
	LoginWebview,
	LocalUser,
	Friends,
	SendMessage,
	SendImageMessage,
	SendInviteImageMessage,
	PostToKakaoStory,
	GetExecuteUrl,
	Logout,
	Unregister,
	
	//결제 API
	Token,
	
	ShowAlertMessage,
}
#endregion

public struct FriendList
{
	/// <summary>
	/// 프로필 이미지 URL
	/// </summary>
	public string imageUrl;
	
	/// <summary>
	/// 닉네임
	/// </summary>
	public string nickName;
	
	/// <summary>
	/// 전화번호
	/// </summary>
	public string MDN;
	
	/// <summary>
	/// 인증식별자
	/// </summary>
	public string ID;
	
	/// <summary>
	/// 초대 발송 가능 여부
	/// </summary>
	public string InvitationYN;
	
	/// <summary>
	/// 초대를 받을 수 있는지의 여부
	/// </summary>
	public string InvitedYN;
}

public enum ESlingshotButtonState
{
	None,
	Send,
	MyOn,
	MyOff
}
