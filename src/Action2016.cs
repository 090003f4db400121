/*
 * Binds the 2016 request and response packs to the SendBestScore action. SetTVCode copies the
 * global game TCode and VCode into the request pack.
 */
using Gun.MessagePack;

public class Action2016 : ActionTemplate<Request2016Pack, Response2016Pack>
{
	public Action2016() : base(ActionType.SendBestScore)
	{
	}

	public override void SetTVCode(ActionParam actionParam)
	{
		Request2016Pack request2016Pack = (Request2016Pack)actionParam.GetValue();
		request2016Pack.TCode = Global.Instance.GameTCode;
		request2016Pack.VCode = Global.Instance.GameVCode;
	}
}
