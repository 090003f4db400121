/*
 * Ties action id 2012 to the Request2012Pack and Response2012Pack types.
 */
using Gun.MessagePack;

public class Action2012 : ActionTemplate<Request2012Pack, Response2012Pack>
{
	public Action2012() : base(ActionType.GetEliteActivity)
	{
	}

	public override void SetTVCode(ActionParam actionParam)
	{
		// The cast fails with InvalidCastException if the parameter holds any other type.
		Request2012Pack request2012Pack = (Request2012Pack)actionParam.GetValue();
		request2012Pack.TCode = Global.Instance.GameTCode;
		request2012Pack.VCode = Global.Instance.GameVCode;
	}
}
