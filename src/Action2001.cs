/*
 * Binds the 2001 request and response packs to the UpdateData action. SetTVCode copies the global
 * game TCode and VCode into the request pack.
 */
using Gun.MessagePack;

public class Action2001 : ActionTemplate<Request2001Pack, Response2001Pack>
{
	public Action2001() : base(ActionType.UpdateData)
	{
	}

	public override void SetTVCode(ActionParam actionParam)
	{
		Request2001Pack request2001Pack = (Request2001Pack)actionParam.GetValue();
		request2001Pack.TCode = Global.Instance.GameTCode;
		request2001Pack.VCode = Global.Instance.GameVCode;
	}
}
