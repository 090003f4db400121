/*
 * Ties action id 2011 to its packs; SetTVCode overwrites the request's TCode and VCode with
 * Global's current codes.
 */
using Gun.MessagePack;

public class Action2011 : ActionTemplate<Request2011Pack, Response2011Pack>
{
	public Action2011() : base(ActionType.GetNationalActivity)
	{
	}

	public override void SetTVCode(ActionParam actionParam)
	{
		Request2011Pack request2011Pack = (Request2011Pack)actionParam.GetValue();
		request2011Pack.TCode = Global.Instance.GameTCode;
		request2011Pack.VCode = Global.Instance.GameVCode;
	}
}
