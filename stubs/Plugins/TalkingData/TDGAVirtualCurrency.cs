// Stand-in for the TalkingData game analytics SDK's virtual currency events: each event is only logged.
using UnityEngine;

public static class TDGAVirtualCurrency
{
	public static void OnChargeRequest(string orderId, string iapId, double currencyAmount, string currencyType, double virtualCurrencyAmount, string paymentType)
	{
		Debug.Log("TDGAVirtualCurrency.OnChargeRequest " + orderId + " " + iapId + " " + currencyAmount + " " + currencyType + " " + virtualCurrencyAmount + " " + paymentType);
	}

	public static void OnChargeSuccess(string orderId)
	{
		Debug.Log("TDGAVirtualCurrency.OnChargeSuccess " + orderId);
	}

	public static void OnReward(double virtualCurrencyAmount, string reason)
	{
		Debug.Log("TDGAVirtualCurrency.OnReward " + virtualCurrencyAmount + " " + reason);
	}
}
