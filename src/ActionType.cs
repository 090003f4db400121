/// <summary>
/// Protocol action ids; each value's Action class is named after its number (Action2001).
/// </summary>
public enum ActionType
{
	UpdateData = 2001,
	GetAffiche = 2002,
	Login = 2003,
	GameRankListNew = 2006,
	Checkin = 2008,
	UpdateMisc = 2010,
	GetNationalActivity = 2011,
	GetEliteActivity = 2012,
	SendStageResult = 2013,
	GetNationalReward = 2014,
	GetEliteReward = 2015,
	SendBestScore = 2016,
	GetShareReward = 2017,
	JoinEliteWithPhone = 2018,
	JoinNationalWithPhone = 2019,
	RechargeInf = 2020,
	UpdateBuyCurrencyMulti = 2021,
	GetGiftCode = 5005,
	RefreshLevelTaskFinish = 7001,
}
