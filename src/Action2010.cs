/*
 * Ties action id 2010 to its request and response packs and stamps Global's check codes into the
 * request.
 */
using Gun.MessagePack;

public class Action2010 : ActionTemplate<Request2010Pack, Response2010Pack>
{
	public Action2010() : base(ActionType.UpdateMisc)
	{
	}

	public override void SetTVCode(ActionParam actionParam)
	{
		Request2010Pack request2010Pack = (Request2010Pack)actionParam.GetValue();
		request2010Pack.TCode = Global.Instance.GameTCode;
		request2010Pack.VCode = Global.Instance.GameVCode;
	}
}
