/// <summary>
/// One purchase in progress; PMPurchaseController calls back one of the three actions with it.
/// </summary>
public class PMProductRequest
{
	public delegate void OnPurchaseFinishedAction(PMProductRequest request);

	public PMProductInfo productInfo;
	public OnPurchaseFinishedAction productPurchaseSuccess;
	public OnPurchaseFinishedAction productPurchaseFail;
	public OnPurchaseFinishedAction productPurchaseCancelled;

	public PMProductRequest(PMProductInfo productInfo)
	{
		this.productInfo = productInfo;
	}
}
